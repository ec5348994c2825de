// Stand-in of Unity's application, input and device services (UnityEngine), which are not on these machines:
// they answer from the settings and the input that the host (Host) gives.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode { None, Escape }
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
	public enum TouchScreenKeyboardType { Default }

	public class AsyncOperation
	{
		public bool isDone;
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; }

		public static string persistentDataPath
		{
			get { return Directory.CreateDirectory(Host.PersistentDataPath).FullName; }
		}

		public static NetworkReachability internetReachability
		{
			get { return Host.Offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		public static void LoadLevel(string name)
		{
			Host.pendingLevel = Host.scenes.FindIndex(s => s.Key == name);
		}

		public static void LoadLevel(int index)
		{
			Host.pendingLevel = index;
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			LoadLevel(name);
			AsyncOperation operation = new AsyncOperation();
			Host.loadOperations.Add(operation);
			return operation;
		}

		public static void OpenURL(string url)
		{
			// This only records and logs the URL, whereas Unity opens it in the device's browser.
			Host.OpenedUrls.Add(url);
			Debug.Log("OpenURL " + url);
		}

		public static void Quit()
		{
			// This only sets a flag for the host, whereas Unity's Quit closes the player.
			Host.QuitRequested = true;
			Debug.Log("Quit");
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 480 by 800, unlike Unity, which reports the real screen size.
		/// </summary>
		public static int width { get { return 480; } }
		public static int height { get { return 800; } }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		/// <summary>
		/// A fixed 1/30 s, unlike Unity, where it is the measured time of the last frame.
		/// </summary>
		public static float deltaTime { get { return 1f / 30f; } }
		public static float timeSinceLevelLoad { get { return time - Host.levelLoadTime; } }
	}

	public static class Input
	{
		internal static Vector2 guiPosition, pressedAt;
		internal static bool held, down, up;
		internal static List<KeyCode> keysUp = new List<KeyCode>();

		public static Vector3 mousePosition
		{
			get { return new Vector3(guiPosition.x, Screen.height - guiPosition.y, 0); }
		}

		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Host.Log(message == null ? "Null" : message.ToString());
		}
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get { return Host.DeviceId; }
		}
	}

	// Saved as lines "key<TAB>value" in a file under persistentDataPath, so they outlive a run.
	public static class PlayerPrefs
	{
		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
		}

		static Dictionary<string, string> Read()
		{
			if (!File.Exists(FilePath))
				return new Dictionary<string, string>();
			return File.ReadAllLines(FilePath).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]);
		}

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Read().TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Dictionary<string, string> prefs = Read();
			prefs[key] = value;
			File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "\t" + p.Value));
		}
	}

	// Loads the files of src/Assets/Resources, copied beside the build.
	public static class Resources
	{
		public static Object Load(string path)
		{
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
			string file = Directory.Exists(folder) ? Directory.GetFiles(folder, path + ".*").FirstOrDefault() : null;
			if (file == null)
				return null;
			// Any file found becomes a Texture2D, unlike Unity, which returns the asset's own
			// type.
			Texture2D texture = new Texture2D(1, 1) { name = path };
			texture.LoadImage(File.ReadAllBytes(file));
			return texture;
		}
	}

	// The device's keyboard: its text is what the user typed (Host.Type).
	public class TouchScreenKeyboard
	{
		public static bool hideInput;
		public string text;

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type, bool autocorrection, bool multiline, bool secure)
		{
			Host.keyboard = new TouchScreenKeyboard { text = text };
			return Host.keyboard;
		}
	}
}
