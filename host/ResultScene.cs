// ResultScene: "ResultManager" (ResultManagerScript) with its fade canvas, the score, high score,
// rank and ticket labels, the buttons (each bound to a ResultManagerScript method: click
// ResultManager METHOD), the item view and shop ("ItemView", "ShopDialog": host/ItemShop.cs),
// "DialogCanvas", and every dialog the result opens: drops, new area / story clear / all clear / network (one OK dialog),
// review, present (reward video, plain and special), how-to pages and the stage story
// (host/Stories.cs). A dialog's buttons: click NAME Button0..Button3 (PopupScript), click
// DropItemDialog CloseButtonOn, click AsobikataDialog NextButtonOn/ModoruButtonOn/CloseButtonOn,
// click StageStartStoryDialog OnTap/SkipButtonOn.
using System.Reflection;
using UnityEngine;
using UnityEngine.U2D;

public static partial class Scenes
{
	static void RegisterResult() { Add("ResultScene", ResultScene.Build); }
}

public static class ResultScene
{
	public static void Build()
	{
		GameObject manager = Kit.Obj("ResultManager");
		var r = manager.AddComponent<ResultManagerScript>();

		GameObject canvas = Kit.Canvas("ResultCanvas");
		GameObject main = Kit.UI("MainUI", canvas.transform);
		r.TicketText = Kit.Tmp("TicketText", canvas.transform);   // stays in view over the item view and shop
		Transform m = main.transform;
		r.NowScoreText = Kit.Tmp("NowScoreText", m);
		r.HiScoreText = Kit.Tmp("HiScoreText", m);
		r.NewHiScoreObj = Kit.Tmp("NewHiScore", m, "NEW RECORD").gameObject;
		r.RankingObj = Kit.UI("Ranking", m);
		r.RankingText = Kit.Tmp("RankingText", r.RankingObj.transform);
		Set(r, "RetryButtonObj", Kit.Button("RetryButton", m, "リトライ"));            // RetryButtonOn
		Set(r, "AreaNextButtonObj", Kit.Button("AreaNextButton", m, "次のエリアへ"));  // NewAreaButtonOn
		Kit.Button("AreaButton", m, "エリア選択");                                      // AreaButtonOn
		GameObject item = Kit.Button("ItemButton", m, "アイテム");                      // ItemButtonOn
		Set(r, "NewItemImageObj", Kit.Image("NewItemImage", item.transform).gameObject);
		Kit.Button("ShopButton", m, "ショップ");                                        // ShopButtonOn
		r.PrezentObj = Kit.Button("PresentButton", m, "プレゼント");                    // PrezentButtonOn
		r.PresentPlusObj = Kit.Tmp("PresentPlus", m, "チケット GET!").gameObject.Hidden();
		Kit.Button("HowToButton", m, "遊び方");                                         // AsobikataButtonOn
		Kit.Button("SpecialButton", m, "スペシャル");                                   // SpecialButtonOn
		Set(r, "MainUIObj", main);

		r.ItemVSc = ItemShop.ItemView(canvas.transform, manager).GetComponent<ItemViewScript>();
		r.ShopMSc = ItemShop.Shop(canvas.transform, manager).GetComponent<ShopManagerScript>();

		Set(r, "DialogCanvasObj", Kit.Canvas("DialogCanvas"));

		GameObject fade = Kit.Canvas("FadeCanvas");
		fade.tag = Tag.FadeCanvasTag;
		fade.AddComponent<CanvasGroup>();
		Kit.Image("FadeImage", fade.transform).color = Color.black;
		r.FadeSc = fade.AddComponent<FadeCanvasScript>();

		Set(r, "PreMini1ButtonDialog", Dialog("Mini1ButtonDialog", "", "", "OK"));
		Set(r, "PreReviewDialogObj", Dialog("ReviewDialog", "レビューのお願い", "いつも遊んでいただきありがとうございます。\nレビューで応援してください！", "レビューする", "しない", "あとで"));
		Set(r, "PreDougaDialogObj", Dialog("DougaDialog", "プレゼント", "", "やめる", "動画を見る"));
		Set(r, "PreSpDougaDialogObj", Dialog("SpDougaDialog", "スペシャルプレゼント", "動画を見ると、スペシャルボーナスが手に入る！\nどうする……？", "やめる", "動画を見る"));
		Set(r, "PreHowToDialog", Stories.Asobikata());
		Set(r, "PreStoryObj", Stories.StageStartStory());
		Set(r, "PrePointUpParticle", Kit.Prefab(() =>
		{
			GameObject p = Kit.UI("PointUpParticle");
			p.AddComponent<ParticleSystem>();
			p.AddComponent<destroyThisTimed>().destroyTime = 1f;
			return p;
		}));
		Set(r, "PreDropItemDialogObj", Kit.Prefab(DropItemDialog));
	}

	/// <summary>The OK popup with the fixed texts its prefab shows (button labels in order).</summary>
	static GameObject Dialog(string name, string title, string setumei, params string[] buttons)
	{
		GameObject d = Managers.Popup(name);
		var p = d.GetComponent<PopupScript>();
		p.SetDialog(title, setumei, buttons.Length > 0 ? buttons[0] : "", buttons.Length > 1 ? buttons[1] : "", buttons.Length > 2 ? buttons[2] : "");
		return d;
	}

	/// <summary>The dropped-items dialog: three slots of icon, NEW mark and text, and a close button.</summary>
	static GameObject DropItemDialog()
	{
		GameObject d = Kit.UI("DropItemDialog");
		var s = d.AddComponent<DropItemDialogScript>();
		Kit.Tmp("TitleLabel", d.transform, "アイテムドロップ");
		var slots = new GameObject[3];
		var icons = new UnityEngine.UI.Image[3];
		var news = new GameObject[3];
		var texts = new TMPro.TextMeshProUGUI[3];
		for (int i = 0; i < 3; i++)
		{
			slots[i] = Kit.UI("Item" + i, d.transform);
			icons[i] = Kit.Image("Icon", slots[i].transform);
			news[i] = Kit.Tmp("New", slots[i].transform, "NEW").gameObject;
			texts[i] = Kit.Tmp("SetumeiText", slots[i].transform);
		}
		Kit.Button("CloseButton", d.transform, "OK");   // CloseButtonOn
		Set(s, "ItemIconAtlas", new SpriteAtlas());
		Set(s, "ItemObj", slots);
		Set(s, "IconImage", icons);
		Set(s, "NewObj", news);
		Set(s, "SetumeiText", texts);
		return d;
	}

	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}
}
