/*
 * Each scenario starts level 1 and moves the hero Inanis with Game helpers that take world x and
 * z. It then checks named objects' positions with Game.Near and cell rules through Game.Grid.
 * Several tests call Game.Start again partway through to begin a fresh scenario.
 */
using UnityEngine;
using Xunit;

/// <summary>Level 1's jobs, typed through the example as a user would.</summary>
public class PuzzleTests
{
	[Fact]
	public void TapWalksToThePointAtThreeUnitsASecond()
	{
		Game.Start(1);
		Game.Click(8.5f, 2.5f, 20);
		// He starts at x 5.5 and moves 0.06 a frame over 21 frames, so x is about 6.76.
		Assert.InRange(Game.Pos("Inanis").x, 5.5f + 21 * 0.06f - 0.01f, 5.5f + 21 * 0.06f + 0.01f);
		Game.Run("frames 60");
		// Sixty more frames cover the remaining 1.74 units, and he stops at the tapped point.
		Game.Near(8.5f, 0, 2.5f, Game.Pos("Inanis"));
	}

	[Fact]
	public void HeldPressFollowsThePointerAtASpeedThatGrowsWithDistanceAndStopsOnRelease()
	{
		Game.Start(1);
		// Turning off fast tap makes a held press use the distance-based speed.
		Game.Hero.m_movimientoTapVMax = false;
		Game.Press(7.5f, 2.5f);
		Game.Run("frames 1");
		// two units away: 0.8 * 2 + 1 units a second
		Assert.InRange(Game.Pos("Inanis").x - 5.5f, 0.051f, 0.053f);
		Game.Move(12.5f, 2.5f);
		float x = Game.Pos("Inanis").x;
		Game.Run("frames 1");
		// With the pointer about seven units ahead, the step is still about 0.06 a frame, no more
		// than a tap.
		Assert.InRange(Game.Pos("Inanis").x - x, 0.059f, 0.061f);
		// The pointer sits one row up; after release he stops within 0.07 of where he was while
		// held.
		Game.Move(Game.Pos("Inanis").x + 1, 3.5f);
		Game.Run("frames 12");
		Vector3 held = Game.Pos("Inanis");
		Assert.True(held.z > 2.6f);
		Game.Run("release", "frames 20");
		Game.Near(held.x, 0, held.z, Game.Pos("Inanis"), 0.07f);
	}

	[Fact]
	public void InvalidCellsAndTheClosedDoorStopHim()
	{
		Game.Start(1);
		// The cell at z 5.5 is not walkable, so he stops just before z 5.
		Game.Click(8.5f, 5.5f, 100);
		Assert.InRange(Game.Pos("Inanis").z, 4.9f, 5f);

		Game.Start(1);
		Game.Click(12.5f, 4.5f, 200);
		Assert.True(Game.Pos("Inanis").x < 12);

		Game.Start(1);
		Game.Click(8.5f, 3.5f, 100);
		// The door at x 18.5 starts closed, so he stops just short of x 18.
		Game.Click(20.5f, 2.5f, 400);
		Assert.InRange(Game.Pos("Inanis").x, 17.9f, 18f);
	}

	[Fact]
	public void ClickOnACrateBesideHimLiftsItAndItMovesWithHim()
	{
		Game.Start(1);
		Game.Click(8.5f, 2.5f, 60);
		// A one-frame click on the crate beside him lifts it to 1.5 above him, and its cell
		// becomes walkable again.
		Game.Click(9.5f, 2.5f, 1);
		Vector3 hero = Game.Pos("Inanis");
		Game.Near(hero.x, 1.5f, hero.z, Game.Pos("Cubo1"), 0.01f);
		Assert.True(Game.Grid.IsValidForMove(9.5f, 2.5f));
		Game.Click(7.5f, 3.5f, 60);
		hero = Game.Pos("Inanis");
		Game.Near(hero.x, 1.5f, hero.z, Game.Pos("Cubo1"), 0.01f);
	}

	[Fact]
	public void ClickOnAFarCrateWalksHimNextToItFirst()
	{
		Game.Start(1);
		Game.Click(9.5f, 2.5f, 100);
		Assert.InRange(Game.Pos("Inanis").x, 8, 9);
		// He walks until he stands beside the crate, then lifts it.
		Assert.Equal(1.5f, Game.Pos("Cubo1").y, 3);
	}

