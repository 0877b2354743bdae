// The persistent managers of TitleScene (each keeps itself with DontDestroyOnLoad), the popup
// prefab the scripts share, and the services' own configuration (store listing, mission table).
using System;
using System.Linq;
using NCMB;
using UnityEngine;
using UnityEngine.Purchasing;

public static partial class Scenes
{
	static void RegisterBoot() { Add("Boot", Managers.Build); }
}

public static class Managers
{
	/// <summary>The store's own price list: what the stand-in store lists for sale.</summary>
	static void StoreListing(Purchaser p)
	{
		StandardPurchasingModule.Listing.Clear();
		string[] ids = { p.kProductID_Ticket_ONE, p.kProductID_Ticket_S, p.kProductID_Ticket_M, p.kProductID_Ticket_L, p.kProductID_PlayerLvUp_S, p.kProductID_PlayerLvUp_L, p.kProductID_DelAds };
		string[] prices = { "¥120", "¥480", "¥960", "¥3,000", "¥120", "¥480", "¥360" };
		for (int i = 0; i < ids.Length; i++) StandardPurchasingModule.Listing[ids[i]] = prices[i];
	}

	/// <summary>The OK dialog (PopupScript with its labels and buttons).</summary>
	public static GameObject Popup(string name = "PopupDialog")
	{
		return Kit.Prefab(() =>
		{
			GameObject d = Kit.UI(name);
			var p = d.AddComponent<PopupScript>();
			p.TitleLabel = Kit.Tmp("TitleLabel", d.transform);
			p.SetumeiLabel = Kit.Tmp("SetumeiLabel", d.transform);
			p.Button1Label = Kit.Tmp("Button1Label", d.transform);
			p.Button2Label = Kit.Tmp("Button2Label", d.transform);
			p.Button3Label = Kit.Tmp("Button3Label", d.transform);
			return d;
		});
	}

	/// <summary>The persistent managers, as TitleScene holds them.</summary>
	public static void Build()
	{
		GameObject pdm = Kit.Obj("PlayerDataManager");
		pdm.AddComponent<PlayerDataManagerScript>();

		GameObject sm = Kit.Obj("SoundManager");
		var sound = sm.AddComponent<SoundManager>();
		sound.BGM = Enum.GetNames(typeof(EN_BGM_KIND)).Select(n => Kit.Clip(n, 20f)).ToArray();
		sound.SE_System = Enum.GetNames(typeof(EN_SE_SYSTEM)).Select(n => Kit.Clip(n, 0.5f)).ToArray();

		GameObject gm = Kit.Obj("GameManager");
		var game = gm.AddComponent<GameManagerScript>();
		game.NiftySettingObj = Kit.Prefab(() => { GameObject n = Kit.Obj("NiftySettingObj"); n.AddComponent<NCMBSettings>(); return n; });
		game.PreWebViewObj = Kit.Prefab(WebViewPanel);

		GameObject am = Kit.Obj("AdManager");
		var ad = am.AddComponent<AdManager>();
		ad.TestDeviceID = new string[0];
		ad.AdfurikunSc = am.AddComponent<AdfurikunUtility>();
		ad.AdfuriMovieU = am.AddComponent<AdfurikunMovieRewardUtility>();

		GameObject pu = Kit.Obj("Purchaser");
		var purchaser = pu.AddComponent<Purchaser>();
		purchaser.PreKakinOKObj = Popup("KakinOKDialog");
		purchaser.PreKakinWaitObj = Kit.Prefab(() =>
		{
			GameObject w = Kit.UI("KakinWaitDialog");
			w.AddComponent<KakinWaitScript>().WaitLabel = Kit.Tmp("WaitLabel", w.transform);
			return w;
		});
		StoreListing(purchaser);

		Kit.Obj("ShareManager").AddComponent<ShareManagerScript>();
		Kit.Obj("GTextData").AddComponent<GTextDataScript>();
	}

	/// <summary>The news web view panel: a canvas with the rect the page fills and a close button.</summary>
	static GameObject WebViewPanel()
	{
		GameObject c = Kit.Canvas("WebViewCanvas");
		var rect = Kit.UI("WebViewRect", c.transform).GetComponent<RectTransform>();
		rect.sizeDelta = new Vector2(560, 800);
		var web = c.AddComponent<WebViewScript>();
		typeof(WebViewScript).GetField("_rectTrans", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(web, rect);
		Kit.Button("WebViewCloseButton", c.transform);
		return c;
	}
}
