// The prefabs that show stories and how-to pages: the stage story reader (battle and result), the
// story reread screen of the title's settings with its bars and reader, the how-to dialog and the
// tutorial image. The taps and buttons call the scripts' methods on each prefab's root
// (click StageStartStoryDialog OnTap / SkipButtonOn, click StorySelectDialog CloseButton,
// click StoryBar Button0, click AreaNaiStory ButtonOn1..4 / CloseButtonOn,
// click YomikaesiStoryDialog OnTap / SkipButtonOn / NextButtonOn / CloseButtonOn,
// click AsobikataDialog ModoruButtonOn / NextButtonOn / CloseButtonOn).
using System.Reflection;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public static class Stories
{
	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}

	/// <summary>The tutorial image (StoryTutoImageScript): picture and its text.</summary>
	public static GameObject TutoImage()
	{
		return Kit.Prefab(() =>
		{
			GameObject d = Kit.UI("StoryTutoImageDialog");
			var s = d.AddComponent<StoryTutoImageScript>();
			Set(s, "ImageView", Kit.Image("TutoImage", d.transform));
			Set(s, "SetumeiLabel", Kit.Tmp("TutoSetumeiLabel", d.transform));
			Set(s, "TutoSpAtlas", new SpriteAtlas());
			return d;
		});
	}

	/// <summary>The story reader of battle and result (StageStartStoryScript): text, tap mark, skip,
	/// the back picture, and the tutorial images shown inside it.</summary>
	public static GameObject StageStartStory()
	{
		GameObject image = TutoImage();
		return Kit.Prefab(() =>
		{
			GameObject d = Kit.UI("StageStartStoryDialog");
			var s = d.AddComponent<StageStartStoryScript>();
			Image back = Kit.Image("BackImage", d.transform);
			Set(s, "BackImage", back);
			s.BackImageObj = back.gameObject;
			s.TextMesh = Kit.Tmp("StoryText", d.transform);
			s.TouchLabelObj = Kit.Tmp("TouchLabel", d.transform, "Tap").gameObject.Hidden();
			s.SkipObj = Kit.Button("SkipButton", d.transform, "Skip").Hidden();
			Set(s, "OyaObj", d);
			Set(s, "PreStoryImageObj", image);
			return d;
		});
	}

	/// <summary>The story reread screen (StorySelectScript): area bars in a list, the area's story
	/// list (AreaNaiStoryScript) and the reader (YomikaesiStoryScript). Its close button brings the
	/// settings dialog back: the title's builder sets PreSettingDialog and PreSettingDialog2Obj on the
	/// returned prefab's StorySelectScript (the settings dialog holds this prefab in turn).</summary>
	public static GameObject StorySelect()
	{
		GameObject bar = Kit.Prefab(() =>
		{
			GameObject b = Kit.Button("StoryBar", null);
			b.AddComponent<StorySelectBarScript>().StoryText = Kit.Tmp("StoryBarText", b.transform);
			return b;
		});
		GameObject reader = Kit.Prefab(StoryReader);
		return Kit.Prefab(() =>
		{
			GameObject d = Kit.UI("StorySelectDialog");
			var s = d.AddComponent<StorySelectScript>();
			s.PreStoryBar = bar;
			s.PreStoryObj = reader;
			s.AreaTitleObj = Kit.UI("AreaTitle", d.transform);
			Kit.Tmp("AreaTitleLabel", s.AreaTitleObj.transform, "Story");
			GameObject view = Kit.UI("StoryScrollView", s.AreaTitleObj.transform);
			view.AddComponent<ScrollRect>();
			s.SViewObj = Kit.UI("Content", view.transform);
			s.NonStoryTextObj = Kit.Tmp("NonStoryText", s.AreaTitleObj.transform, "No stories yet").gameObject;
			Kit.Button("StorySelectCloseButton", d.transform, "Close");

			GameObject nai = Kit.UI("AreaNaiStory", d.transform);
			var a = nai.AddComponent<AreaNaiStoryScript>();
			a.StorySSc = s;
			a.TitleText = Kit.Tmp("AreaNaiTitle", nai.transform);
			a.ButtonObj = new GameObject[4];
			for (int i = 0; i < 4; i++) a.ButtonObj[i] = Kit.Button("StoryButton" + (i + 1), nai.transform, "Chapter " + (i + 1));
			Kit.Button("AreaNaiCloseButton", nai.transform, "Back");
			s.ANStoryScript = a;
			return d;
		});
	}

	/// <summary>The reread reader: text, tap mark, skip, and next/close shown at the story's end.</summary>
	static GameObject StoryReader()
	{
		GameObject d = Kit.UI("YomikaesiStoryDialog");
		var s = d.AddComponent<YomikaesiStoryScript>();
		Kit.Image("BackImage", d.transform);
		s.TextMesh = Kit.Tmp("StoryText", d.transform);
		s.TouchLabelObj = Kit.Tmp("TouchLabel", d.transform, "Tap").gameObject.Hidden();
		s.SkipObj = Kit.Button("SkipButton", d.transform, "Skip").Hidden();
		s.NextButtonObj = Kit.Button("NextButton", d.transform, "Next").Hidden();
		s.CloseButtonObj = Kit.Button("CloseButton", d.transform, "Close").Hidden();
		s.CloseButtonObj.transform.localPosition = new Vector3(-150f, -500f, 0f);
		s.NextButtonObj.transform.localPosition = new Vector3(150f, -500f, 0f);
		return d;
	}

	/// <summary>The how-to dialog (AsobikataScript): picture, text, back, next and close.</summary>
	public static GameObject Asobikata()
	{
		return Kit.Prefab(() =>
		{
			GameObject d = Kit.UI("AsobikataDialog");
			var s = d.AddComponent<AsobikataScript>();
			s.ImageView = Kit.Image("AsobikataImage", d.transform);
			s.SetumeiLabel = Kit.Tmp("AsobikataSetumeiLabel", d.transform);
			s.TutoSpAtlas = new SpriteAtlas();
			s.BackButtonObj = Kit.Button("BackButton", d.transform, "Back");
			s.NextButtonObj = Kit.Button("NextButton", d.transform, "Next");
			Kit.Button("AsobikataCloseButton", d.transform, "Close");
			return d;
		});
	}
}
