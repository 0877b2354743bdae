// Stand-in for Unity's rendering, UI, audio, animation and analytics modules: the members the
// scripts use, keeping their state so the game reads back what it set. Art is blank.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}

	public class Renderer : Component { }
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		/// <summary>
		/// When no object is tagged MainCamera this falls back to any active camera, unlike Unity,
		/// which then returns null.
		/// </summary>
		public static Camera main
		{
			get
			{
				GameObject g = GameObject.FindWithTag("MainCamera");
				return g != null ? g.GetComponent<Camera>() : Object.FindObjectOfType<Camera>();
			}
		}
		// Orthographic camera: the view is orthographicSize high on each side of its position.
		float Unit => Screen.height / (2f * orthographicSize);
		/// <summary>
		/// Every camera is treated as orthographic and unrotated, with no projection matrix, unlike
		/// Unity, which applies the camera's full projection.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) * Unit + Screen.width / 2f, (p.y - c.y) * Unit + Screen.height / 2f, p.z - c.z);
		}
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera;
	}
	public class CanvasGroup : Behaviour
	{
		public float alpha { get { return a; } set { a = Mathf.Clamp01(value); } }
		float a = 1f;
	}

	public static class RectTransformUtility
	{
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			return cam == null ? worldPoint : cam.WorldToScreenPoint(worldPoint);
		}
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true once set, as there is no Stop and no end of playback, unlike Unity,
		/// where a non-looping system that has finished stops playing.
		/// </summary>
		public void Play() { isPlaying = true; }
	}

	// ---- audio ----
	public class AudioClip : Object
	{
		public float length { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	/// <summary>Plays placeholder clips in real (unscaled) time; a clip ends after its length unless it loops.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool mute;
		public bool loop;
		[NonSerialized] bool playing;
		[NonSerialized] bool paused;
		[NonSerialized] float elapsed;
		static readonly List<AudioSource> sounding = new List<AudioSource>();

		public bool isPlaying => playing && !paused && !destroyed;
		public float time { get { return elapsed; } set { elapsed = value; } }
		public void Play()
		{
			playing = clip != null; paused = false; elapsed = 0f;
			if (playing && !sounding.Contains(this)) sounding.Add(this);
		}
		/// <summary>Plays from the given audio time (AudioSettings.dspTime); isPlaying from now on.</summary>
		public void PlayScheduled(double dspTime)
		{
			Play();
			elapsed = (float)(AudioSettings.dspTime - dspTime);
		}
		public void Stop() { playing = false; paused = false; elapsed = 0f; sounding.Remove(this); }
		public void Pause() { paused = true; }
		public void UnPause() { paused = false; }

		static AudioSource()
		{
			Engine.AfterFrame += dt =>
			{
				foreach (AudioSource s in sounding.ToArray())
				{
					if (s.destroyed || s.clip == null) { sounding.Remove(s); s.playing = false; continue; }
					if (s.paused) continue;
					s.elapsed += Time.unscaledDeltaTime;
					if (s.elapsed >= s.clip.length)
					{
						if (s.loop) s.elapsed -= s.clip.length;
						else { s.playing = false; s.elapsed = 0f; sounding.Remove(s); }
					}
				}
			};
			Engine.OnResetInternal += () => sounding.Clear();
		}
	}
	public static class AudioSettings
	{
		/// <summary>The audio clock: real time since start.</summary>
		public static double dspTime => Time.unscaledTime;
	}

	// ---- animation ----

	/// <summary>
	/// Keeps parameters and the state last played. Clips with a length, and the events a clip would
	/// fire (method names called on the object's scripts), are declared by the host with AddClip.
	/// </summary>
	public class Animator : Behaviour
	{
		public float speed = 1f;
		public Dictionary<string, object> parameters = new Dictionary<string, object>();
		public Dictionary<int, Clip> clips = new Dictionary<int, Clip>();
		public string currentState = "";
		[NonSerialized] float stateTime;
		[NonSerialized] int firedLoop;
		[NonSerialized] HashSet<int> fired = new HashSet<int>();
		static readonly List<Animator> all = new List<Animator>();

		[Serializable]
		public class Clip
		{
			public string state;
			public float length = 1f;
			public bool loop;
			public List<float> eventTimes = new List<float>();
			public List<string> eventMethods = new List<string>();
		}

		public Animator() { all.Add(this); }
		public static int StringToHash(string name) { return name == null ? 0 : StringComparer.Ordinal.GetHashCode(name) & 0x7fffffff; }

		/// <summary>The host declares a clip: its length, whether it loops, and its events (time, method).</summary>
		public void AddClip(string state, float length, bool loop, params (float time, string method)[] events)
		{
			var c = new Clip { state = state, length = length, loop = loop };
			foreach (var e in events) { c.eventTimes.Add(e.time); c.eventMethods.Add(e.method); }
			clips[StringToHash(state)] = c;
		}

		public void Play(string state) { Play(state, -1, 0f); }
		public void Play(string state, int layer, float normalizedTime)
		{
			currentState = state;
			clips.TryGetValue(StringToHash(state), out Clip c);
			stateTime = normalizedTime * (c?.length ?? 1f);
			fired.Clear(); firedLoop = 0;
		}
		/// <summary>
		/// Int ids are stored under "#" plus the number, so SetBool(StringToHash("x"), v) and
		/// GetBool("x") reach different entries, unlike Unity, where both name the same parameter.
		/// </summary>
		public void SetBool(int id, bool v) { parameters["#" + id] = v; }
		public bool GetBool(int id) { return GetBool("#" + id); }
		public void SetTrigger(int id) { parameters["#" + id] = true; }
		public void SetInteger(int id, int v) { parameters["#" + id] = v; }
		public void SetBool(string n, bool v) { parameters[n] = v; }
		public bool GetBool(string n) { return parameters.TryGetValue(n, out object v) && v is bool b && b; }
		public void SetInteger(string n, int v) { parameters[n] = v; }
		public int GetInteger(string n) { return parameters.TryGetValue(n, out object v) && v is int i ? i : 0; }
		/// <summary>
		/// A trigger here stays true and starts no transition, and only Play changes the state,
		/// unlike Unity, where a transition consumes the trigger.
		/// </summary>
		public void SetTrigger(string n) { parameters[n] = true; }

		void Tick()
		{
			if (destroyed || !isActiveAndEnabled) return;
			float dt = Time.deltaTime * speed;
			if (!clips.TryGetValue(StringToHash(currentState), out Clip c)) return;
			string state = currentState;
			stateTime += dt;
			int loopNo = c.loop && c.length > 0 ? (int)(stateTime / c.length) : 0;
			if (loopNo != firedLoop) { fired.Clear(); firedLoop = loopNo; }
			float t = c.loop && c.length > 0 ? stateTime - loopNo * c.length : stateTime;
			for (int i = 0; i < c.eventTimes.Count; i++)
			{
				if (t < c.eventTimes[i] || fired.Contains(i)) continue;
				fired.Add(i);
				gameObject.SendMessage(c.eventMethods[i], null, SendMessageOptions.DontRequireReceiver);
				if (currentState != state || destroyed) return;
			}
		}

		static Animator()
		{
			Engine.AfterUpdate += dt =>
			{
				all.RemoveAll(a => a.destroyed);
				foreach (Animator a in all.ToArray()) if (a.go != null && !a.go.isAsset) a.Tick();
			};
			Engine.OnResetInternal += () => all.Clear();
		}
	}
}

