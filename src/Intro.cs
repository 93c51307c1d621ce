/*
 * Fades a light up from darkness and then loads scene 1.
 */
using UnityEngine;

public class Intro : MonoBehaviour
{
	#region Variables
	public Light m_light;
	private float m_intensityStep;
	private float m_timer;
	#endregion
	
	#region Metodos del MonoBehaviour
	void Start ()
	{
		m_intensityStep = 0.015f;
		m_light.intensity = 0.0f;
		m_timer = 0.0f;
	}
	
	void Update ()
	{
		// The step is per frame, not scaled by deltaTime, so reaching 3.0 takes about 200 frames
		// at any frame rate.
		m_light.intensity += m_intensityStep;
		m_timer += Time.deltaTime;
		if ( m_light.intensity >= 3.0f ) {
			Application.LoadLevel( 1 );
		}
	}
	#endregion
}
