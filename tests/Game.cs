using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a level through the example with the engine's state fresh, and reads it.</summary>
static class Game
{
	public static void Start(int level)
	{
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
}
