/*
 * Drives level 2 through typed commands and checks Enemigo1's states by the colour of its
 * renderer, the vision rules of both enemies, the half-second spacing of the hero's hits, and the
 * restart of the level when the hero's life runs out. Each test loads the level afresh through
 * Game.Start. Time is counted in 0.02 s frames, so 25 frames make half a second.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Level 2's enemies, combat and death, typed through the example.</summary>
public class EnemyTests
{
	static Color Colour(string enemyName) { return Game.Get(enemyName).GetComponent<Renderer>().material.color; }

	static void Place(string name, float x, float y, float z) { Game.Get(name).transform.position = new Vector3(x, y, z); }

	[Fact]
	public void EnemyWaitsPatrolsChasesPreparesAttacksRestsAndGivesUp()
	{
		Game.Start(2);
		var seen = new List<Color>();
		var since = new List<int>();
		int lifeAfterFirstAttack = 0;
		// Logs each change of colour with the frame it happened on, until seven colours are logged
		// or 400 frames have run. The click on frame 20 sends the hero toward the enemy.
		for (int i = 0; i < 400 && seen.Count < 7; i++)
		{
			if (i == 20) Game.Click(8.5f, 3.5f, 0);
			Game.Run("frames 1");
			Color c = Colour("Enemigo1");
			if (seen.Count == 0 || !seen[seen.Count - 1].Equals(c))
			{
				seen.Add(c);
				since.Add(i);
			}
			if (c.Equals(Color.yellow))
			{
				Vector3 toHero = Game.Pos("Inanis") - Game.Pos("Enemigo1");
				// Only the horizontal direction counts: while it prepares (yellow), the enemy must
				// face the hero to within 1 degree.
				toHero.y = 0;
				Assert.True(Vector3.Angle(Game.Get("Enemigo1").transform.forward, toHero) < 1);
			}
			if (c.Equals(Color.white) && lifeAfterFirstAttack == 0) lifeAfterFirstAttack = Game.Hero.VidaActual();
		}
		Assert.Equal(new[] { Color.gray, Color.black, Color.blue, Color.yellow, Color.magenta, Color.white, Color.yellow }, seen);
		// The first hit takes the hero's life from 6 to 5.
		Assert.Equal(5, lifeAfterFirstAttack);
		// prepares 0.5 s, attacks after 0.5 s more, rests 1 s, each left on the first frame past it
		Assert.Equal(new[] { 26, 26, 51 }, new[] { since[4] - since[3], since[5] - since[4], since[6] - since[5] });
		// After the attack, the enemy stands about one unit from the hero.
		Assert.InRange((Game.Pos("Enemigo1") - Game.Pos("Inanis")).magnitude, 0.9f, 1.1f);

		// Walks the hero away. The enemy must turn gray again within 110 frames (2.2 s), by then
		// at least its vision radius of 3 away, and turn black 30 frames later.
		Game.Click(5.5f, 1.5f, 0);
		// it looks again once its attack and rest are over: at most 2 s
		for (int i = 0; i < 110 && !Colour("Enemigo1").Equals(Color.gray); i++) Game.Run("frames 1");
		Assert.Equal(Color.gray, Colour("Enemigo1"));
		Assert.True((Game.Pos("Enemigo1") - Game.Pos("Inanis")).magnitude >= 3);
		Game.Run("frames 30");
		Assert.Equal(Color.black, Colour("Enemigo1"));
	}

	[Fact]
	public void VisionIsADistanceUnderTheRadiusAndForTheAngleEnemyAlsoAConeOf45Degrees()
	{
		// Distances include height: the enemy stands at y 0.5 and the hero at 0, so 3.0 apart on
		// the ground gives sqrt(9 + 0.25) ≈ 3.04, outside the radius of 3, while 2.8 gives 2.84,
		// inside it.
		Game.Start(2);
		Place("Inanis", 12.5f, 0, 4.5f);                     // 3.04 from the radius enemy
		Game.Run("frames 1");
		Assert.Equal(Color.gray, Colour("Enemigo1"));
		Place("Inanis", 12.5f, 0, 4.3f);                     // 2.84
		Game.Run("frames 1");
		Assert.Equal(Color.blue, Colour("Enemigo1"));

		Game.Start(2);
		Place("Inanis", 24.5f, 0, 2);                        // behind the angle enemy, which faces +z
		Game.Run("frames 1");
		Assert.Equal(Color.gray, Colour("Enemigo2"));
		Place("Inanis", 24.5f, 0, 4.5f);                     // ahead
		Game.Run("frames 1");
		Assert.Equal(Color.blue, Colour("Enemigo2"));

		// Each indicator is scaled to the vision diameter, 2 × 3 = 6. Only the indicator for the
		// enemy's kind is found, as GameObject.Find returns only active objects that are still in
		// the scene.
		Assert.Equal(new Vector3(6, 1, 6), Game.Get("Enemigo1Radio").transform.localScale);
		Assert.Null(Game.Get("Enemigo1Angulo"));
		Assert.Equal(new Vector3(6, 1, 6), Game.Get("Enemigo2Angulo").transform.localScale);
		Assert.Null(Game.Get("Enemigo2Radio"));
	}

	[Fact]
	public void HeroHitsCountHalfASecondApartAndNotWhileCarrying()
	{
		Game.Start(2);
		Game.Click(9.5f, 2.5f, 100);                          // carrying the crate
		Vector3 e = Game.Pos("Enemigo1");
		Game.Click(e.x, e.z, 30);
		// A click on the enemy while the hero carries the crate leaves the enemy's life at 2.
		Assert.Equal(2, Game.Get("Enemigo1").GetComponent<enemy>().MiVida);

		Game.Start(2);
		// Next to the enemy, the first hit within 60 frames takes its life to 1, and red shows a
		// frame later. A click 5 frames after that changes nothing, since hits count only half a
		// second apart.
		Place("Inanis", 11, 0, 1);
		Game.Run("frames 1");
		enemy target = Game.Get("Enemigo1").GetComponent<enemy>();
		e = Game.Pos("Enemigo1");
		Game.Click(e.x, e.z, 0);
		for (int i = 0; i < 60 && target.MiVida == 2; i++) Game.Run("frames 1");
		Assert.Equal(1, target.MiVida);
		Game.Run("frames 1");
		Assert.Equal(Color.red, Colour("Enemigo1"));
		e = Game.Pos("Enemigo1");
		Game.Click(e.x, e.z, 5);
		Assert.Equal(1, target.MiVida);

		// After 30 more frames the gap has passed, so the next hit takes the last life and the
		// enemy leaves the scene.
		Game.Run("frames 30");
		e = Game.Pos("Enemigo1");
		Game.Click(e.x, e.z, 60);
		Assert.Null(Game.Get("Enemigo1"));
	}

	[Fact]
	public void AtLifeZeroTheLevelStartsAgain()
	{
		Game.Start(2);
		GameObject hero = Game.Get("Inanis");
		Game.Click(8.5f, 3.5f, 0);
		int lowest = 6;
		// The loop ends when Inanis is a different object, which happens once the level has been
		// reloaded.
		for (int i = 0; i < 1000 && Game.Get("Inanis") == hero; i++)
		{
			lowest = System.Math.Min(lowest, Game.Hero.VidaActual());
			Game.Run("frames 1");
		}
		// Life is read before each frame, and the frame that takes it to 0 also reloads the level,
		// so 1 is the lowest value seen.
		Assert.Equal(1, lowest);
		Assert.Equal(2, Application.loadedLevel);
		// The new hero's life is read after one frame, once Awake and Start have run on it.
		Game.Run("frames 1");
		Assert.Equal(6, Game.Hero.VidaActual());
		Game.Near(5.5f, 0, 2.5f, Game.Pos("Inanis"), 0.001f);
	}
}
