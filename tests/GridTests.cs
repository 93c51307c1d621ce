/*
 * Checks the GridManager of a started level through its own methods: how positions map to rows and
 * columns, which cells refuse moves or objects, how the door and a crate dropped in the river open
 * cells, the wall that level 2 keeps at column 34, and adjacency. Each test loads its level and
 * runs one frame before reading the grid.
 */
using UnityEngine;
using Xunit;

/// <summary>The grid's rules that the jobs rest on, on a started level's Grid.</summary>
public class GridTests
{
	/// <summary>
	/// One frame runs Awake and Start on the new scene before the grid is read.
	/// </summary>
	static GridManager Started(int level)
	{
		Game.Start(level);
		Game.Run("frames 1");
		return Game.Grid;
	}

	[Fact]
	public void TilesCountColumnsFromXAndRowsFromTheTopOfZ()
	{
		GridManager grid = Started(1);
		// The column is the whole part of x, and rows count down as z goes up: z 4.5 is row 1, and
		// Cubo1 at z 2.5 lies in row 3.
		grid.PosToTile(19.5f, 4.5f, out uint row, out uint col);
		Assert.Equal((1u, 19u), (row, col));
		grid.TileToPos(1, 19, out float x, out float z);
		Assert.Equal((19.5f, 4.5f), (x, z));
		// Any point in a cell snaps to the cell's centre: (19.1, 4.9) gives (19.5, 4.5).
		grid.PosToPos(19.1f, 4.9f, out x, out z);
		Assert.Equal((19.5f, 4.5f), (x, z));
	}

	[Fact]
	public void EdgesPillarAndDoorColumnAreInvalidAndTheRiverIsOnlyRefillable()
	{
		GridManager grid = Started(1);
		Assert.False(grid.IsValidForMove(5.5f, 5.5f));   // top row
		Assert.False(grid.IsValidForMove(0.5f, 2.5f));   // first column
		Assert.False(grid.IsValidForMove(12.5f, 4.5f));  // pillar
		Assert.False(grid.IsValidForMove(18.5f, 0.5f));  // beside the door
		Assert.False(grid.IsValidForObjects(12.5f, 4.5f));
		Assert.True(grid.IsValidForMove(6.5f, 0.5f));

		GameObject crate = Game.Get("Cubo1");
		Assert.False(grid.IsValidForMove(9.5f, 2.5f));   // taken by the crate
		Assert.True(grid.ObjectOnTile(3, 9, out GameObject onTile));
		Assert.Same(crate, onTile);
		// Moving the crate is enough: after one frame the grid holds it in its new cell and frees
		// the old one.
		crate.transform.position = new Vector3(10.5f, 0.35f, 2.5f);   // one tile along x
		Game.Run("frames 1");
		Assert.True(grid.IsValidForMove(9.5f, 2.5f));
		Assert.True(grid.ObjectOnTile(3, 10, out onTile));
		Assert.Same(crate, onTile);

		grid.RemoveObject(12.5f, 4.5f);                   // frees even an invalid cell
		Assert.True(grid.IsValidForMove(12.5f, 4.5f));
	}

	[Fact]
	public void BordersHoldMovesLeftOfThemAndObjectsOnThemUntilRowThreeIsFree()
	{
		GridManager grid = Started(1);
		// Column 17 lies left of the door's border and accepts moves; 20.5 on row 3 is refused
		// until the door has risen.
		Assert.True(grid.IsValidForMove(17.5f, 3.5f));
		Assert.False(grid.IsValidForMove(20.5f, 2.5f));      // right of the door's border
		Game.Run("frames 100");                               // the door's first rise frees row 3
		Assert.True(grid.IsValidForMove(20.5f, 2.5f));
		Assert.False(grid.IsValidForMove(26.5f, 2.5f));      // refillable
		Assert.True(grid.IsValidForObjects(26.5f, 2.5f));    // on the border column
		Assert.False(grid.IsValidForObjects(27.5f, 2.5f));   // past it

		// Dropping Cubo2 into the river cell of column 26 turns its collider off. Two frames later
		// that cell can be walked on, and column 27 takes objects.
		GameObject crate = Game.Get("Cubo2");
		Assert.True(grid.AddObject(crate, 26.5f, 2.5f));
		Assert.False(crate.collider.enabled);
		Game.Run("frames 2");
		Assert.True(grid.IsValidForMove(26.5f, 2.5f));
		Assert.True(grid.IsValidForObjects(27.5f, 2.5f));
		Assert.True(grid.IsValidForMove(35.5f, 2.5f));       // level 1: column 34 is open on row 3
	}

	[Fact]
	public void OnLevelTwoColumn34StaysAWall()
	{
		GridManager grid = Started(2);
		Game.Run("frames 100");
		grid.AddObject(Game.Get("Cubo2"), 26.5f, 2.5f);
		Game.Run("frames 2");
		Assert.True(grid.IsValidForMove(33.5f, 2.5f));
		foreach (float z in new[] { 1.5f, 2.5f, 3.5f })
		{
			Assert.False(grid.IsValidForMove(34.5f, z));
		}
		Assert.False(grid.IsValidForMove(35.5f, 2.5f));

		Game.Get("Inanis").transform.position = new Vector3(32.5f, 0, 2.5f);
		// Clicked past the wall, the hero stops at the left edge of column 34, between x 33.9 and
		// 34.
		Game.Click(36.5f, 2.5f, 200);
		Assert.InRange(Game.Pos("Inanis").x, 33.9f, 34);
	}

	[Fact]
	public void AdjacentMeansOneOfTheEightNeighbours()
	{
		GridManager grid = Started(1);
		Assert.True(grid.AreAdjacent(3, 9, 2, 8));
		Assert.True(grid.AreAdjacent(3, 9, 3, 10));
		Assert.False(grid.AreAdjacent(3, 9, 3, 9));
		Assert.False(grid.AreAdjacent(3, 9, 3, 11));
		// Points map to cells first: (8.6, 2.1) is row 3, column 8, and (9.4, 1.9) is row 4,
		// column 9, a diagonal neighbour.
		Assert.True(grid.AreAdjacent(8.6f, 2.1f, 9.4f, 1.9f));
	}
}
