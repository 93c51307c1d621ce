/*
 * Keeps a row-major table of cells, each with a state and an object, mapping the level's x and z
 * positions onto rows and columns, with row 0 at the highest z. A cell that holds nothing holds
 * the manager itself, so occupancy checks compare against it. Other scripts add, move and remove
 * objects and ask whether a tile can be walked into or built on. A border advances through columns
 * 18, 26 and 34, limiting moves and placement until the row-3 cell of that column becomes free.
 * Awake builds the table before other scripts use it.
 */
using UnityEngine;

public class GridManager : MonoBehaviour 
{
	public enum cellState{free, taken, invalid, refillable};
	
	struct Cell
	{
		public cellState m_state;
		public GameObject m_object;
	}
	
	Cell[] m_grid;
	
	public uint nRows = 6;
	public uint nColumns = 44;
	
	uint[] m_borderline;
	uint m_currentBorder;
	
	void Awake () 
	{
		InitGrid ();
		InitBorderLines ();
		
		m_currentBorder = 0;
	}
	
	void Update () 
	{
		if( GetCell(3,5).m_object.name == "Inanis" )
		{
			SetCell(3,5, gameObject, cellState.free);
		}
		
		UpdateBorders ();
	}
	
	//Conversion de unidades
	public void PosToTile(float x, float z, out uint row, out uint col)
	{
		// Truncation picks the tile, and rows count down from the top: x 19.5 and z 4.5 with 6
		// rows give column 19, row 1.
		col = (uint)x;
		row = nRows - (uint)z - 1;
	}
	
	public void TileToPos(uint row, uint col, out float x, out float z)
	{
		// Returns the tile's centre, the inverse of PosToTile: row 1, column 19 gives x 19.5, z
		// 4.5.
		x = col + 0.5f;
		z = (nRows - row) - 0.5f;
	}
	
	public void PosToPos(float inX, float inZ, 
	                     out float outX, out float outZ)
	{
		uint row = 0;
		uint col = 0;
		PosToTile (inX, inZ, out row, out col);
		// Snaps any position to the centre of its tile.
		TileToPos (row, col, out outX, out outZ);
	}
	
	//Modificacion de la grid
	public bool AddObject(GameObject newObject, float x, float z)
	{
		bool isAdded = false;
		
		uint row = 0;
		uint col = 0;
		PosToTile (x, z, out row, out col);
		
		Cell newCell = GetCell (row, col);
		// Only free and refillable cells accept an object; taken and invalid cells are left
		// untouched and the call returns false.
		if (newCell.m_state == cellState.free) 
		{
			SetCell(row, col, newObject, cellState.taken);
			isAdded = true;
		}
		else if (newCell.m_state == cellState.refillable) 
		{
			// A refillable cell swallows the object: its collider is turned off, and the cell
			// becomes free again, holding the manager.
			newObject.collider.enabled = false;
			SetCell(row, col, this.gameObject, cellState.free);
			isAdded = true;
		}
		
		return isAdded;
	}
	
	public void RemoveObject(GameObject myObject)
	{
		uint row = 0;
		uint col = 0;
		if (FindObject (myObject, out row, out col)) 
		{
			SetCell(row, col, this.gameObject, cellState.free);
		} 
	}
	
	public void RemoveObject(float x, float z)
	{
		uint row = 0;
		uint col = 0;
		PosToTile (x, z, out row, out col);

		// Frees the cell whatever its state, so invalid cells such as a door's can be opened this
		// way.
		SetCell(row, col, this.gameObject, cellState.free);
		
	}
	
	public void UpdateObject(GameObject myObject, float x, float z)
	{
		uint row = 0;
		uint col = 0;
		// Objects not already in the table are ignored; if AddObject rejects the new tile, the
		// object ends up in no cell.
		if (FindObject (myObject, out row, out col)) 
		{
			uint newRow = 0;
			uint newCol = 0;
			PosToTile( x, z, out newRow, out newCol );
			
			// Moves the object when its row or its column changes.
			if( newRow != row || newCol != col )
			{
				RemoveObject (myObject);
				AddObject( myObject, x, z );
			}
		}
	}
	
