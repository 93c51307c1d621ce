/*
 * Moves this object through a list of fixed spots. Each time Inanis comes within marginTeleport of
 * the current spot on both x and z, it jumps to the next spot and plays its sound. After the last
 * spot it stays put.
 */
using UnityEngine;

public class Horo : MonoBehaviour 
{
	public Vector3[] positions;
	public float marginTeleport = 4.0f;
	
	public GameObject objectInanis;
	
	int m_currentIndex;
	
	bool m_teleport;
	
	void Start () 
	{
		InitPositions ();
		m_teleport = true;
		m_currentIndex = 0;
		transform.position = positions [m_currentIndex];
	}
	
	void Update () 
	{
		// m_teleport is tested first, so IsNearInanis, which reads positions at m_currentIndex, is
		// not reached once the index has moved past the last entry.
		if (m_teleport && IsNearInanis()) 
		{
			NextPos();
		}
	}
	
	void InitPositions()
	{
		if (positions.Length == 0) 
		{
			positions = new Vector3[5];

			positions[0] = new Vector3( 13.5f, transform.position.y, 4.5f );
			positions[1] = new Vector3( 20.5f, transform.position.y, 2.5f );
			positions[2] = new Vector3( 29.5f, transform.position.y, 1.5f );
			positions[3] = new Vector3( 41.5f, transform.position.y, 3.5f );
			positions[4] = new Vector3( 45.5f, transform.position.y, 2.5f );
		}
	}
	
	void NextPos()
	{
		m_currentIndex++;
		if (m_currentIndex < positions.Length) 
		{
			AudioSource audio = gameObject.GetComponent<AudioSource>();
			audio.Play();

			transform.position = positions[m_currentIndex];
		}
		else 
		{
			m_teleport = false;
		}
	}

	bool IsNearInanis()
	{
		bool isNear = false;

		Vector3 inanisPos = objectInanis.transform.position;
		Vector3 currentPos = positions [m_currentIndex];
		
		float differenceX = Mathf.Abs (inanisPos.x - currentPos.x);
		float differenceZ = Mathf.Abs (inanisPos.z - currentPos.z);
		if (differenceX < marginTeleport && differenceZ < marginTeleport) 
		{
			isNear = true;		
		}

		return isNear;
	}
}