	[Fact]
	public void AimingMarksTilesAndReleaseDropsOnlyOnAValidOne()
	{
		Game.Start(1);
		Game.Click(9.5f, 2.5f, 100);
		Vector3 hero = Game.Pos("Inanis");
		Game.Press(hero.x, hero.z);
		Game.Move(10.5f, 1.5f);
		// Markers sit at y -0.475 on the aimed tile: MSueloOK on a valid tile, MSueloBAD on his
		// own cell or an invalid one.
		Game.Near(10.5f, -0.475f, 1.5f, Game.Pos("MSueloOK"), 0.001f);
		Game.Move(hero.x, hero.z);
		Game.Near(8.5f, -0.475f, 2.5f, Game.Pos("MSueloBAD"), 0.001f);
		Game.Move(9.5f, 5.5f);
		Game.Near(9.5f, -0.475f, 5.5f, Game.Pos("MSueloBAD"), 0.001f);
		// Releasing over an invalid tile keeps the crate carried, with its collider still on.
		Game.Run("release", "frames 5");
		Assert.Equal(1.5f, Game.Pos("Cubo1").y, 3);
		Assert.True(Game.Get("Cubo1").collider.enabled);

		// A valid drop sets the crate at y 0.35 beside him and makes its cell invalid for further
		// objects.
		Game.Drop(12.5f, 2.5f, 150);
		Game.Near(12.5f, 0.35f, 2.5f, Game.Pos("Cubo1"), 0.001f);
		Assert.True(Game.Get("Cubo1").collider.enabled);
		Assert.False(Game.Grid.IsValidForObjects(12.5f, 2.5f));
		Assert.InRange(Game.Pos("Inanis").x, 11, 12);
	}

	[Fact]
	public void WithFarDropOffOnlyATileBesideHimIsValid()
	{
		Game.Start(1);
		Game.Click(9.5f, 2.5f, 100);
		Game.Hero.m_dejarEnAdyacentes = true;
		Vector3 hero = Game.Pos("Inanis");
		Game.Press(hero.x, hero.z);
		Game.Move(10.5f, 2.5f);
		// Two tiles away is rejected and the tile next to him is accepted.
		Game.Near(10.5f, -0.475f, 2.5f, Game.Pos("MSueloBAD"), 0.001f);
		Game.Move(9.5f, 2.5f);
		Game.Near(9.5f, -0.475f, 2.5f, Game.Pos("MSueloOK"), 0.001f);
	}

	[Fact]
	public void DoorRisesOnceThenOpensWhileInanisIsOnTheSwitch()
	{
		Game.Start(1);
		GameObject grid = Game.Get("Grid");
		GameObject.scene.Remove(grid);
		GameObject.scene.Add(grid);                            // the switch starts before the grid
		Game.Run("frames 1");
		// Even with this start order, the door cell is blocked after the first frame.
		Assert.False(Game.Grid.IsValidForMove(18.5f, 2.5f));

		Game.Start(1);
		float highest = 0;
		for (int i = 0; i < 200; i++)
		{
			Game.Run("frames 1");
			highest = System.Math.Max(highest, Game.Pos("Puerta").y);
		}
		// The door rises once to nearly 4 and settles back near 1.6 within 200 frames.
		Assert.InRange(highest, 3.8f, 4);
		Assert.InRange(Game.Pos("Puerta").y, 1.5f, 1.7f);

		Game.Click(8.5f, 3.5f, 100);
		// While he stands on the switch at 16.5, 3.5 the door stays up and its cell is walkable;
		// stepping off closes it.
		Game.Click(16.5f, 3.5f, 300);
		Assert.InRange(Game.Pos("Puerta").y, 3.8f, 4);
		Assert.True(Game.Grid.IsValidForMove(18.5f, 2.5f));
		Game.Click(15.5f, 3.5f, 200);
		Assert.InRange(Game.Pos("Puerta").y, 1.5f, 1.7f);
		Assert.False(Game.Grid.IsValidForMove(18.5f, 2.5f));
	}

