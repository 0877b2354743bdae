// Small helpers the scene builders use to make and wire objects, as a Unity scene file would hold them.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Kit
{
	/// <summary>A plain object with a Transform, under parent when given.</summary>
	public static GameObject Obj(string name, Transform parent = null, string tag = null)
	{
		var g = new GameObject(name);
		if (parent != null) g.transform.SetParent(parent, false);
		if (tag != null) g.tag = tag;
		return g;
	}

	/// <summary>A UI object with a RectTransform.</summary>
	public static GameObject UI(string name, Transform parent = null)
	{
		var g = new GameObject(name, typeof(RectTransform));
		if (parent != null) g.transform.SetParent(parent, false);
		return g;
	}

	/// <summary>A UI object holding a component of type T.</summary>
	public static T UI<T>(string name, Transform parent = null) where T : Component
	{
		return UI(name, parent).AddComponent<T>();
	}

	public static GameObject Hidden(this GameObject g) { g.SetActive(false); return g; }

	public static Text Label(string name, Transform parent, string text = "")
	{
		var t = UI<Text>(name, parent);
		t.text = text;
		return t;
	}

	public static TextMeshProUGUI Tmp(string name, Transform parent, string text = "")
	{
		var t = UI<TextMeshProUGUI>(name, parent);
		t.text = text;
		return t;
	}

	public static Image Image(string name, Transform parent)
	{
		return UI<Image>(name, parent);
	}

	/// <summary>A button: Image and Button, with a Text label when given.</summary>
	public static GameObject Button(string name, Transform parent, string label = null)
	{
		GameObject g = UI(name, parent);
		g.AddComponent<Image>();
		g.AddComponent<Button>();
		if (label != null) Label(name + "Text", g.transform, label);
		return g;
	}

	/// <summary>A screen canvas with scaler and raycaster, covering the screen as an overlay canvas does.</summary>
	public static GameObject Canvas(string name, Transform parent = null)
	{
		GameObject g = UI(name, parent);
		var rt = (RectTransform)g.transform;
		rt.sizeDelta = new Vector2(Screen.width, Screen.height);
		if (parent == null) rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
		g.AddComponent<Canvas>();
		g.AddComponent<CanvasScaler>();
		g.AddComponent<GraphicRaycaster>();
		return g;
	}

	/// <summary>A blank placeholder sound of the given length.</summary>
	public static AudioClip Clip(string name, float seconds = 1f)
	{
		return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
	}

	/// <summary>A prefab: built as an asset (never awoken, never found), copied by Instantiate.</summary>
	public static GameObject Prefab(Func<GameObject> build)
	{
		return Engine.MakeAsset(build);
	}

	/// <summary>A prefab the scripts load by name through Resources.Load.</summary>
	public static GameObject Prefab(string resourceName, Func<GameObject> build)
	{
		GameObject p = Engine.MakeAsset(build);
		Engine.RegisterPrefab(resourceName, p);
		return p;
	}
}
