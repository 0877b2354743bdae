// Stand-in for Unity's runtime services: Debug, Application, Time, coroutines and their yield
// instructions, Resources, JsonUtility, Screen, Input, SceneManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public class Logger { public bool logEnabled = true; }

	public static class Debug
	{
		public static readonly Logger unityLogger = new Logger();
		static void Write(string kind, object message)
		{
			if (unityLogger.logEnabled) Engine.Print(kind + (message == null ? "Null" : message.ToString()));
		}
		public static void Log(object message) { Write("", message); }
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
	}

	public static class Application
	{
		public static RuntimePlatform platform => Engine.Platform;
		public static NetworkReachability internetReachability => Engine.Reachability;
		public static string persistentDataPath { get { Directory.CreateDirectory(Engine.PersistentDataPath); return Engine.PersistentDataPath; } }
		public static string identifier = "com.example.game";
		public static string version = "1.0";
		public static int targetFrameRate = -1;
		/// <summary>
		/// Only prints the URL or the quit request; Unity opens the URL in the system browser, and
		/// Application.Quit closes the player.
		/// </summary>
		public static void OpenURL(string url) { Engine.Print("OpenURL: " + url); }
		public static void Quit() { Engine.Print("Application.Quit"); }
	}

	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount { get; private set; }
		internal static void Advance(float step)
		{
			unscaledDeltaTime = step;
			deltaTime = step * timeScale;
			time += deltaTime;
			unscaledTime += step;
			frameCount++;
		}
		internal static void ResetClock() { deltaTime = unscaledDeltaTime = time = unscaledTime = 0f; timeScale = 1f; frameCount = 0; }
	}

	// ---- coroutines ----
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Phase { Start, Update, EndOfFrame }
		readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waitFor;
		float waitUntil;
		bool endOfFrame;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
		internal void Stop() { done = true; owner.coroutines.Remove(this); }

		bool Waiting(Phase phase)
		{
			if (phase == Phase.Start) return false;
			if (endOfFrame) return phase != Phase.EndOfFrame;
			if (phase == Phase.EndOfFrame) return true;
			if (waitFor is Coroutine c) return !c.done;
			if (waitFor is AsyncOperation op) return !op.isDone;
			if (waitFor is CustomYieldInstruction cy) return cy.keepWaiting;
			return Time.time < waitUntil;
		}

		internal void Resume(Phase phase)
		{
			if (done || Waiting(phase)) return;
			waitFor = null; endOfFrame = false; waitUntil = 0f;
			while (stack.Count > 0 && !done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception ex) { Engine.Report(ex); Stop(); return; }
				if (done) return;
				if (!more) { stack.Pop(); continue; }
				object y = top.Current;
				if (y is WaitForSeconds w) { waitUntil = Time.time + w.seconds; return; }
				if (y is WaitForEndOfFrame) { endOfFrame = true; return; }
				if (y is CustomYieldInstruction cy) { if (cy.keepWaiting) { waitFor = cy; return; } continue; }
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				if (y is Coroutine || y is AsyncOperation) { waitFor = y; return; }
				waitUntil = Time.time + 1e-6f;   // null or anything else: the next frame
				waitFor = NextFrame.Instance;
				return;
			}
			if (stack.Count == 0) Stop();
		}
		sealed class NextFrame : CustomYieldInstruction
		{
			internal static readonly NextFrame Instance = new NextFrame();
			public override bool keepWaiting => false;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal string sceneName;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation = true;
		public int priority;
	}

	// ---- resources ----
	public static class Resources
	{
		internal static readonly JsonSerializerOptions Json = new JsonSerializerOptions
		{
			IncludeFields = true,
			Converters = { new JsonStringEnumConverter() },
		};
		static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		/// <summary>
		/// ScriptableObjects and TextAssets are read from JSON or text files in a Resources folder
		/// beside the program, not from built assets as in Unity. A missing file gives null, as in
		/// Unity, and the object's name is the last part of the path.
		/// </summary>
		public static Object Load(string path, Type type)
		{
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				string file = Path.Combine(Folder, path + ".json");
				if (!File.Exists(file)) return null;
				var so = (ScriptableObject)JsonSerializer.Deserialize(File.ReadAllText(file), type, Json);
				so.name = Path.GetFileName(path);
				return so;
			}
			if (type == typeof(TextAsset))
			{
				foreach (string ext in new[] { ".json", ".txt" })
				{
					string file = Path.Combine(Folder, path + ext);
					if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
				}
				return null;
			}
			return Engine.Prefab(path);
		}
		/// <summary>
		/// Returns an operation that is already done at progress 1, where Unity unloads in the
		/// background and finishes later.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
	}

	public static class JsonUtility
	{
		/// <summary>
		/// Reads through System.Text.Json with a string enum converter, so enum fields may be
		/// written as names; Unity's JsonUtility stores enums as integers.
		/// </summary>
		public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, Resources.Json); }
	}

	public static class Screen
	{
		public static int width => Engine.ScreenWidth;
		public static int height => Engine.ScreenHeight;
		public static float dpi = 320f;
		/// <summary>
		/// Always the whole screen, where Unity reports the device's safe area, which can be
		/// smaller than the screen.
		/// </summary>
		public static Rect safeArea => new Rect(0, 0, width, height);
		public static bool autorotateToPortrait, autorotateToLandscapeLeft, autorotateToLandscapeRight;
	}

	// ---- input ----
	public enum KeyCode { None = 0, Escape = 27, Space = 32, Return = 13, Mouse0 = 323 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>The input of the current frame, fed by the host or a test through Engine's Input calls.</summary>
	public static class Input
	{
		static readonly List<Touch> touches = new List<Touch>();
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static int touchCount => touches.Count;
		public static Touch GetTouch(int i) { return touches[i]; }
		public static bool GetKey(KeyCode k) { return keys.Contains(k); }

		/// <summary>Feeds one touch for the next frame (the stand-in's own call).</summary>
		public static void FeedTouch(TouchPhase phase, Vector2 pos)
		{
			touches.Clear();
			touches.Add(new Touch { position = pos, phase = phase });
		}
		/// <summary>Holds a key down for the next frame (the stand-in's own call).</summary>
		public static void FeedKey(KeyCode k) { keys.Add(k); }
		internal static void EndFrame() { touches.Clear(); keys.Clear(); }
		internal static void Clear() { EndFrame(); }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; }
		public Scene(string name) { this.name = name; }
	}

	public static class SceneManager
	{
		/// <summary>Switches at the end of the frame, as Unity does.</summary>
		public static void LoadScene(string name) { Engine.PendingLoad = new AsyncOperation { sceneName = name, allowSceneActivation = true, progress = 0.9f }; }
		/// <summary>Progress stops at 0.9 while allowSceneActivation is false.</summary>
		public static AsyncOperation LoadSceneAsync(string name)
		{
			var op = new AsyncOperation { sceneName = name, progress = 0.9f };
			Engine.PendingLoad = op;
			return op;
		}
	}
}
