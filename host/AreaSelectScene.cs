// AreaSelectScene: the area select manager with its fade, ticket label and area list, the item
// screen and the shop panel, and the dialog canvas the purchaser puts its popups on.
// Buttons: click AreaSelectManager ShopButtonOn / ItemButtonOn / BackButtonOn,
// click AreaScroll SelectArea N.
using UnityEngine;

public static partial class Scenes
{
	static void RegisterAreaSelect() { Add("AreaSelectScene", AreaSelectScene.Build); }
}

public static class AreaSelectScene
{
	public static void Build()
	{
		GameObject m = Kit.Obj("AreaSelectManager");
		var am = m.AddComponent<AreaSelectManagerScript>();

		GameObject canvas = Kit.Canvas("Canvas");
		am.MainUIObj = Kit.UI("MainUI", canvas.transform);
		am.TicketText = Kit.Tmp("TicketText", canvas.transform);   // stays in view over the item view and shop
		var scroll = Kit.UI<AreaScrollManager>("AreaScroll", am.MainUIObj.transform);
		scroll.Content = Kit.UI("AreaContent", scroll.transform).transform;
		scroll.ItemHeight = 120f;
		scroll.AreaSelectMSc = am;
		scroll.PreAreaItem = Kit.Prefab(() =>
		{
			GameObject b = Kit.Button("AreaItem", null);
			Kit.Tmp("AreaName", b.transform);
			return b;
		});
		am.AreaSMSc = scroll;
		am.AreaScrollMSc = scroll;
		am.ItemVSc = ItemShop.ItemView(canvas.transform, m).GetComponent<ItemViewScript>();
		am.ShopMSc = ItemShop.Shop(canvas.transform, m).GetComponent<ShopManagerScript>();

		Kit.Canvas("DialogCanvas");

		// Starts black; the manager fades it out after 0.9 s.
		GameObject fade = Kit.Canvas("FadeCanvas");
		fade.tag = Tag.FadeCanvasTag;
		fade.AddComponent<CanvasGroup>();
		am.FadeSc = fade.AddComponent<FadeCanvasScript>();
	}
}