	//Movimientos Validos en la Grid
	public bool IsValidForMove(float x, float z )
	{
		uint row = 0;
		uint col = 0;
		PosToTile (x, z, out row, out col);
		
		return IsValidForMove (row, col);
	}
	
	public bool IsValidForMove(uint row, uint col)
	{
		bool isValid = true;
		
		uint bCol0 = 0;
		if (GetFirstNoValidColumn (out bCol0)) 
		{
			// Moves must stay strictly left of the current border column: with the border at 18,
			// column 17 passes and column 18 fails.
			isValid = col < bCol0; 
		}
		
		if (isValid) 
		{
			Cell newCell = GetCell (row, col);
			// A cell holding Inanis counts as open for moves even though it is taken.
			isValid = newCell.m_state == cellState.free 
				   || newCell.m_object.name == "Inanis";
		}
		
		return isValid;
	}
	
	//Objetos Validos en la Grid
	public bool IsValidForObjects(float x, float z)
	{
		uint row = 0;
		uint col = 0;
		PosToTile (x, z, out row, out col);
		
		return IsValidForObjects (row, col);
	}
	
	public bool IsValidForObjects(uint row, uint col)
	{
		bool isValid = true;
		
		uint bCol0 = 0;
		if (GetFirstNoValidColumn (out bCol0)) 
		{
			// Unlike moves, placement may land on the border column itself, so an object can be
			// dropped into that column's refillable cell.
			isValid = col <= bCol0; 
		}
		
		if (isValid) 
		{
			Cell newCell = GetCell (row, col);
			isValid = newCell.m_state == cellState.free ||
				      newCell.m_state == cellState.refillable;
		}
		
		return isValid;
	}
	
	//Informacion del Grid
	public bool AreAdjacent(float x1, float z1, float x2, float z2)
	{
		uint row1 = 0;
		uint col1 = 0;
		
		uint row2 = 0;
		uint col2 = 0;
		
		PosToTile (x1, z1, out row1, out col1);
		PosToTile (x2, z2, out row2, out col2);
		
		return AreAdjacent (row1, col1, row2, col2);
	}
	
	public bool AreAdjacent(uint row1, uint col1, uint row2, uint col2)
	{
		bool areAdjacent = false;
		
		// The eight offsets cover only the surrounding ring, so a tile is not adjacent to itself.
		int[] radioRows = { -1, -1, -1, 0, 0, 1, 1, 1 };
		int[] radioCols = { -1, 0, 1, -1, 1, -1, 0, 1 };
		for (uint i = 0; i<8 && !areAdjacent; ++i) 
		{
			int newRow = (int)row1 + radioRows [i];
			int newCol = (int)col1 + radioCols [i];
			
			if (newRow == row2 && newCol == col2)
			{
				areAdjacent = true;
			}
		}
		
		return areAdjacent;
	}
	
	public bool ObjectOnTile(uint row, uint col, out GameObject myObject)
	{
		bool isOccupied = false;
		
		Cell detectCell = GetCell (row, col);
		// Cells holding the manager, compared by name, count as empty; in that case myObject
		// returns the manager.
		if (detectCell.m_object.name != gameObject.name) 
		{
			myObject = detectCell.m_object;
			isOccupied = true;
		}
		else 
		{
			myObject = gameObject;
		}
		
		return isOccupied;
	}
	
