// The engine's part, and no more: builds each level's objects in code as a scene file would hold
// them, runs the frame loop, takes typed mouse and key commands and prints what is on screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Objects that have already been sent Start. Frame adds each active object on its first frame,
	/// and Load empties the set, so a new scene's objects are woken and started again.
	/// </summary>
	static readonly HashSet<GameObject> s_started = new HashSet<GameObject>();

	/// <summary>
	/// Show names a renderer's colour only on an exact match of all four channels; any colour not
	/// listed here prints as "other".
	/// </summary>
	static readonly Dictionary<Color, string> s_colours = new Dictionary<Color, string>
	{
		{ Color.gray, "gray" }, { Color.black, "black" }, { Color.blue, "blue" }, { Color.yellow, "yellow" },
		{ Color.magenta, "magenta" }, { Color.white, "white" }, { Color.red, "red" },
	};

	/// <summary>
	/// Sets the invariant culture so that float.Parse in Command and the number formats in Show use
	/// a dot as the decimal mark, whatever the machine's culture is.
	/// </summary>
	static Program() { CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture; }

	public static void Main()
	{
		Load(0);
		string line;
		// Reads commands until input ends or a script calls Application.Quit. A quit raised inside
		// a frame stops the loop only after that whole command has returned.
		while (!Application.quit && (line = Console.ReadLine()) != null)
		{
			Command(line);
		}
		if (Application.quit) Console.WriteLine("quit");
	}

	/// <summary>One typed command; see the README's table.</summary>
	public static void Command(string line)
	{
		// Runs of spaces are dropped, so a blank line gives no words and does nothing. A command
		// short of its arguments throws IndexOutOfRangeException, and a number that does not parse
		// throws FormatException.
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (w.Length == 0 ? "" : w[0])
		{
			case "": break;
			case "frames":
				// Runs at most n frames and stops early if a frame quits; an n of zero or less
				// runs none.
				for (int i = int.Parse(w[1]); i > 0 && !Application.quit; i--) Frame();
				break;
			case "press":
				// A press makes the button held and down for the next frame, then falls through to
				// move so the mouse is placed before that frame runs.
				Input.held = Input.down = true;
				goto case "move";
			case "move":
				Input.mousePosition = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0);
				Frame();
				break;
			case "release":
				Input.held = false;
				// Frame resets down and up at its end, so each of them is seen for a single frame,
				// while held lasts until a release.
				Input.up = true;
				Frame();
				break;
			case "click":
				// A click takes two frames: the press at the point, then the release at that same
				// point, skipped if the press frame quit.
				Command("press " + w[1] + " " + w[2]);
				if (!Application.quit) Command("release");
				break;
			case "key":
				// The word must name a KeyCode member exactly; the key reads as released only
				// during the next frame.
				Input.keyUp = Enum.Parse<KeyCode>(w[1]);
				Frame();
				break;
			case "show":
				Show();
				break;
			default:
				Console.WriteLine("unknown command: " + line);
				break;
		}
	}

	/// <summary>Wakes and starts what is new, updates and draws the scene once, then lets time move on.</summary>
	static void Frame()
	{
		// At 0.02 s a frame, 50 frames make a second; with a timeScale of 0, scripts see a
		// deltaTime of 0 and Time.time stands still.
		Time.deltaTime = 0.02f * Time.timeScale;
		// Each pass walks a copy of the scene, so an object made during a pass joins only the
		// later passes or the next frame. Every object gets Awake before any gets Start.
		foreach (GameObject g in GameObject.scene.ToArray())
		{
			// Awake is sent until the Start loop records the object, so an object that is inactive
			// on its first frames is woken on the first frame it is active.
			if (g.active && !s_started.Contains(g)) g.SendMessage("Awake");
		}
		foreach (GameObject g in GameObject.scene.ToArray())
		{
			if (g.active && s_started.Add(g)) g.SendMessage("Start");
		}
		foreach (GameObject g in GameObject.scene.ToArray())
		{
			if (g.active) g.SendMessage("Update");
		}
		// Emptied just before OnGUI, so after a frame GUI.calls hold only that frame's drawing,
		// which is what Show prints.
		GUI.calls.Clear();
		foreach (GameObject g in GameObject.scene.ToArray())
		{
			if (g.active) g.SendMessage("OnGUI");
		}
		// Destroyed objects still get every message of this frame and leave the scene only here.
		GameObject.scene.RemoveAll(g => g.destroyed);
		// A level asked for during the frame replaces the scene only after all messages have run.
		// Time still advances, and the new objects wake on the next frame.
		if (Application.requestedLevel >= 0) Load(Application.requestedLevel);
		Time.time += Time.deltaTime;
		Input.down = Input.up = false;
		Input.keyUp = null;
	}

	/// <summary>Replaces the scene with level n: 0 the intro, 1 the puzzles, 2 the enemies.</summary>
	public static void Load(int level)
	{
		GameObject.scene.Clear();
		s_started.Clear();
		Application.requestedLevel = -1;
		Application.loadedLevel = level;
		// Level 0 holds only the light and its Intro. Any other number builds the puzzle layout
		// below, and only 2 adds the enemies.
		if (level == 0)
		{
			GameObject light = Make("Light", 0, 0, 0);
			light.AddComponent<Intro>().m_light = light.AddComponent<Light>();
			return;
		}

		GameObject grid = Make("Grid", 0, 0, 0);
		grid.AddComponent<GridManager>();
		// The floor's box spans x -1 to 45, y -1 to 0 and z 0 to 6, so its top is at y 0, where
		// the objects stand.
		Box(Make("Floor", 22, -0.5f, 3), 46, 1, 6);

		GameObject hero = Make("Inanis", 5.5f, 0, 2.5f);
		hero.AddComponent<Collider>();
		inanis inanisScript = hero.AddComponent<inanis>();
		inanisScript.m_mallaLogica = grid;
		hero.AddComponent<ExistForGrid>().objectGrid = grid;

		GameObject cam = Make("MainCamera", 5.5f, 10, 3);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioSource>().Play();
		cam.AddComponent<myCamera>().targetObject = hero.transform;

		GameObject hudObject = Make("Hud", 0, 0, 0);
		Hud hud = hudObject.AddComponent<Hud>();
		// Gives each public Texture and GUIStyle field of Hud an object named after that field, so
		// Show's gui lines print the field names.
		foreach (FieldInfo f in typeof(Hud).GetFields())
		{
			if (f.FieldType == typeof(Texture)) f.SetValue(hud, new Texture { name = f.Name });
			if (f.FieldType == typeof(GUIStyle)) f.SetValue(hud, new GUIStyle { name = f.Name });
		}
		hud.InanisObject = hero;
		hudObject.AddComponent<AudioSource>();
		hudObject.AddComponent<Audio>().cameraObject = cam;

		Make("MSueloOK", 0, -10, 0);
		Make("MSueloBAD", 0, -10, 0);

		// Pairs of x and z: Cubo1 at (9.5, 2.5), Cubo2 at (20.5, 1.5), Cubo3 at (21.5, 3.5) and
		// Cubo4 at (22.5, 1.5).
		float[] crates = { 9.5f, 2.5f, 20.5f, 1.5f, 21.5f, 3.5f, 22.5f, 1.5f };
		for (int i = 0; i < crates.Length; i += 2)
		{
			// A 0.7 cube centred at y 0.35 rests on the floor's top at y 0.
			GameObject crate = Box(Make("Cubo" + (i / 2 + 1), crates[i], 0.35f, crates[i + 1]), 0.7f, 0.7f, 0.7f);
			crate.tag = "cubo";
			crate.AddComponent<ExistForGrid>().objectGrid = grid;
		}

		GameObject door = Make("Puerta", 18.5f, 1.5f, 2.5f);
		door.AddComponent<ExistForGrid>().objectGrid = grid;
		AutoSwitch doorSwitch = Make("Interruptor", 16.5f, 0, 3.5f).AddComponent<AutoSwitch>();
		doorSwitch.gridObject = grid;
		doorSwitch.doorObject = door;
		doorSwitch.inanisObject = hero;

		GameObject[] bridge = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			// Three unit boxes at x 26.5, 27.5 and 28.5, with their tops level with the floor.
			// Their colliders start off, so Physics.Raycast skips them.
			bridge[i] = Box(Make("Puente" + (i + 1), 26.5f + i, -0.5f, 2.5f), 1, 1, 1);
			bridge[i].collider.enabled = false;
		}
		inanisScript.m_bridge1 = bridge[0];
		inanisScript.m_bridge2 = bridge[1];
		inanisScript.m_bridge3 = bridge[2];

		GameObject horoObject = Make("Horo", 13.5f, 0.5f, 4.5f);
		horoObject.AddComponent<AudioSource>();
		Horo horo = horoObject.AddComponent<Horo>();
		horo.objectInanis = hero;
		horo.positions = new Vector3[0];

		Butterfly butterfly = Make("Mariposa", 19.5f, 1, 4.5f).AddComponent<Butterfly>();
		butterfly.Inanis = hero;
		butterfly.gridObject = grid;
		butterfly.positions = new Vector2[0];

		if (level == 2)
		{
			Enemy("Enemigo1", 12.5f, 1.5f, hero, false);
			Enemy("Enemigo2", 24.5f, 3.5f, hero, true, new Vector2(24.5f, 3.5f), new Vector2(24.5f, 0.5f));
		}
	}

	/// <summary>
	/// Builds an enemy standing at y 0.5, with a renderer and two indicator objects at its feet.
	/// byAngle picks its kind, and the route is empty when no points are passed.
	/// </summary>
	static void Enemy(string name, float x, float z, GameObject hero, bool byAngle, params Vector2[] route)
	{
		GameObject g = Make(name, x, 0.5f, z);
		g.tag = "Enemigo";
		g.AddComponent<Collider>();
		enemy e = g.AddComponent<enemy>();
		e.enemigoRenderer = g.AddComponent<Renderer>();
		e.indicadorRadioVision = Make(name + "Radio", x, 0, z);
		e.indicadorAnguloVision = Make(name + "Angulo", x, 0, z);
		e.enemigoAngulo = byAngle;
		e.radioVision = 3;
		e.velocidadMovimiento = 1.5f;
		e.retardoAtaque = 0.5f;
		e.siguienteAtaque = 1;
		e.MiVida = 2;
		e.posicionesV2 = route;
		e.Inanis = hero;
	}

	/// <summary>
	/// The GameObject constructor adds the object to the scene list, so making it is enough to
	/// place it in the scene, after all earlier objects.
	/// </summary>
	static GameObject Make(string name, float x, float y, float z)
	{
		GameObject g = new GameObject(name);
		g.transform.position = new Vector3(x, y, z);
		return g;
	}

	/// <summary>Gives the object a box collider of that size.</summary>
	static GameObject Box(GameObject g, float x, float y, float z)
	{
		// A collider here is a box centred on the transform and sized by its scale, so this scale
		// sizes the collider as well.
		g.transform.localScale = new Vector3(x, y, z);
		g.AddComponent<Collider>();
		return g;
	}

	static void Show()
	{
		Console.WriteLine("level {0} time {1:0.00} timeScale {2}", Application.loadedLevel, Time.time, Time.timeScale);
		// Objects print in the order they were made. Hidden ones still print, marked hidden, while
		// destroyed ones are gone after their frame.
		foreach (GameObject g in GameObject.scene)
		{
			Vector3 p = g.transform.position;
			string line = string.Format("{0} ({1:0.00}, {2:0.00}, {3:0.00})", g.name, p.x, p.y, p.z);
			if (!g.active) line += " hidden";
			if (g.tag != "Untagged") line += " tag " + g.tag;
			if (g.collider != null && !g.collider.enabled) line += " collider off";
			Renderer renderer = g.GetComponent<Renderer>();
			if (renderer != null) line += " colour " + s_colours.GetValueOrDefault(renderer.material.color, "other");
			AudioSource audio = g.GetComponent<AudioSource>();
			if (audio != null && audio.isPlaying) line += " audio playing";
			Light light = g.GetComponent<Light>();
			if (light != null) line += string.Format(" intensity {0:0.000}", light.intensity);
			Console.WriteLine(line);
		}
		foreach ((string kind, Rect r, string name) in GUI.calls)
		{
			// Rects print as they were recorded, after GUI.Window's offset, with at most two
			// decimals and no trailing zeros.
			Console.WriteLine("gui {0} ({1:0.##}, {2:0.##}, {3:0.##}, {4:0.##}) {5}", kind, r.x, r.y, r.width, r.height, name);
		}
	}
}