	[Fact]
	public void CrateOnTheSwitchLetsHimThroughAndThreeCratesBuildTheBridge()
	{
		Game.Start(1);
		Game.Click(9.5f, 2.5f, 100);
		// A crate left on the switch holds the door open, so he can walk through to 20.5.
		Game.Drop(16.5f, 3.5f, 300);
		Game.Click(15.5f, 2.5f, 100);
		Game.Click(20.5f, 2.5f, 200);
		Game.Near(20.5f, 0, 2.5f, Game.Pos("Inanis"), 0.15f);

		Game.Click(20.5f, 1.5f, 5);
		Game.Drop(26.5f, 2.5f, 200);
		// A crate dropped into the gap sinks to y -0.5, enables that bridge piece's collider and
		// makes the cell walkable.
		Game.Near(26.5f, -0.5f, 2.5f, Game.Pos("Cubo2"), 0.001f);
		Assert.True(Game.Get("Puente1").collider.enabled);
		Assert.True(Game.Grid.IsValidForMove(26.5f, 2.5f));

		Game.Click(23.5f, 2.5f, 100);
		Game.Click(21.5f, 3.5f, 60);
		Game.Drop(27.5f, 2.5f, 250);
		Game.Click(23.5f, 2.5f, 150);
		Game.Click(22.5f, 1.5f, 30);
		Game.Drop(28.5f, 2.5f, 300);
		Assert.True(Game.Get("Puente2").collider.enabled && Game.Get("Puente3").collider.enabled);

		// After three crates fill 26.5 to 28.5, he crosses, and every crate stays sunk with its
		// collider off.
		Game.Click(31.5f, 2.5f, 200);
		Assert.True(Game.Pos("Inanis").x > 29);
		foreach (string crate in new[] { "Cubo2", "Cubo3", "Cubo4" })
		{
			Assert.Equal(-0.5f, Game.Pos(crate).y, 3);
			Assert.False(Game.Get(crate).collider.enabled);
		}
	}

	[Fact]
	public void CameraFollowsInanisOnlyBetweenItsLimits()
	{
		Game.Start(1);
		Game.Click(8.5f, 2.5f, 60);
		Assert.Equal(Game.Pos("Inanis").x, Game.Pos("MainCamera").x, 3);
		Game.Click(2.5f, 2.5f, 200);
		Assert.InRange(Game.Pos("Inanis").x, 2.4f, 2.6f);
		// Near the left end the camera stops at about x 4.45 while he walks on to 2.5.
		Assert.InRange(Game.Pos("MainCamera").x, 4.4f, 4.5f);
		Game.Click(6.5f, 2.5f, 200);
		Assert.Equal(Game.Pos("Inanis").x, Game.Pos("MainCamera").x, 3);
	}

	[Fact]
	public void HoroJumpsAheadOfInanisWithItsSoundAndStaysAtTheLastSpot()
	{
		Game.Start(1);
		Game.Click(10.5f, 3.5f, 100);
		// Walking toward 10.5 sends Horo to 20.5 with its sound playing.
		Game.Near(20.5f, 0.5f, 2.5f, Game.Pos("Horo"), 0.001f);
		Assert.True(Game.Get("Horo").GetComponent<AudioSource>().isPlaying);
		foreach (Vector3 spot in new[] { new Vector3(20.5f, 0, 2.5f), new Vector3(29.5f, 0, 1.5f), new Vector3(41.5f, 0, 3.5f), new Vector3(45.5f, 0, 2.5f) })
		{
			Game.Get("Inanis").transform.position = spot;
			Game.Run("frames 1");
		}
		// Stepping Inanis through each spot moves Horo to the last one, and it stays there.
		Game.Near(45.5f, 0.5f, 2.5f, Game.Pos("Horo"), 0.001f);
		Game.Run("frames 5");
		Game.Near(45.5f, 0.5f, 2.5f, Game.Pos("Horo"), 0.001f);
	}

	[Fact]
	public void ButterflyFliesItsLoopUntilInanisIsWithinHalfAUnit()
	{
		Game.Start(1);
		Game.Get("Inanis").transform.position = new Vector3(21.5f, 0, 1.5f);
		Game.Run("frames 21");
		// With Inanis placed away from its path, the butterfly is at 20.7, 1, 4.5 after 21 frames.
		Game.Near(20.7f, 1, 4.5f, Game.Pos("Mariposa"), 0.01f);
		int frames = 21;
		// The 400-frame cap ends the loop if the butterfly never goes away.
		while (Game.Get("Mariposa") != null && frames < 400)
		{
			Game.Run("frames 1");
			frames++;
		}
		Assert.Null(Game.Get("Mariposa"));
		// 11.8 units along the loop at 0.06 a frame: five legs, then half of the sixth to (22, 1)
		Assert.InRange(frames, 190, 200);
	}
}
