using UnityEngine;

public class ExistForGrid : MonoBehaviour 
{
	public GameObject objectGrid;

	GridManager m_grid;

	bool isCalled;

	/// <summary>
	/// Registration waits for the first Update so the GridManager has built its array in Awake.
	/// </summary>
	void Update ()
	{
		if (!isCalled) 
		{
			AddGrid();
			isCalled = true;
		}

		UpdateGrid ();
	}

	void AddGrid()
	{
		m_grid = (GridManager) objectGrid.GetComponent (typeof(GridManager));
		
		m_grid.AddObject (gameObject, transform.position.x, transform.position.z);

		// Objects named "Puerta" take three tiles along z, matching the door layout in AutoSwitch.
		if (gameObject.name == "Puerta") 
		{
			m_grid.AddObject (gameObject, transform.position.x, transform.position.z - 1);
			m_grid.AddObject (gameObject, transform.position.x, transform.position.z + 1);
		}
	}

	public void UpdateGrid()
	{
		m_grid.UpdateObject (gameObject, transform.position.x, transform.position.z);
	}
}
