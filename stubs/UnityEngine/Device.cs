// Engine stand-in: Time, the device (Application, Input, Screen), PlayerPrefs kept in a file,
// Resources giving blank placeholder textures, Debug to standard output, Gizmos and the IMGUI
// calls, whose answers (clicks, selections, typed text) the host program sets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class Time {
		public static float time, realtimeSinceStartup, unscaledDeltaTime, timeSinceLevelLoad;
		public static float timeScale = 1f;
		public static int frameCount;
		internal static float fixedStep = 0.02f, fixedAccumulator, frameDeltaTime;
		internal static bool inFixed;
		/// <summary>The frame's scaled time; inside FixedUpdate (and the physics step) fixedDeltaTime, as in the engine.</summary>
		public static float deltaTime { get { return inFixed ? fixedStep : frameDeltaTime; } }
		public static float fixedDeltaTime { get { return fixedStep; } set { fixedStep = value; } }
		/// <summary>
		/// Returns the unsmoothed deltaTime, while Unity averages it over recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		/// <summary>
		/// Gives the frame clock, unlike Unity, where fixedTime is the time the latest FixedUpdate
		/// began.
		/// </summary>
		public static float fixedTime { get { return time; } }

		internal static void Reset() { time = frameDeltaTime = realtimeSinceStartup = unscaledDeltaTime = fixedAccumulator = 0f; timeScale = 1f; frameCount = 0; }
		internal static void BeginFrame(float dt) {
			unscaledDeltaTime = dt;
			realtimeSinceStartup += dt;
			frameDeltaTime = dt * timeScale;
			time += frameDeltaTime;
			frameCount++;
		}
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WP8Player = 20 }

	public static class Application {
		/// <summary>The device the game runs on; set by the host program.</summary>
		public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
		/// <summary>The scenes in build order (OnLevelWasLoaded's index).</summary>
		public static string[] SceneNames = new string[0];
		/// <summary>
		/// Always false here, unlike Unity, where it is true while the game runs in the editor.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// The folder that holds the PlayerPrefs file, not Unity's per-platform data folder.
		/// </summary>
		public static string persistentDataPath { get { return Path.GetDirectoryName(Path.GetFullPath(PlayerPrefs.FilePath)); } }
		public static string loadedLevelName { get { return EngineHost.LoadedScene; } }
		public static int loadedLevel { get { return Array.IndexOf(SceneNames, EngineHost.LoadedScene); } }
		public static int targetFrameRate = -1;
		public static void LoadLevel(string name) { EngineHost.pendingLoad = name; }
		public static void LoadLevel(int index) { LoadLevel(SceneNames[index]); }
		public static void Quit() { EngineHost.Quit(); }
		/// <summary>
		/// Only logs the address, where Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, RightShift = 303, LeftShift = 304 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch { public int fingerId; public Vector2 position; public TouchPhase phase; }

	public static class Input {
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		public static Vector3 acceleration;
		public static List<Touch> TouchList = new List<Touch>();
		internal static void Reset() { held.Clear(); down.Clear(); acceleration = Vector3.zero; TouchList.Clear(); }
		/// <summary>Host: holds or releases a key.</summary>
		public static void SetKey(KeyCode key, bool pressed) { if (pressed) { if (held.Add(key)) down.Add(key); } else held.Remove(key); }
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		/// <summary>
		/// Reading a press clears it, so a second GetKeyDown for the same key in one frame gives
		/// false, while in Unity it stays true for that whole frame.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { bool d = down.Contains(key); down.Remove(key); return d; }
		/// <summary>
		/// Always false in this stub, unlike Unity, which reports the real button.
		/// </summary>
		public static bool GetMouseButton(int button) { return false; }
		public static int touchCount { get { return TouchList.Count; } }
		public static Touch GetTouch(int index) { return TouchList[index]; }
		public static Touch[] touches { get { return TouchList.ToArray(); } }
		public static Vector3 mousePosition;
	}

	public static class Screen {
		public static int width = 1280, height = 720;
		public static bool fullScreen;
		public static int sleepTimeout;
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	/// <summary>Saved settings, kept in the text file at FilePath (one "key=value" a line).</summary>
	public static class PlayerPrefs {
		public static string FilePath = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt";
		static Dictionary<string, string> values;
		static string loadedFrom;

		static Dictionary<string, string> Values {
			get {
				if (values == null || loadedFrom != FilePath) {
					loadedFrom = FilePath;
					values = new Dictionary<string, string>();
					if (File.Exists(FilePath))
						foreach (string line in File.ReadAllLines(FilePath)) {
							int i = line.IndexOf('=');
							if (i > 0) values[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
						}
				}
				return values;
			}
		}
		public static void SetString(string key, string value) { Values[key] = value; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { string v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
		/// <summary>
		/// Parses whatever string is stored under the key, so a value stored with SetString as "5"
		/// reads back as 5, while Unity keeps ints, floats and strings apart and returns
		/// defaultValue.
		/// </summary>
		public static int GetInt(string key, int defaultValue = 0) { int v; return int.TryParse(GetString(key, null), out v) ? v : defaultValue; }
		public static void SetFloat(string key, float value) { SetString(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
		public static float GetFloat(string key, float defaultValue = 0f) { float v; return float.TryParse(GetString(key, null), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v) ? v : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }
		public static void Save() {
			File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
		}
	}

	public static class Resources {
		/// <summary>The art is not here: every path gives a blank placeholder texture named after it.</summary>
		public static Object Load(string path) { return new Texture2D(1, 1) { name = path }; }
		/// <summary>
		/// The type is ignored and a texture comes back for any path, where Unity returns null when
		/// no asset of that type lies at the path.
		/// </summary>
		public static Object Load(string path, Type type) { return Load(path); }
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		/// <summary>
		/// Prints only the exception's type and message, without the stack trace Unity logs.
		/// </summary>
		public static void LogException(Exception e) { Console.WriteLine(e.GetType().Name + ": " + e.Message); }
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
		public static void DrawRay(Vector3 a, Vector3 d) { }
	}

	public static class Gizmos {
		public static Color color;
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}

	public sealed class GUILayoutOption { }
	public class GUIStyle { }

	/// <summary>IMGUI: draws nothing; records what was shown and answers as the host set.</summary>
	public static class GUI {
		/// <summary>Host: button texts to press; each is consumed by the first button drawn with that text.</summary>
		public static List<string> Clicks = new List<string>();
		/// <summary>Host: items to select; consumed by the first selection grid that holds the item.</summary>
		public static List<string> Selections = new List<string>();
		/// <summary>Host: texts typed into the next text fields drawn, in order.</summary>
		public static List<string> Texts = new List<string>();
		/// <summary>What the last OnGUI pass drew (labels, buttons, selected items, fields).</summary>
		public static List<string> Shown = new List<string>(), Drawing = new List<string>();

		internal static void Reset() { Clicks.Clear(); Selections.Clear(); Texts.Clear(); Shown.Clear(); Drawing.Clear(); }
		internal static void BeginFrame() { if (Drawing.Count > 0) Shown = Drawing; Drawing = new List<string>(); }

		public static bool Button(Rect r, string text) { return GUILayout.Button(text); }
		public static void Label(Rect r, string text) { Drawing.Add("label: " + text); }
		public static void BeginGroup(Rect r) { }
		public static void EndGroup() { }
		public static void SetNextControlName(string name) { }
		public static string TextField(Rect r, string text) { return GUILayout.TextField(text); }
	}

	public static class GUILayout {
		public static bool Button(string text, params GUILayoutOption[] options) {
			Drawing().Add("button: " + text);
			return GUI.Clicks.Remove(text);
		}
		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) { return SelectionGrid(selected, texts, xCount, "", options); }
		public static int SelectionGrid(int selected, string[] texts, int xCount, string style, params GUILayoutOption[] options) {
			string pick = GUI.Selections.FirstOrDefault(s => texts.Contains(s));
			if (pick != null) { GUI.Selections.Remove(pick); selected = Array.IndexOf(texts, pick); }
			if (selected >= 0 && selected < texts.Length) Drawing().Add("selected: " + texts[selected]);
			return selected;
		}
		public static string TextField(string text, params GUILayoutOption[] options) {
			if (GUI.Texts.Count > 0) { text = GUI.Texts[0]; GUI.Texts.RemoveAt(0); }
			Drawing().Add("field: " + text);
			return text;
		}
		public static void Label(string text, params GUILayoutOption[] options) { Drawing().Add("label: " + text); }
		public static GUILayoutOption Width(float w) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float h) { return new GUILayoutOption(); }
		public static void Space(float pixels) { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(string style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(string style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		static List<string> Drawing() { return GUI.Drawing; }
	}
}
