/*
 * Flies a butterfly round a closed loop of xz waypoints at a fixed height and speed, turning to
 * face each new waypoint. It destroys itself once Inanis comes within marginInanis of it on both x
 * and z. An empty inspector array is replaced by a built-in ten-point path.
 */
using UnityEngine;

public class Butterfly : MonoBehaviour 
{
	public Vector2[] positions;
	public GameObject Inanis;

	public GameObject gridObject;

	public float marginInanis = 0.5f;

	float m_speed;
	uint m_currentPos;
	Vector3 m_nextPos;
	float m_marginPos;

	void Start () 
	{
		InitPositions ();
		m_speed = 3.0f;
		m_marginPos = 0.1f;

		m_currentPos = 0;
		// Index 0 is also the first target, so the butterfly flies to the first waypoint before
		// starting the loop.
		Vector2To3 (positions [0], out m_nextPos);
	}
	
	void Update () 
	{
		UpdatePos ();
		UpdateMe ();
	}

	void InitPositions()
	{
		if (positions.Length == 0) 
		{
			positions = new Vector2[10];
			positions[0] = new Vector2( 19.5f, 4.5f );
			positions[1] = new Vector2( 21.5f, 4.5f );
			positions[2] = new Vector2( 23.5f, 2.5f );
			positions[3] = new Vector2( 25.5f, 2.5f );
			positions[4] = new Vector2( 24.5f, 0.5f );
			positions[5] = new Vector2( 22.5f, 0.5f );
			positions[6] = new Vector2( 21.5f, 1.5f );
			positions[7] = new Vector2( 20.5f, 1.5f );
			positions[8] = new Vector2( 19.5f, 2.5f );
			positions[9] = new Vector2( 19.5f, 4.5f );
		}
	}

	void UpdatePos()
	{
		Moving ();

		if (IsNear (m_nextPos, m_marginPos)) {
			MoveToNext();
		}
	}

	void Moving()
	{
		float movX = m_nextPos.x - this.transform.position.x;
		float movZ = m_nextPos.z - this.transform.position.z;
		Vector2 myViewDir  = new Vector2( movX, movZ );

		// The normalized direction keeps the speed at 3 units per second, whatever the remaining
		// distance.
		float movingX = myViewDir.normalized.x * m_speed * Time.deltaTime;
		float movingZ = myViewDir.normalized.y * m_speed * Time.deltaTime;

		this.transform.position += new Vector3( movingX, 0, movingZ );
	}

	void MoveToNext()
	{
		++m_currentPos;
		if (positions.Length <= m_currentPos) 
		{
			m_currentPos = 0;
		}

		// The last default point equals the first, so after the wrap the new target is already
		// reached and the index moves on to 1 on the next frame.
		Vector2To3 (positions [m_currentPos], out m_nextPos);
		
		this.transform.LookAt (m_nextPos);
	}

	void UpdateMe()
	{
		Vector3 inanisPos = Inanis.transform.position;
		if( IsNear( inanisPos, marginInanis ) )
		{
			Destroy (this.gameObject);
		}
	}

	bool IsNear( Vector3 nearPos, float margin )
	{
		bool isNear = false;

		Vector3 myPos = this.transform.position;
		float differenceX = Mathf.Abs (nearPos.x - myPos.x);
		float differenceZ = Mathf.Abs (nearPos.z - myPos.z);
		if (differenceX < margin && differenceZ < margin) 
		{
			isNear = true;
		}

		return isNear;
	}

	void Vector2To3( Vector2 v, out Vector3 result )
	{
		result = new Vector3( v.x, this.transform.position.y, v.y );
	}
}
