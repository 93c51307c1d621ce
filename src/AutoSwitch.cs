/*
 * Drives a door that rises while something stands on this switch's grid tile or Inanis is within
 * half a unit of it, and sinks when neither holds. Update dispatches on a four-state cycle:
 * opening and closing move the door each frame until it is within the margin of its target height,
 * while active and noActive only watch the switch. While the door is up, its three grid cells (at
 * its z and one unit either side) are freed and the main camera is unlocked. Closing refills those
 * cells and locks the camera again.
 */
using UnityEngine;

public class AutoSwitch : MonoBehaviour 
{
	enum typeState {noActive, opening, active, closing};

	public GameObject gridObject;
	public GameObject doorObject;
	public GameObject inanisObject;

	typeState m_state;

	float m_openedY;
	float m_closedY;
	float m_margin;

	public float openingSpeed = 2;

	GridManager m_grid;

	void Start () 
	{
		m_state = typeState.opening;

		m_openedY = 4;
		m_closedY = 1.5f;

		m_margin = 0.2f;

		m_grid = (GridManager) gridObject.GetComponent (typeof(GridManager));

		// The cells are filled before the first opening, so they are freed only once the door
		// reaches full height.
		UpdatingGrid( false );
	}
	
	void Update () 
	{
		switch( m_state )
		{
			case typeState.noActive:
				UpdateNoActive();
			break;
			case typeState.opening:
				UpdateOpening();
			break;
			case typeState.active:
				UpdateActive();
			break;
			case typeState.closing:
				UpdateClosing();
			break;
		}
	}

	void UpdateNoActive()
	{
		if (IsThereOverMe () || IsInanisHere ()) 
		{
			ChangeState (typeState.opening);
		}
	}

	void UpdateOpening()
	{
		if ( OpenDoor() ) 
		{
			ChangeState( typeState.active );
			UpdatingGrid( true );
			UpdatingCamera( false );
		}
	}

	void UpdateActive()
	{
		if (!IsThereOverMe () && !IsInanisHere()) 
		{
			ChangeState( typeState.closing );
			UpdatingGrid( false );
			UpdatingCamera( true );
		}
	}

	void UpdateClosing()
	{
		if( CloseDoor() )
		{
			ChangeState( typeState.noActive );
		}
	}

	void ChangeState(typeState newState)
	{
		m_state = newState;
	}

	bool IsThereOverMe()
	{
		uint row = 0;
		uint col = 0;
		m_grid.PosToTile(transform.position.x, transform.position.z,
		                                           out row, out col);
		
		GameObject detectedObject;
		return m_grid.ObjectOnTile( row, col, out detectedObject );
	}

	bool IsInanisHere()
	{
		float inanisX = inanisObject.transform.position.x;
		float inanisZ = inanisObject.transform.position.z;
		
		float doorX = transform.position.x;
		float doorZ = transform.position.z;
		
		float differenceX = Mathf.Abs (inanisX - doorX);
		float differenceZ = Mathf.Abs (inanisZ - doorZ);
		
		return differenceX < 0.5 && differenceZ < 0.5;
	}

	void UpdatingGrid( bool opened )
	{
		float x = doorObject.transform.position.x;
		float z = doorObject.transform.position.z;
		if( opened )
		{
			m_grid.RemoveObject( x, z-1 );
			m_grid.RemoveObject( x, z );
			m_grid.RemoveObject( x, z+1 );
		}
		else
		{
			m_grid.AddObject( doorObject, x, z-1 );
			m_grid.AddObject( doorObject, x, z );
			m_grid.AddObject( doorObject, x, z+1 );
		}
	}

	void UpdatingCamera( bool locked )
	{
		GameObject myCameraObject = GameObject.Find( "MainCamera" );
		myCamera changerObject = (myCamera) myCameraObject.GetComponent( typeof( myCamera ) );
		changerObject.ChangeState( locked );
	}

	bool OpenDoor()
	{
		MovingDoor (m_openedY);
		return HasArrived (m_openedY);
	}

	bool CloseDoor()
	{
		MovingDoor (m_closedY);
		return HasArrived (m_closedY);
	}

	void MovingDoor( float newY )
	{
		// Each frame covers openingSpeed times deltaTime of the remaining height, so the door
		// slows as it nears the target: rising from 1.5 to 4 with speed 2 and deltaTime 0.02, the
		// first step is 0.1.
		Vector3 newVelocity = 
			new Vector3(doorObject.transform.position.x, 
			            newY - doorObject.transform.position.y, 
			            doorObject.transform.position.z);

		newVelocity.y = newVelocity.y * openingSpeed * Time.deltaTime;
		doorObject.transform.position += new Vector3(0, newVelocity.y, 0);
	}

	bool HasArrived( float targetY )
	{
		// The proportional step never lands exactly on the target, so arrival uses the 0.2
		// tolerance.
		float distanceY = Mathf.Abs(doorObject.transform.position.y - targetY);
		return distanceY < m_margin;
	}
}
