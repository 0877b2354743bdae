// The start: does Unity's part for this game. Registers the scenes and the services' own
// configuration, loads the first scene, runs frames and feeds input from typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class GameHost
{
	public static readonly string DefaultData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-scripts");

	/// <summary>A fresh engine with every scene registered, started at the given scene.</summary>
	public static void Boot(string scene = "TitleScene", RuntimePlatform platform = RuntimePlatform.Android, bool offline = false, string data = null)
	{
		Engine.Reset();
		Engine.Platform = platform;
		Engine.Reachability = offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
		Engine.PersistentDataPath = data ?? DefaultData;
		Directory.CreateDirectory(Engine.PersistentDataPath);
		Scenes.Register();
		// Started past the title, the game's scenes still find the persistent managers TitleScene brings.
		if (scene == "AreaSelectScene" || scene == "BattleScene" || scene == "ResultScene")
		{
			Engine.LoadScene("Boot");
			Engine.Step();
		}
		Engine.LoadScene(scene);
	}

	/// <summary>Runs one typed command; returns false on quit.</summary>
	public static bool Execute(string line)
	{
		string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return true;
		switch (words[0])
		{
			case "quit": return false;
			case "wait": Engine.Run(F(words[1])); break;
			case "click": Click(words[1], words[2], words.Length > 3 ? (int?)int.Parse(words[3]) : null); break;
			case "tap": Tap(F(words[1]), F(words[2])); break;
			case "drag": Drag(F(words[1]), F(words[2]), F(words[3]), F(words[4]), F(words[5])); break;
			case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1])); break;
			case "screen": foreach (string s in Screen()) Engine.Print(s); break;
			default: Engine.Print("unknown command: " + words[0]); break;
		}
		return true;
	}
	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>The newest active object of that name (a copy may carry "(Clone)"); NAME#K is the K-th
	/// of that name in the order the screen lists them.</summary>
	public static GameObject Find(string name)
	{
		string[] parts = name.Split('#');
		var found = UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
			.Where(g => g.name == parts[0] || g.name == parts[0] + "(Clone)");
		return parts.Length > 1 ? found.ElementAtOrDefault(int.Parse(parts[1]) - 1) : found.OrderByDescending(g => g.GetInstanceID()).FirstOrDefault();
	}

	/// <summary>What a button bound in the scene does: METHOD on the newest active object named NAME
	/// (or NAME#K), once the objects' Start has run, as Unity delivers no input before it.</summary>
	public static void Click(string name, string method, int? arg = null)
	{
		Engine.RunStarts();
		GameObject g = Find(name);
		if (g == null) { Engine.Print("no active object named " + name); return; }
		foreach (MonoBehaviour m in g.GetComponents<MonoBehaviour>())
		{
			MethodInfo mi = m.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg.HasValue ? 1 : 0));
			if (mi == null) continue;
			Engine.Call(m, method, arg.HasValue ? new object[] { arg.Value } : new object[0]);
			return;
		}
		Engine.Print("no method " + method + " on " + name);
	}

	/// <summary>A key for one frame; the back key first closes a full-screen interstitial that is up.</summary>
	public static void Key(KeyCode key)
	{
		if (key == KeyCode.Escape && InterstitialAd.CloseShown()) { Engine.Step(); return; }
		Input.FeedKey(key);
		Engine.Step();
	}

	public static void Tap(float x, float y)
	{
		Input.FeedTouch(TouchPhase.Began, new Vector2(x, y));
		Engine.Step();
		Input.FeedTouch(TouchPhase.Ended, new Vector2(x, y));
		Engine.Step();
	}

	public static void Drag(float x1, float y1, float x2, float y2, float seconds)
	{
		Input.FeedTouch(TouchPhase.Began, new Vector2(x1, y1));
		Engine.Step();
		int frames = Math.Max(1, (int)Math.Round(seconds / Engine.FrameStep));
		for (int i = 1; i <= frames; i++)
		{
			Input.FeedTouch(TouchPhase.Moved, new Vector2(x1 + (x2 - x1) * i / frames, y1 + (y2 - y1) * i / frames));
			Engine.Step();
		}
		Input.FeedTouch(TouchPhase.Ended, new Vector2(x2, y2));
		Engine.Step();
	}

	/// <summary>The scene name, every active object's visible text as "Name: text", the open dialogs,
	/// then each playing sound as "clip [loop] volume [muted]".</summary>
	public static List<string> Screen()
	{
		var lines = new List<string> { "Scene: " + Engine.SceneName };
		var dialogs = new List<string>();
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			GameObject g = t.gameObject;
			if (g.GetComponentsInParent<Canvas>().Any(c => !c.enabled)) continue;
			foreach (Graphic gr in g.GetComponents<Graphic>())
			{
				if (!gr.enabled) continue;
				string text = gr is Text tx ? tx.text : gr is TMP_Text tm ? tm.text : null;
				if (!string.IsNullOrEmpty(text)) lines.Add(g.name + ": " + text.Replace("\n", " "));
			}
			if ((g.name.Contains("Dialog") || g.name.Contains("Popup")) && g.GetComponent<Canvas>() == null) dialogs.Add(g.name);
		}
		lines.Add("Dialogs: " + string.Join(", ", dialogs));
		lines.Add("Audio: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying)
			.Select(s => s.clip.name + (s.loop ? " loop " : " ") + s.volume.ToString(CultureInfo.InvariantCulture) + (s.mute ? " muted" : ""))));
		return lines;
	}
}

/// <summary>Every scene the scripts load, by name.</summary>
public static partial class Scenes
{
	internal static void Add(string name, Action build) { Engine.RegisterScene(name, build); }

	public static void Register()
	{
		foreach (MethodInfo m in typeof(Scenes).GetMethods(BindingFlags.Static | BindingFlags.NonPublic))
			if (m.Name.StartsWith("Register") && m.GetParameters().Length == 0) m.Invoke(null, null);
	}
}