namespace UnityEngine
{
	/// <summary>Stand-in for an Android Java class: static fields answer from the device's table, which the host fills.</summary>
	public class AndroidJavaClass : IDisposable
	{
		public static readonly Dictionary<string, object> DeviceStatics = new Dictionary<string, object>();
		readonly string className;
		public AndroidJavaClass(string className) { this.className = className; }
		public T GetStatic<T>(string field)
		{
			// A field that DeviceStatics lacks gives default(T) here, whereas Unity reads the real
			// static field of the Java class.
			return DeviceStatics.TryGetValue(className + "." + field, out object v) ? (T)v : default(T);
		}
		public void Dispose() { }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}
	public class MaskableGraphic : Graphic { }
	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		float fill = 1f;
		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
	}
	public class Text : MaskableGraphic
	{
		public string text = "";
		public int fontSize = 14;
	}
	public class Button : Behaviour { }
	public class Slider : Behaviour
	{
		public float minValue = 0f;
		public float maxValue = 1f;
		float v;
		public float value { get { return v; } set { v = Mathf.Clamp(value, minValue, maxValue); } }
	}
	public class ScrollRect : Behaviour { }
	public class Mask : Behaviour { }
	public class CanvasScaler : Behaviour
	{
		public float matchWidthOrHeight;
	}
	public class BaseRaycaster : Behaviour { public virtual int sortOrderPriority => int.MinValue; }
	public class GraphicRaycaster : BaseRaycaster { }
}

namespace UnityEngine.U2D
{
	/// <summary>Gives a blank sprite of the asked name.</summary>
	public class SpriteAtlas : Object
	{
		/// <summary>
		/// Any name gives a new blank sprite, unlike Unity, which returns null for a name the atlas
		/// does not hold.
		/// </summary>
		public Sprite GetSprite(string name) { return new Sprite(name); }
	}
}

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static void CustomEvent(string name, IDictionary<string, object> data)
		{
			Engine.Print("Analytics " + name + " " + string.Join(", ", System.Linq.Enumerable.Select(data, kv => kv.Key + "=" + kv.Value)));
		}
	}
}

namespace UnityEngine.Networking
{
	/// <summary>Named by the scripts' imports only; no call reaches the network.</summary>
	public class UnityWebRequest { }
}
