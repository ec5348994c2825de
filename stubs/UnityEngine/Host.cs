// Stand-in of the Unity player (UnityEngine), which is not on these machines: the part the host plays.
// It holds the scenes, runs the frame loop (Start, Update, coroutines, OnGUI), takes the mouse, keys and typed text,
// the device's settings, and keeps what the last frame drew.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		public static string PersistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Quavirel");
		public static string DeviceId = "quavirel-device";
		public static bool Offline;
		public static Action<string> Log = Console.WriteLine;
		public static List<string> OpenedUrls = new List<string>();
		public static bool QuitRequested;
		public static List<Drawn> Drawn = new List<Drawn>();

		internal static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<AsyncOperation> loadOperations = new List<AsyncOperation>();
		internal static List<Drawn> drawing = new List<Drawn>();
		internal static int pendingLevel = -1;
		internal static float levelLoadTime;
		internal static TouchScreenKeyboard keyboard;
		static int frame;

		// Scenes are numbered in the order they are registered; the first is loaded by the first frame.
		public static void RegisterScene(string name, Action build)
		{
			scenes.Add(new KeyValuePair<string, Action>(name, build));
			if (scenes.Count == 1)
				pendingLevel = 0;
		}

		public static int PendingDownloads
		{
			get
			{
				lock (WWW.pending)
				{
					WWW.pending.RemoveAll(w => w.isDone);
					return WWW.pending.Count;
				}
			}
		}

		public static void MouseDown(float x, float y)
		{
			Input.guiPosition = Input.pressedAt = new Vector2(x, y);
			Input.held = Input.down = true;
		}

		public static void MouseMove(float x, float y)
		{
			Input.guiPosition = new Vector2(x, y);
		}

		public static void MouseUp(float x, float y)
		{
			Input.guiPosition = new Vector2(x, y);
			Input.held = false;
			Input.up = true;
		}

		public static void KeyUp(KeyCode key)
		{
			Input.keysUp.Add(key);
		}

		public static void Type(string text)
		{
			if (keyboard != null)
				keyboard.text = text;
		}

		public static void Frame()
		{
			frame++;
			if (pendingLevel >= 0)
				LoadPendingLevel();

			foreach (MonoBehaviour behaviour in behaviours.ToList())
			{
				if (Runs(behaviour) && !behaviour.started)
				{
					behaviour.started = true;
					IEnumerator routine = Send(behaviour, "Start") as IEnumerator;
					if (routine != null)
						behaviour.StartCoroutine(routine);
				}
			}
			foreach (MonoBehaviour behaviour in behaviours.ToList())
			{
				if (Runs(behaviour) && behaviour.started)
					Send(behaviour, "Update");
			}
			foreach (Coroutine coroutine in coroutines.ToList())
			{
				WWW download = coroutine.waitingOn as WWW;
				AsyncOperation operation = coroutine.waitingOn as AsyncOperation;
				if (!coroutine.done && coroutine.lastStep < frame && (download == null || download.isDone) && (operation == null || operation.isDone))
					Step(coroutine);
			}
			coroutines.RemoveAll(c => c.done);

			List<KeyValuePair<int, List<Drawn>>> layers = new List<KeyValuePair<int, List<Drawn>>>();
			foreach (MonoBehaviour behaviour in behaviours.ToList())
			{
				if (!Runs(behaviour) || !behaviour.started)
					continue;
				drawing = new List<Drawn>();
				GUI.BeginFrame();
				Send(behaviour, "OnGUI");
				layers.Add(new KeyValuePair<int, List<Drawn>>(GUI.depth, drawing));
			}
			// As in Unity, a behaviour with a lower GUI.depth is drawn on top of one with a higher.
			Drawn = layers.OrderByDescending(l => l.Key).SelectMany(l => l.Value).ToList();

			Input.down = Input.up = false;
			Input.keysUp.Clear();
			Time.time += Time.deltaTime;
		}

		// A behaviour runs while it is alive and enabled on an active object.
		static bool Runs(MonoBehaviour behaviour)
		{
			return !behaviour.destroyed && behaviour.gameObject.active && behaviour.enabled;
		}

		static void LoadPendingLevel()
		{
			int level = pendingLevel;
			pendingLevel = -1;
			foreach (GameObject gameObject in objects)
				Object.Destroy(gameObject);
			foreach (MonoBehaviour behaviour in behaviours)
				behaviour.destroyed = true;
			objects.Clear();
			behaviours.Clear();
			Application.loadedLevel = level;
			Application.loadedLevelName = scenes[level].Key;
			levelLoadTime = Time.time;
			scenes[level].Value();
			foreach (AsyncOperation operation in loadOperations)
				operation.isDone = true;
			loadOperations.Clear();
		}

		internal static void Step(Coroutine coroutine)
		{
			coroutine.lastStep = frame;
			try
			{
				if (coroutine.routine.MoveNext())
					coroutine.waitingOn = coroutine.routine.Current;
				else
					coroutine.done = true;
			}
			catch (Exception e)
			{
				coroutine.done = true;
				Report(e);
			}
		}

		static void Report(Exception e)
		{
			Log("Exception: " + string.Join(" ", e.ToString().Split('\n').Take(2)).Replace("\r", string.Empty));
		}

		// Calls a message method (Start, Update, OnGUI, OnEnable, OnDisable) as Unity does; an exception is printed.
		internal static object Send(MonoBehaviour behaviour, string message)
		{
			MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
			if (method == null)
				return null;
			try
			{
				return method.Invoke(behaviour, null);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
				return null;
			}
		}
	}
}
