// The engine stand-in's own driver (not a Unity API): settings the host sets, scene and prefab
// registration, the frame loop in Unity's order, object life cycle, destroys and scene switches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		// ---- settings ----
		public static RuntimePlatform Platform = RuntimePlatform.Android;
		public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string PersistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-data");
		public static int ScreenWidth = 640, ScreenHeight = 1136;
		public static float FrameStep = 1f / 60f;
		/// <summary>Exceptions the scripts threw during callbacks (Unity logs them and goes on).</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();
		/// <summary>Every line the stand-ins printed (logs, opened URLs, shown ads), in order.</summary>
		public static readonly List<string> Output = new List<string>();

		// ---- state ----
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static bool MakingAssets;
		internal static bool Deferring;
		internal static string ActiveScene = "";
		internal static AsyncOperation PendingLoad;
		internal static event Action<float> PhysicsStep, AfterUpdate, AfterFrame;
		internal static event Action OnResetInternal;

		public static void Print(string line)
		{
			Output.Add(line);
			Console.WriteLine(line);
		}

		// ---- registration ----
		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		public static void RegisterPrefab(string name, GameObject prefab) { prefabs[name] = prefab; }
		internal static GameObject Prefab(string name) { prefabs.TryGetValue(name, out GameObject g); return g; }
		/// <summary>Builds a prefab: objects made inside are assets, never awoken nor found.</summary>
		public static GameObject MakeAsset(Func<GameObject> build)
		{
			bool was = MakingAssets;
			MakingAssets = true;
			try { return build(); } finally { MakingAssets = was; }
		}
		internal static void Register(GameObject g) { objects.Add(g); }
		internal static IEnumerable<GameObject> Live() { return objects.Where(g => !g.destroyed && !g.isAsset).ToArray(); }
		public static string SceneName => ActiveScene;

		// ---- scenes ----
		/// <summary>Loads a scene now: the old scene's roots that are not DontDestroyOnLoad go, the builder runs.</summary>
		public static void LoadScene(string name)
		{
			if (!scenes.TryGetValue(name, out Action build))
				throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
			foreach (GameObject g in Live().Where(g => g.transform.parent == null && !g.dontDestroy)) DestroyNow(g);
			ActiveScene = name;
			int first = objects.Count;
			Deferring = true;
			try { build(); } finally { Deferring = false; }
			foreach (GameObject g in objects.Skip(first).ToArray())
				if (!g.destroyed && !g.isAsset && g.transform.parent == null) Awaken(g);
			RunDestroys(false);   // duplicates that destroyed themselves in Awake go before any Start
		}

		// ---- frames ----
		public static void Step()
		{
			Time.Advance(FrameStep);
			Physics2D.Init();
			RunStarts();
			// Physics advances once per frame by that frame's delta time, whereas Unity runs its
			// fixed-timestep physics and FixedUpdate zero or more times per frame.
			PhysicsStep?.Invoke(Time.deltaTime);
			foreach (MonoBehaviour b in Behaviours()) if (b.started && b.isActiveAndEnabled) Call(b, "Update");
			ResumeCoroutines(Coroutine.Phase.Update);
			AfterUpdate?.Invoke(Time.deltaTime);
			foreach (MonoBehaviour b in Behaviours()) if (b.started && b.isActiveAndEnabled) Call(b, "LateUpdate");
			ResumeCoroutines(Coroutine.Phase.EndOfFrame);
			AfterFrame?.Invoke(Time.deltaTime);
			RunDestroys(true);
			Input.EndFrame();
			// An async load here is built whole at the end of the first frame that finds it
			// allowed to activate, whereas Unity first loads the scene in the background.
			if (PendingLoad != null && PendingLoad.allowSceneActivation)
			{
				AsyncOperation op = PendingLoad;
				PendingLoad = null;
				LoadScene(op.sceneName);
				op.isDone = true;
				op.progress = 1f;
			}
		}
		/// <summary>Start for each active behaviour that has not started: Unity runs it before the object's first Update or input.</summary>
		public static void RunStarts()
		{
			foreach (MonoBehaviour b in Behaviours()) if (!b.started && b.awoken && b.isActiveAndEnabled) { b.started = true; Call(b, "Start"); }
		}
		public static void Step(int frames) { for (int i = 0; i < frames; i++) Step(); }
		/// <summary>Advances the given seconds of game time at the frame step.</summary>
		public static void Run(float seconds) { Step(Math.Max(1, (int)Math.Round(seconds / FrameStep))); }

		static MonoBehaviour[] Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject g in Live())
				if (g.activeInHierarchy)
					foreach (Component c in g.components) if (c is MonoBehaviour m && !m.destroyed) list.Add(m);
			return list.ToArray();
		}
		static void ResumeCoroutines(Coroutine.Phase phase)
		{
			foreach (MonoBehaviour b in Behaviours())
				foreach (Coroutine co in b.coroutines.ToArray()) co.Resume(phase);
		}

		// ---- life cycle ----
		/// <summary>Awake (once) and OnEnable for every active component in the tree.</summary>
		internal static void Awaken(GameObject g)
		{
			if (Deferring || !g.activeInHierarchy) return;
			foreach (Component c in g.components.ToArray())
			{
				if (g.destroyed || !g.activeInHierarchy) return;
				AwakeComponent(c);
			}
			foreach (Transform child in g.transform.children.ToArray()) Awaken(child.gameObject);
		}
		internal static void AwakeComponent(Component c)
		{
			if (!(c is Behaviour b) || c.destroyed) return;
			if (!b.awoken) { b.awoken = true; if (c is MonoBehaviour) Call(c, "Awake"); }
			if (b.enabled && !c.destroyed && c.gameObject.activeInHierarchy) { if (c is MonoBehaviour) Call(c, "OnEnable"); else (c as IEnableAware)?.OnEnabled(); }
		}
		internal static void Disable(GameObject g)
		{
			foreach (Component c in g.components.ToArray())
			{
				if (c is MonoBehaviour m)
				{
					m.StopAllCoroutines();
					if (m.awoken && m.enabled) Call(m, "OnDisable");
				}
			}
			foreach (Transform child in g.transform.children.ToArray()) if (child.gameObject.activeSelf) Disable(child.gameObject);
		}

		internal static void QueueDestroy(Object obj, float t) { destroyQueue.Add(new KeyValuePair<Object, float>(obj, t)); }
		static void RunDestroys(bool frameEnd)
		{
			var due = new List<Object>();
			for (int i = 0; i < destroyQueue.Count; i++)
			{
				float left = destroyQueue[i].Value - (frameEnd ? Time.deltaTime : 0f);
				if (destroyQueue[i].Value <= 0f || left <= 0f) { due.Add(destroyQueue[i].Key); destroyQueue.RemoveAt(i); i--; }
				else destroyQueue[i] = new KeyValuePair<Object, float>(destroyQueue[i].Key, left);
			}
			foreach (Object o in due) if (o != null) DestroyNow(o);
		}
		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject g)
			{
				if (g.activeInHierarchy) Disable(g);
				DestroyTree(g);
				if (g.transform.parentT != null) g.transform.parentT.children.Remove(g.transform);
			}
			else if (obj is Component c)
			{
				// Unity refuses to destroy a Transform and logs an error, but here the request
				// destroys the Transform's whole GameObject instead.
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				if (c is MonoBehaviour m && c.gameObject.activeInHierarchy) { m.StopAllCoroutines(); if (m.awoken && m.enabled) Call(m, "OnDisable"); }
				if (c is Behaviour b && b.awoken && c is MonoBehaviour) Call(c, "OnDestroy");
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}
		static void DestroyTree(GameObject g)
		{
			foreach (Transform child in g.transform.children.ToArray()) DestroyTree(child.gameObject);
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour m && m.awoken) Call(m, "OnDestroy");
			foreach (Component c in g.components) c.destroyed = true;
			g.destroyed = true;
		}

		// ---- reflection calls ----
		internal static MethodInfo FindMethod(Type t, string name, int args)
		{
			var key = (t, name, args);
			if (methods.TryGetValue(key, out MethodInfo m)) return m;
			for (Type x = t; x != null && m == null; x = x.BaseType)
				m = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == args);
			methods[key] = m;
			return m;
		}
		/// <summary>Calls a message method (Awake, Update, OnTriggerEnter2D...) if the script has it.</summary>
		public static void Call(Component c, string name, params object[] args)
		{
			MethodInfo m = FindMethod(c.GetType(), name, args.Length);
			if (m == null) return;
			try
			{
				object r = m.Invoke(c, args.Length == 0 ? null : args);
				// Any message whose method returns IEnumerator is started as a coroutine here,
				// Awake and Update included, though Unity runs only some messages, such as Start,
				// that way.
				if (r is IEnumerator e && c is MonoBehaviour mb && mb.gameObject.activeInHierarchy) mb.StartCoroutine(e);
			}
			catch (TargetInvocationException ex) { Report(ex.InnerException); }
		}
		internal static void Report(Exception ex)
		{
			Exceptions.Add(ex);
			Print("Exception: " + ex);
		}

		/// <summary>Clears every object, scene, prefab, tween and setting: a fresh engine.</summary>
		public static void Reset()
		{
			foreach (GameObject g in objects) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
			objects.Clear(); scenes.Clear(); prefabs.Clear(); destroyQueue.Clear(); Exceptions.Clear(); Output.Clear();
			PendingLoad = null; ActiveScene = ""; Deferring = false; MakingAssets = false;
			Platform = RuntimePlatform.Android;
			Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			ScreenWidth = 640; ScreenHeight = 1136; FrameStep = 1f / 60f;
			Time.ResetClock();
			Input.Clear();
			Debug.unityLogger.logEnabled = true;
			OnResetInternal?.Invoke();
			Social.Reset();
			RakutenReward.Reset();
		}
	}

	/// <summary>Built-in components that react to being enabled (engine-internal).</summary>
	internal interface IEnableAware { void OnEnabled(); }

	/// <summary>Copies a GameObject tree for Instantiate (engine-internal).</summary>
	internal static class Cloner
	{
		internal static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			bool rect = src.transform is RectTransform;
			var copy = new GameObject(src.name, rect ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
			copy.isAsset = false;
			copy.tag = src.tag; copy.layer = src.layer; copy.activeSelfFlag = src.activeSelfFlag;
			map[src] = copy;
			map[src.transform] = copy.transform;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component nc = copy.AddInternal(c.GetType());
				map[c] = nc;
			}
			foreach (Transform child in src.transform.children)
			{
				GameObject cc = CopyTree(child.gameObject, map);
				cc.transform.parentT = copy.transform;
				copy.transform.children.Add(cc.transform);
			}
			return copy;
		}

		internal static void CopyFields(Dictionary<Object, Object> map)
		{
			foreach (var pair in map.ToArray())
			{
				if (!(pair.Key is Component src)) continue;
				var dst = (Component)pair.Value;
				bool engineType = src.GetType().Assembly == typeof(Object).Assembly;
				for (Type t = src.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.IsNotSerialized || f.IsInitOnly) continue;
						if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
						f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
					}
				}
				if (src is Behaviour sb) ((Behaviour)dst).enabled = sb.enabled;
			}
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || depth > 8) return v;
			if (v is Array a)
			{
				Array na = (Array)a.Clone();
				// Arrays of more than one dimension are only cloned shallowly here, while Unity's
				// serializer skips them, so in Unity the copy keeps its own initial value.
				if (a.Rank == 1) for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (object e in list) nl.Add(CopyValue(e, map, depth + 1));
				return nl;
			}
			// Values of a type not marked Serializable go to the copy as they are, and for a class
			// that means the same object. Unity's Instantiate does not serialize such fields and
			// leaves the new component's own initial value.
			if (t.IsValueType && !t.IsSerializable) return v;
			if (!t.IsSerializable || v is Delegate) return v;
			object n = t.IsValueType ? v : Activator.CreateInstance(t, true);
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (!f.IsNotSerialized) f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
			return n;
		}
	}
}

namespace UnityEngine
{
	/// <summary>Lets the other stand-in libraries hook the engine's frame (engine-internal).</summary>
	internal static class EngineHooks
	{
		internal static void AddTweenTick(Action<float> tick, Action reset)
		{
			Engine.AfterUpdate += tick;
			Engine.OnResetInternal += reset;
		}
	}
}