	//Privados
	private void InitGrid()
	{
		m_grid = new Cell[ nRows * nColumns ];
		
		//Vacias
		for (uint row = 0; row < nRows; ++row) 
		{
			for (uint col = 0; col < nColumns; ++col)
			{
				SetCell (row, col, gameObject, cellState.free);
			}
		}
		
		//Columnas de Invalidos
		for (uint i = 0; i < nRows; ++i) 
		{
			// Column 0, the last column and row 0 close the board on three sides.
			SetCell(i, 0, gameObject, cellState.invalid);
			SetCell(i, nColumns-1, gameObject, cellState.invalid);
		}
		
		//Fila de Invalidos
		for (uint i = 0; i < nColumns; ++i) 
		{
			SetCell(0, i, gameObject, cellState.invalid);
		}
		
		//Puertas
		SetCell (1, 12, gameObject, cellState.invalid);
		
		SetCell (1, 18, gameObject, cellState.invalid);
		SetCell (2, 18, gameObject, cellState.invalid);
		SetCell (4, 18, gameObject, cellState.invalid);
		SetCell (5, 18, gameObject, cellState.invalid);
		
		SetCell (1, 26, gameObject, cellState.invalid);
		SetCell (2, 26, gameObject, cellState.invalid);
		// Row 3 of columns 26 to 28 is refillable, leaving one fillable tile in each of these
		// otherwise closed columns.
		SetCell (3, 26, gameObject, cellState.refillable);
		SetCell (4, 26, gameObject, cellState.invalid);
		SetCell (5, 26, gameObject, cellState.invalid);
		
		SetCell (1, 27, gameObject, cellState.invalid);
		SetCell (2, 27, gameObject, cellState.invalid);
		SetCell (3, 27, gameObject, cellState.refillable);
		SetCell (4, 27, gameObject, cellState.invalid);
		SetCell (5, 27, gameObject, cellState.invalid);
		
		SetCell (1, 28, gameObject, cellState.invalid);
		SetCell (2, 28, gameObject, cellState.invalid);
		SetCell (3, 28, gameObject, cellState.refillable);
		SetCell (4, 28, gameObject, cellState.invalid);
		SetCell (5, 28, gameObject, cellState.invalid);
		
		SetCell (1, 34, gameObject, cellState.invalid);
		SetCell (5, 34, gameObject, cellState.invalid);

		// When the loaded scene index is 2, column 34 is closed on every row.
		if (Application.loadedLevel == 2)
		{
			SetCell (2, 34, gameObject, cellState.invalid);
			SetCell (3, 34, gameObject, cellState.invalid);
			SetCell (4, 34, gameObject, cellState.invalid);
		}
	}
	
	private void InitBorderLines()
	{
		m_borderline = new uint[3];
		m_borderline [0] = 18;
		m_borderline [1] = 26;
		m_borderline [2] = 34;
	}
	
	private void UpdateBorders()
	{
		uint nextColumn = 0;
		if( GetFirstNoValidColumn (out nextColumn) )
		{
			// Row 3 lies in the opening of each border column. A refillable cell there counts once
			// an object has been dropped into it, because AddObject then marks it free.
			Cell nextCell = GetCell(3, nextColumn);
			if( nextCell.m_state == cellState.free )
			{
				m_currentBorder++;
			}
		}
	}
	
	private bool GetFirstNoValidColumn(out uint col)
	{
		bool canChange = false;
		col = 0;
		if (m_currentBorder < m_borderline.Length) 
		{
			col = m_borderline [m_currentBorder];
			canChange = true;
		}
		
		return canChange;
	}
	
	private Cell GetCell(uint row, uint col)
	{
		// Cells are stored row by row: row 3, column 26 with 44 columns is index 158.
		return m_grid[row * nColumns + col];
	}
	
	private void SetCell(uint row, uint col, GameObject newObject, cellState newState)
	{
		m_grid[row * nColumns + col].m_object = newObject;
		m_grid[row * nColumns + col].m_state = newState;
	}
	
	private bool FindObject(GameObject item, out uint row, out uint col)
	{
		bool isFound = false;
		
		Vector3 myPos = item.transform.position;
		row = 0;
		col = 0;
		// The quick check reads the tile under the object's current position, matching by name,
		// and runs only when that position lies on the board.
		if( myPos.x >= 0 && myPos.x < nColumns &&
		    myPos.z > 0 && myPos.z < nRows )
		{
			PosToTile( myPos.x, myPos.z, out row, out col );
			
			if( GetCell(row, col).m_object.name == item.name )
			{
				isFound = true;
			}
		} 
		
		// An object that has left the tile it was placed on is looked for over the whole grid. The
		// manager itself fills the cells that hold nothing, so it is never looked for.
		for (uint i = 0; !isFound && item != gameObject && i < m_grid.Length; ++i) 
		{
			if (m_grid[i].m_object == item) 
			{
				row = i / nColumns;
				col = i % nColumns;
				isFound = true;
			}
		}
		
		return isFound;
	}
}
