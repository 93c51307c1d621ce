// Stand-in for the engine's API, written for the scripts in src/: time, input, screen, levels and
// the immediate-mode GUI. The example sets the engine-side (internal) state as it runs the frames.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		/// <summary>0.02 s a frame times timeScale, set by the example at the start of each frame.</summary>
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1;
	}

	public static class Input
	{
		internal static bool held, down, up;
		internal static KeyCode? keyUp;

		/// <summary>In pixels, y from the bottom.</summary>
		public static Vector3 mousePosition { get; internal set; }

		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetKeyUp(KeyCode key) { return keyUp == key; }
	}

	public static class Screen
	{
		public static int width { get { return 1000; } }
		public static int height { get { return 600; } }
	}

	public static class Application
	{
		internal static int requestedLevel = -1;
		internal static bool quit;

		public static int loadedLevel { get; internal set; }

		/// <summary>Level n replaces the current scene after this frame.</summary>
		public static void LoadLevel(int index) { requestedLevel = index; }

		public static void Quit() { quit = true; }
	}

	public class Texture : Object { }

	public class GUIStyle
	{
		public string name { get; set; }
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		/// <summary>The calls of the frame: kind, rect on the screen, texture or style name.</summary>
		internal static readonly List<(string kind, Rect rect, string name)> calls = new List<(string, Rect, string)>();

		static float s_left, s_top;

		/// <summary>True on the frame the mouse button comes up inside the rect (y from the top).</summary>
		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Rect r = Keep("Button", position, style.name);
			Vector3 m = Input.mousePosition;
			float y = Screen.height - m.y;
			return Input.GetMouseButtonUp(0) && m.x >= r.x && m.x <= r.x + r.width && y >= r.y && y <= r.y + r.height;
		}

		/// <summary>Runs func with coordinates relative to the window's rect.</summary>
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
		{
			Rect r = Keep("Window", clientRect, style.name);
			s_left = r.x;
			s_top = r.y;
			func(id);
			s_left = s_top = 0;
			return clientRect;
		}

		public static void Label(Rect position, Texture image) { Keep("Label", position, image.name); }

		public static void DrawTexture(Rect position, Texture image) { Keep("DrawTexture", position, image.name); }

		static Rect Keep(string kind, Rect position, string name)
		{
			Rect r = new Rect(position.x + s_left, position.y + s_top, position.width, position.height);
			calls.Add((kind, r, name));
			return r;
		}
	}
}
