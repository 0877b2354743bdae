// TitleScene, the first scene: the persistent managers (a reloaded title brings copies that destroy
// themselves), "TitleManager" with its fade canvas, "DialogCanvas", the OK dialog, the two settings
// dialogs, and the title's buttons (each bound to a TitleManagerScript method: click TitleManager METHOD).
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	static void RegisterTitle() { Add("TitleScene", TitleScene.Build); }
}

public static class TitleScene
{
	public static void Build()
	{
		Managers.Build();

		GameObject canvas = Kit.Canvas("TitleCanvas");
		Kit.Label("TitleLogo", canvas.transform, "Title");
		Kit.Button("StartButton", canvas.transform, "TAP TO START");           // TouchGamen
		GameObject ranking = Kit.Button("RankingButton", canvas.transform, "ランキング"); // ViewLeaderButton
		Kit.Button("ShareButton", canvas.transform, "シェア");                   // SharButtonOn
		Kit.Button("SpecialButton", canvas.transform, "スペシャル");             // SpecialButtonOn
		GameObject menu = Kit.Button("MenuButton", canvas.transform, "設定");    // MenuView

		GameObject dialogs = Kit.Canvas("DialogCanvas");

		GameObject fade = Kit.Canvas("FadeCanvas");
		fade.AddComponent<CanvasGroup>();
		Kit.Image("FadeImage", fade.transform).color = Color.black;
		var fadeSc = fade.AddComponent<FadeCanvasScript>();

		GameObject kaisou = Stories.StorySelect();
		var title = Kit.Obj("TitleManager").AddComponent<TitleManagerScript>();
		title.FadeSc = fadeSc;
		title.DialogCanvasObj = dialogs;
		title.PreOKDialog = Managers.Popup();
		title.PreSettingDialog = Kit.Prefab(() => SettingDialog(kaisou));
		title.PreSettingDialog2Obj = Kit.Prefab(() => SettingDialog2(kaisou));
		// The story reread screen's close brings back the settings dialog it came from.
		var storySelect = kaisou.GetComponent<StorySelectScript>();
		storySelect.PreSettingDialog = title.PreSettingDialog;
		storySelect.PreSettingDialog2Obj = title.PreSettingDialog2Obj;
		Set(title, "RankingObj", ranking);
		Set(title, "MenuObj", menu);
	}

	/// <summary>Settings dialog 1: sound, Twitter, privacy, the reward portal, story reread, close, and the news badge.</summary>
	static GameObject SettingDialog(GameObject kaisou)
	{
		GameObject d = Kit.UI("SettingDialog");
		var s = d.AddComponent<SettingDialogScript>();
		s.SoundLabel = Kit.Tmp("SoundLabel", Kit.Button("SoundButton", d.transform).transform);   // SoundButtonOn
		Kit.Button("TwitterButton", d.transform, "Twitter");                                       // TwitterButtonOn
		Kit.Button("PrivacyButton", d.transform, "プライバシーポリシー");                           // HttpJumpButtonOn
		Kit.Button("RakutenButton", d.transform, "楽天リワード");                                   // RakutenButtonOn
		Kit.Button("KaisouButton", d.transform, "ストーリー");                                      // KaisouButtonOn
		Kit.Button("CloseButton", d.transform, "閉じる");                                           // CloseButton
		s.BadeObj = Kit.Image("Badge", d.transform).gameObject;
		s.BadgeLabel = Kit.Tmp("BadgeLabel", s.BadeObj.transform);
		s.PreKaisouDialogObj = kaisou;
		return d;
	}

	/// <summary>Settings dialog 2 (Android, or when the reward service is offline): no reward portal.</summary>
	static GameObject SettingDialog2(GameObject kaisou)
	{
		GameObject d = Kit.UI("SettingDialog2");
		var s = d.AddComponent<SettingDialogScript2>();
		s.SoundLabel = Kit.Tmp("SoundLabel", Kit.Button("SoundButton", d.transform).transform);   // SoundButtonOn
		Kit.Button("TwitterButton", d.transform, "Twitter");                                       // TwitterButtonOn
		Kit.Button("PrivacyButton", d.transform, "プライバシーポリシー");                           // HttpJumpButtonOn
		Kit.Button("KaisouButton", d.transform, "ストーリー");                                      // KaisouButtonOn
		Kit.Button("CloseButton", d.transform, "閉じる");                                           // CloseDialog
		s.PreKaisouDialogObj = kaisou;
		return d;
	}

	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}
}
