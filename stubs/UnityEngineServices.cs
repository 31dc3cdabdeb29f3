// Stand-in for the Unity engine's services (UnityEngine, UnityEngine.SceneManagement,
// UnityEngine.UI, UnityEngine.Events): time, input fed by Driver, the screen, the application and
// its scenes, PlayerPrefs kept in a file, Resources read from a folder, the on-screen keyboard and
// the UI Text and Button. Settings: PUCK_PREFS (the PlayerPrefs file), PUCK_OFFLINE=1 (no
// network), PUCK_RESOURCES (the Resources folder).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
	}

	public static class Input
	{
		internal static bool held, released;
		internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; internal set; }
		/// <summary>
		/// Only button 0 can ever read as pressed, unlike Unity, where buttons 1 and 2 report the
		/// other mouse buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && released; }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1920 by 1080 unless a test changes them, where Unity reports the real screen.
		/// </summary>
		public static int width = 1920;
		public static int height = 1080;
		public static int sleepTimeout;
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static NetworkReachability internetReachability
		{
			get { return Environment.GetEnvironmentVariable("PUCK_OFFLINE") == "1" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		public static int loadedLevel { get { return SceneManager.GetActiveScene().buildIndex; } }
		public static void LoadLevel(string name) { SceneManager.LoadScene(name); }
		public static void LoadLevel(int index) { SceneManager.LoadScene(index); }

		// No browser here: the address is printed.
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string file;

		internal static void Open(string path)
		{
			file = path;
			values = new Dictionary<string, string>();
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path))
			{
				int tab = line.IndexOf('\t');
				if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n");
			}
		}

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null) Open(Environment.GetEnvironmentVariable("PUCK_PREFS") ?? "playerprefs.txt");
				return values;
			}
		}

		static void Set(string key, string value)
		{
			string old;
			if (Values.TryGetValue(key, out old) && old == value) return;
			values[key] = value;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> pair in values) lines.Add(pair.Key + "\t" + pair.Value.Replace("\n", "\\n"));
			// The whole file is rewritten on every changed value, where Unity keeps changes in
			// memory until Save is called or the application quits.
			File.WriteAllLines(file, lines);
		}

		public static int GetInt(string key, int defaultValue = 0) { string v; return Values.TryGetValue(key, out v) && int.TryParse(v, out int i) ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { string v; return Values.TryGetValue(key, out v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { string v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, value); }
	}

	public static class Resources
	{
		static string Root
		{
			get { return Environment.GetEnvironmentVariable("PUCK_RESOURCES") ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
		}

		static T Make<T>(string file) where T : Object
		{
			// Only a TextAsset gets its file's contents; any other type is a blank instance
			// carrying just the name, unlike Unity, which loads the asset itself.
			T asset = (T)Activator.CreateInstance(typeof(T), true);
			asset.name = Path.GetFileNameWithoutExtension(file);
			if (asset is TextAsset text) text.text = File.ReadAllText(file);
			return asset;
		}

		public static T Load<T>(string path) where T : Object
		{
			string dir = Path.GetDirectoryName(Path.Combine(Root, path));
			if (!Directory.Exists(dir)) return null;
			foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
				return Make<T>(file);
			return null;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			string dir = Path.Combine(Root, path);
			if (!Directory.Exists(dir)) return new T[0];
			string[] files = Directory.GetFiles(dir);
			Array.Sort(files, StringComparer.Ordinal);
			return Array.ConvertAll(files, f => Make<T>(f));
		}
	}

	public class TouchScreenKeyboard
	{
		internal static TouchScreenKeyboard current;

		public string text;

		public static TouchScreenKeyboard Open(string text)
		{
			current = new TouchScreenKeyboard { text = text };
			return current;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene { name = Driver.activeScene, buildIndex = Driver.sceneNames.IndexOf(Driver.activeScene) }; }

		// The load happens at the end of the frame, as in the engine.
		public static void LoadScene(string name)
		{
			if (Driver.sceneNames.Contains(name)) Driver.pendingScene = name;
			else Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
		}

		public static void LoadScene(int index) { LoadScene(Driver.sceneNames[index]); }

		public static AsyncOperation LoadSceneAsync(string name)
		{
			LoadScene(name);
			return new AsyncOperation();
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		// A listener's exception is logged and the others still run, as in the engine.
		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToArray())
			{
				try { call(); }
				catch (Exception e) { Debug.LogError(e); }
			}
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Button : MonoBehaviour
	{
		public Events.UnityEvent onClick = new Events.UnityEvent();
	}
}
