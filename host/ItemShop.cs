// The item screen (tabs, item rows, effects) and the shop panel, as AreaSelectScene and ResultScene
// both hold them; manager is the scene's manager object the two send DrawTicket and their back
// messages to.
using System.Reflection;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public static class ItemShop
{
	static readonly string[] TabNames = { "おすすめ", "★1", "★2", "★3", "★4", "★5" };

	/// <summary>Sets a script's private [SerializeField] field, as the scene file would.</summary>
	internal static void Set(object o, string field, object value)
	{
		for (System.Type t = o.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
			if (f != null) { f.SetValue(o, value); return; }
		}
		throw new System.MissingFieldException(o.GetType().Name, field);
	}

	/// <summary>"ItemView": six tabs "Tab0".."Tab5" (click TabN TabTouch), the scroll the rows go in,
	/// the no-recommendation text, the buy and level-up effects; back is `click ItemView BackButtonOn`.</summary>
	public static GameObject ItemView(Transform parent, GameObject manager)
	{
		GameObject v = Kit.UI("ItemView", parent);
		var view = v.AddComponent<ItemViewScript>();
		view.TabScs = new TabScript[6];
		for (int i = 0; i < 6; i++)
		{
			Image img = Kit.Image("Tab" + i, v.transform);
			Kit.Tmp("Tab" + i + "Text", img.transform, TabNames[i]);
			var tab = img.gameObject.AddComponent<TabScript>();
			tab.ItemTabKind = (EN_ITEM_TAB)i;
			tab.ItemViewSc = view;
			view.TabScs[i] = tab;
		}
		view.ScrollObj = Kit.UI("ItemScroll", v.transform);
		view.ScrollContentObj = Kit.UI("ItemScrollContent", view.ScrollObj.transform);
		view.NotOsusumeTextObj = Kit.Tmp("NotOsusumeText", v.transform, "おすすめのアイテムはありません").gameObject;
		view.PreItemObj = Kit.Prefab(ItemRow);
		Set(view, "ManagerObj", manager);
		Set(view, "BuyAnimator", Kit.UI<Animator>("BuyAnime", v.transform));
		Set(view, "LevelUpAnimator", Kit.UI<Animator>("LevelUpAnime", v.transform));
		v.transform.Find("BuyAnime").gameObject.SetActive(false);
		v.transform.Find("LevelUpAnime").gameObject.SetActive(false);
		return v;
	}

	/// <summary>One item row "ItemObj" (click ItemObj BuyButtonOn / KyoukaButtonOn reaches the newest row).</summary>
	static GameObject ItemRow()
	{
		GameObject r = Kit.UI("ItemObj");
		var s = r.AddComponent<ItemScript>();
		Set(s, "BackImage", r.AddComponent<Image>());
		s.IconImage = Kit.Image("Icon", r.transform);
		s.TitleText = Kit.Tmp("TitleText", r.transform);
		s.SetumeiText = Kit.Tmp("SetumeiText", r.transform);
		s.UseNumText = Kit.Tmp("UseNumText", r.transform);
		s.MaxLvObj = Kit.Tmp("MaxLv", r.transform, "MAX").gameObject;
		s.LvObj = Kit.UI("Lv", r.transform);
		s.NowLvText = Kit.Tmp("NowLvText", s.LvObj.transform);
		s.NextLvText = Kit.Tmp("NextLvText", s.LvObj.transform);
		s.KyoukaButtonObj = Kit.Button("KyoukaButton", r.transform, "強化");
		s.BuyButtonObj = Kit.Button("BuyButton", r.transform, "解放");
		Set(s, "LockObj", Kit.Image("Lock", r.transform).gameObject);
		Set(s, "ItemAtlas", new SpriteAtlas());
		Set(s, "ItemUIAtlas", new SpriteAtlas());
		return r;
	}

	/// <summary>"ShopDialog" (hidden until opened): seven rows "Buy" + EN_BUY_KIND name, each with its
	/// price label (click BuyTICKET_S BuyButtonOn); restore and back are FukugenButtonOn and
	/// BackButtonOn on ShopDialog.</summary>
	public static GameObject Shop(Transform parent, GameObject manager)
	{
		GameObject d = Kit.UI("ShopDialog", parent);
		var shop = d.AddComponent<ShopManagerScript>();
		Set(shop, "ManagerObj", manager);
		var rows = new BuyScript[7];
		for (int i = 0; i < 7; i++)
		{
			var kind = (EN_BUY_KIND)i;
			GameObject r = Kit.UI("Buy" + kind, d.transform);
			// The first-time pack and its replacement share the top slot.
			r.transform.localPosition = new Vector3(0f, -(i == 0 ? 0 : i - 1) * 120 + 340, 0f);
			rows[i] = r.AddComponent<BuyScript>();
			Set(rows[i], "KakinKind", kind);
			Set(rows[i], "KakakuText", Kit.Tmp("Buy" + kind + "Price", r.transform));
			Set(rows[i], "ShopMSc", shop);
		}
		Set(shop, "BuySc", rows);
		d.SetActive(false);
		return d;
	}
}
