/*
 * Stops the camera's game audio and plays this object's unicorn audio while the Hud shows the
 * unicorn, and stops the unicorn audio when it hides.
 */
using UnityEngine;

public class Audio : MonoBehaviour 
{
	public GameObject cameraObject;
	AudioSource m_audioGame;
	AudioSource m_audioUnicorn;

	Hud m_hud;

	/// <summary>
	/// Holds 0 or 1, so Play and Stop run once per change rather than on every frame.
	/// </summary>
	int m_active;

	void Start () 
	{
		m_audioGame = cameraObject.GetComponent<AudioSource>();
		m_audioUnicorn = gameObject.GetComponent<AudioSource>();

		m_hud = (Hud) gameObject.GetComponent (typeof(Hud));

		m_active = 0;
	}
	
	void Update () 
	{
		if (m_hud.IsShowingUnicorn () && m_active == 0) 
		{
			m_audioGame.Stop();
			m_audioUnicorn.Play();
			m_active = 1;
		}
		if (!m_hud.IsShowingUnicorn () && m_active == 1) 
		{
			m_audioUnicorn.Stop();
			m_active = 0;
		}
	}
}
