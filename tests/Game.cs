using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a level through the example with the engine's state fresh, and drives it as a
/// user would: world points become pixels of the current camera.</summary>
static class Game
{
	public static void Start(int level)
	{
		Time.time = 0;
		Time.timeScale = 1;
		Input.held = false;
		Application.quit = false;
		Program.Load(level);
	}

	public static void Run(params string[] commands)
	{
		foreach (string c in commands) Program.Command(c);
	}

	public static GameObject Get(string name) { return GameObject.Find(name); }

	public static Vector3 Pos(string name) { return Get(name).transform.position; }

	public static inanis Hero { get { return Get("Inanis").GetComponent<inanis>(); } }

	public static GridManager Grid { get { return Get("Grid").GetComponent<GridManager>(); } }

	public static string Px(float x, float z)
	{
		Vector3 c = Pos("MainCamera");
		return FormattableString.Invariant($"{500 + 100 * (x - c.x)} {300 + 100 * (z - c.z)}");
	}

	public static void Click(float x, float z, int frames) { Run("click " + Px(x, z), "frames " + frames); }

	public static void Press(float x, float z) { Run("press " + Px(x, z)); }

	public static void Move(float x, float z) { Run("move " + Px(x, z)); }

	/// <summary>Aims the carried crate at (x, z) from a press on it, then lets go.</summary>
	public static void Drop(float x, float z, int frames)
	{
		Press(Pos("Inanis").x, Pos("Inanis").z);
		Move(x, z);
		Run("release", "frames " + frames);
	}

	public static void Near(float x, float y, float z, Vector3 p, float within = 0.1f)
	{
		Assert.True(Math.Abs(p.x - x) < within && Math.Abs(p.y - y) < within && Math.Abs(p.z - z) < within,
		            $"({p.x}, {p.y}, {p.z}) is not within {within} of ({x}, {y}, {z})");
	}
}
