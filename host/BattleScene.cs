// BattleScene as the scene file would hold it: the battle manager with its references, the hero
// (body, hurt box, attack range), floor and walls, the UI, the dialogs' and pools' prefabs, and the
// area prefabs "Area1Obj".."Area60Obj" that BattleManagerScript loads through Resources.Load.
using System;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void RegisterBattle()
	{
		Add("BattleScene", BattleScene.Build);
		BattleScene.RegisterAreas();
	}
}

public static class BattleScene
{
	/// <summary>A private [SerializeField] the scene file would fill.</summary>
	static void Set(object o, string field, object v)
	{
		o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(o, v);
	}

	static GameObject Box(string name, Transform parent, string tag, Vector2 pos, Vector2 size, bool trigger = false)
	{
		GameObject g = Kit.Obj(name, parent, tag);
		g.transform.localPosition = pos;
		var c = g.AddComponent<BoxCollider2D>();
		c.size = size;
		c.isTrigger = trigger;
		return g;
	}

	static GameObject Anim(string name, Transform parent, bool active = false)
	{
		GameObject g = Kit.UI(name, parent);
		g.AddComponent<Animator>();
		g.SetActive(active);
		return g;
	}

	static Image Img(string name, Transform parent, bool active = true)
	{
		Image i = Kit.Image(name, parent);
		i.gameObject.SetActive(active);
		return i;
	}

	static ParticleSystem Particle(string name, Transform parent)
	{
		return Kit.Obj(name, parent).AddComponent<ParticleSystem>();
	}

	public static void Build()
	{
		Camera cam = Kit.Obj("Main Camera", null, "MainCamera").AddComponent<Camera>();
		Kit.Obj("ObjectPool", null, Tag.ObjectPoolTag);
		GameObject autoScale = Kit.Obj("AutoScaleObj");
		autoScale.AddComponent<AnimeViewAutoScale>();

		// Floor and walls (the screen is 6.4 x 11.36). The hero starts a little above the floor and
		// lands on it: its jumps are only filled on landing.
		GameObject yuka = Box("Yuka", null, "YukaTag", new Vector2(0, -6.3f), new Vector2(12, 2));
		Box("KabeLeft", null, "KabeTag", new Vector2(-3.7f, 0), new Vector2(1, 20));
		Box("KabeRight", null, "KabeTag", new Vector2(3.7f, 0), new Vector2(1, 20));
		Box("KabeTop", null, "KabeTag", new Vector2(0, 6.2f), new Vector2(12, 1));

		GameObject ui = Kit.Canvas("UICanvas");
		ui.AddComponent<CanvasScreenAutoFix>();
		GameObject dialog = Kit.Canvas("DialogCanvas");
		GameObject fade = Kit.Canvas("FadeCanvas");
		fade.tag = Tag.FadeCanvasTag;
		fade.AddComponent<CanvasGroup>().alpha = 1;
		var fadeSc = fade.AddComponent<FadeCanvasScript>();
		Img("FadeImage", fade.transform).color = Color.black;

		PlayerScript ps = Hero(ui.transform, yuka.GetComponent<Collider2D>());

		GameObject bm = Kit.Obj("BattleManagerObj", null, "BattleManagerTag");
		var b = bm.AddComponent<BattleManagerScript>();
		b.PlayerSc = ps;
		b.AutoScaleObj = autoScale;
		Set(b, "MainCamera", cam);
		Set(b, "FadeSc", fadeSc);
		Set(b, "DialogCanvasObj", dialog);
		Set(b, "UICanvasObj", ui);
		Set(b, "ScoreText", Kit.Tmp("ScoreText", ui.transform, "0"));
		GameObject lv = Kit.UI("PlayerLv", ui.transform);
		Set(b, "PlayerLvObj", lv);
		Set(b, "PlayerLvLabel", Kit.Tmp("PlayerLvLabel", lv.transform, "1"));
		Set(b, "PlayerLvMaxObj", Kit.Label("PlayerLvMax", ui.transform, "MAX").gameObject.Hidden());
		Set(b, "ExpBarImage", Img("ExpBar", ui.transform));
		Set(b, "JumpTextLightImage", Img("JumpTextLight", ui.transform, false));
		Set(b, "JumpBarLightImage", Img("JumpBarLight", ui.transform, false));
		Set(b, "ExpBarLightImage", Img("ExpBarLight", ui.transform, false));
		Set(b, "ExpHpPowerUpTextObj", Kit.Label("ExpHpPowerUpText", ui.transform, "EXP x2  HP UP").gameObject);
		GameObject banner = Anim("WaveBanner", ui.transform);
		Kit.Label("WaveText", banner.transform, "STAGE START");
		Set(b, "WaveAnimator", banner.GetComponent<Animator>());
		Set(b, "LevelUpAnimator", Anim("LevelUp", ui.transform).GetComponent<Animator>());
		Set(b, "DamageImageObj", Img("DamageImage", ui.transform, false).gameObject);
		b.GameOverObj = Kit.Label("GameOver", ui.transform, "GAME OVER").gameObject.Hidden();
		b.ClearAnimeObj = Kit.Label("ClearAnime", ui.transform, "AREA CLEAR").gameObject.Hidden();
		GameObject warn = Kit.UI("Warrning", ui.transform);
		var ws = warn.AddComponent<WarrningScript>();
		ws.BottomAnimator = Anim("WarrningBottom", warn.transform).GetComponent<Animator>();
		ws.TopAnimator = Anim("WarrningTop", warn.transform).GetComponent<Animator>();
		Set(b, "WarrningSc", ws);
		Kit.Button("StopButton", ui.transform);   // click BattleManagerObj StopButtonOn

		b.TakaraSc = new TakaraScript[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject t = Kit.UI("Takara" + i, ui.transform);
			var tk = t.AddComponent<TakaraScript>();
			tk.TakaraNo = i;
			tk.TakaraParticle = Particle("TakaraParticle", t.transform);
			Set(tk, "ImageObj", Img("TakaraImage", t.transform).gameObject);
			b.TakaraSc[i] = tk;
		}

		b.PrePoolObj = new GameObject[(int)EN_POOL_OBJ.TAMASII_S];
		for (int i = 0; i < b.PrePoolObj.Length; i++)
		{
			var kind = (EN_POOL_OBJ)i;
			b.PrePoolObj[i] = kind == EN_POOL_OBJ.ATK_ALARM ? Alarm() : Effect(kind.ToString(), kind == EN_POOL_OBJ.WEAK, 1f);
		}
		b.PreTamasiiBase = new GameObject[5];
		for (int i = 0; i < 5; i++) b.PreTamasiiBase[i] = Effect(((EN_TAMASII_PREFAB)i).ToString(), false, 2f);

		Set(b, "PreStoryObj", Stories.StageStartStory());   // click StageStartStoryDialog OnTap / SkipButtonOn
		Set(b, "PrePauseObj", PausePrefab());
		b.PreTutorial = TutorialPrefab();
	}

	/// <summary>The hero: body on the floor, hurt box (tagged for the enemies' shots and ranges), attack range, looks and gauges.</summary>
	static PlayerScript Hero(Transform ui, Collider2D yuka)
	{
		GameObject h = Kit.Obj("Player");
		h.transform.position = new Vector3(0, -4.125f, 0);
		h.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
		// The body is a square around the origin; the mass sets the jump speed (180 / 12 = 15).
		// The hurt box and the attack range are offset to lie inside the body while airborne: the
		// body's IsTouching(floor) counts them too, and they must not reach the floor first.
		var rb = h.AddComponent<Rigidbody2D>();
		rb.mass = 12;
		rb.freezeRotation = true;
		h.AddComponent<BoxCollider2D>().size = new Vector2(3f, 3f);
		var ps = h.AddComponent<PlayerScript>();

		GameObject anime = Kit.Obj("PlayerAnime", h.transform);
		GameObject animator = Kit.Obj("PlayerAnimator", anime.transform);
		var an = animator.AddComponent<Animator>();
		Kit.Obj("mesh", animator.transform).AddComponent<SpriteRenderer>();
		Kit.Obj("bone", animator.transform);
		Set(ps, "PlayerAnimeObj", anime);
		Set(ps, "PlayerAnimator", an);
		Set(ps, "PlayerDieObj", Kit.Obj("PlayerDie", h.transform).Hidden());
		Set(ps, "InitMaxJumpCount", 3);

		GameObject atari = Box("Atari", h.transform, Tag.PlayerAtariTag, new Vector2(0, 2.8f), new Vector2(3f, 2.4f), true);
		atari.GetComponent<BoxCollider2D>().offset = new Vector2(1.2f, -1.7f);
		Set(ps, "AtariObj", atari);
		GameObject atk = Box("AtkHani", h.transform, null, new Vector2(-1.17f, 4.26f), new Vector2(2f, 2f), true);
		atk.GetComponent<BoxCollider2D>().offset = new Vector2(1.17f, -4.26f);
		atk.AddComponent<PlayerAtkHaniScript>();
		Set(ps, "AtkHaniObj", atk.Hidden());
		Set(ps, "AtkEnshutuObj", Kit.Obj("AtkEnshutu", h.transform));
		Set(ps, "YajirusiObj", Kit.Obj("Yajirusi", h.transform).Hidden());
		Set(ps, "YukaCol", yuka);
		Set(ps, "DamageEffectPSys", Particle("DamageEffect", h.transform));
		Set(ps, "LevelUpParticle", Particle("LevelUpParticle", h.transform));
		Set(ps, "ComboMutekiParticle", Particle("ComboMutekiParticle", h.transform));
		Set(ps, "BooIconObj", Kit.Obj("BooIcon").Hidden());

		GameObject slow = Kit.UI("SlowGage");
		var fill = slow.AddComponent<MyImageFillScript>();
		fill.MyImage = slow.AddComponent<Image>();
		Set(ps, "SlowGageSc", fill);

		Set(ps, "JumpBarImage", Img("JumpBar", ui));
		var hp = new Image[5];
		for (int i = 0; i < hp.Length; i++) hp[i] = Img("Hp" + i, ui);
		Set(ps, "HpImage", hp);

		GameObject combo = Kit.UI("ComboView", ui);
		combo.AddComponent<CanvasGroup>();
		var cv = combo.AddComponent<ComboViewScript>();
		cv.HitNumText = Kit.Tmp("HitNumText", combo.transform);
		cv.BaiNumText = Kit.Tmp("BaiNumText", combo.transform);
		cv.PlayerSc = ps;
		ps.ComboSc = cv;
		ps.CutInAnimator = Anim("CutIn", ui).GetComponent<Animator>();
		ps.MutekiBarImage = Img("MutekiBar", ui, false);
		ps.MutekiBarObj = ps.MutekiBarImage.gameObject;
		return ps;
	}

	/// <summary>A pooled effect that hides itself (UnEnableTimeScript); the weak mark also pops (WeakScript).</summary>
	static GameObject Effect(string name, bool weak, float time)
	{
		return Kit.Prefab(() =>
		{
			GameObject g = Kit.Obj(name);
			g.AddComponent<SpriteRenderer>();
			g.AddComponent<UnEnableTimeScript>().UnEnableTime = time;
			if (weak) g.AddComponent<WeakScript>();
			return g;
		});
	}

	/// <summary>The attack alarm: a shrinking circle, and the range shown for range attacks.</summary>
	static GameObject Alarm()
	{
		return Kit.Prefab(() =>
		{
			GameObject g = Kit.Obj("AtkAlarm");
			var a = g.AddComponent<AlarmScript>();
			a.CircleSpRenderer = Kit.Obj("Circle", g.transform).AddComponent<SpriteRenderer>();
			a.AtkHaniObj = Kit.Obj("AtkHani", g.transform).Hidden();
			return g;
		});
	}

	static GameObject PausePrefab()
	{
		return Kit.Prefab(() =>
		{
			GameObject d = Kit.UI("PauseDialog");   // click PauseDialog TapEvent
			d.AddComponent<PauseDialogScript>();
			Kit.Label("PauseTitle", d.transform, "PAUSE");
			Kit.Button("PauseCloseButton", d.transform, "Resume");
			return d;
		});
	}

	/// <summary>The tutorial's captions, tap hand, gauge mask and image dialog (click Tutorial GamenTapOn).</summary>
	static GameObject TutorialPrefab()
	{
		GameObject image = Stories.TutoImage();
		return Kit.Prefab(() =>
		{
			GameObject t = Kit.UI("Tutorial");
			var ts = t.AddComponent<TutorialScript>();
			Set(ts, "JumpGageMaskObj", Img("JumpGageMask", t.transform, false).gameObject);
			GameObject tap = Kit.UI("TapJump", t.transform).Hidden();
			Set(ts, "TapJumpObj", tap);
			ts.TapJumpText = Kit.Tmp("TapJumpText", tap.transform);
			Set(ts, "BackImageObj", Img("TutoBackImage", t.transform, false).gameObject);
			Set(ts, "TapAnimator", Anim("TapHand", t.transform).GetComponent<Animator>());
			ts.PreStoryTutoImageObj = image;
			return t;
		});
	}

	// ---- areas ----

	/// <summary>Every area has the same plain layout: three stages of three waves, four on the last.</summary>
	public static void RegisterAreas()
	{
		GameObject shot = Kit.Prefab(() =>
		{
			GameObject g = Kit.Obj("TekiTama");
			g.AddComponent<TekiTamaScript>();
			g.AddComponent<SpriteRenderer>();
			g.AddComponent<CircleCollider2D>().isTrigger = true;
			g.GetComponent<CircleCollider2D>().radius = 0.25f;
			g.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
			return g;
		});
		GameObject calm = BaseTeki("BaseTeki1", false, shot);
		GameObject shooter = BaseTeki("BaseTeki2", true, shot);
		for (int i = 1; i <= 60; i++) Kit.Prefab("Area" + i + "Obj", () => Area(calm, shooter, i == 1));
	}

	/// <summary>An enemy's look: hit zones (normal and weak), target marker, attack point, attack
	/// data; a shooter's idle clip calls AtkAnimeStart every 5 seconds.</summary>
	static GameObject BaseTeki(string name, bool shooter, GameObject shot)
	{
		return Kit.Prefab(() =>
		{
			GameObject g = Kit.Obj(name);
			var bt = g.AddComponent<BaseTekiScript>();
			var an = g.AddComponent<Animator>();
			if (shooter)
			{
				an.AddClip("Idle", 5f, true, (4f, "AtkAnimeStart"));
				an.Play("Idle");
			}
			Set(bt, "MyAnimator", an);
			Set(bt, "SpMeshArray", new[] { Kit.Obj("Mesh", g.transform).AddComponent<Anima2D.SpriteMeshInstance>() });
			bt.TekiMovePatarn = shooter ? EN_TEKI_MOVE.MOVE_X_Yoyo_S : EN_TEKI_MOVE.NOT_MOVE;
			bt.AlarmTime = 1f;
			bt.AtkPointTransform = Kit.Obj("AtkPoint", g.transform).transform;
			bt.AtkPointTransform.localPosition = new Vector3(0, -0.6f, 0);
			bt.AtkData = new[] { new ST_ATK_DATA { AtkKind = shooter ? EN_TEKI_ATK_KIND.BALL_PLAYER : EN_TEKI_ATK_KIND.NON, AtkObj = shot, Speed = 4f, RenzokuAtkCt = 1, RenshaCt = 1, HaniRange = 0.5f } };
			Zone(g, bt, "HitNormal", EN_HIT_TYPE.NORMAL, new Vector2(0, 0.2f), new Vector2(1.2f, 1f));
			Zone(g, bt, "HitWeak", EN_HIT_TYPE.WEAK, new Vector2(0, -0.5f), new Vector2(0.6f, 0.4f));
			bt.TargetMarker = Kit.Obj("TargetMarker", g.transform);
			bt.TargetSpriteBlue = Kit.Obj("TargetBlue", bt.TargetMarker.transform);
			bt.TargetSpriteRed = Kit.Obj("TargetRed", bt.TargetMarker.transform);
			return g;
		});
	}

	static void Zone(GameObject g, BaseTekiScript bt, string name, EN_HIT_TYPE type, Vector2 pos, Vector2 size)
	{
		GameObject z = Box(name, g.transform, "TekiTag", pos, size, true);
		z.layer = LayerMask.NameToLayer("TekiLayer");
		var h = z.AddComponent<TekiHitBaiScript>();
		h.MyBaseTekiScript = bt;
		h.HitType = type;
		h.HitBai = 1f;
	}

	/// <summary>Per stage: a calm enemy in the middle (it outlasts the tutorial's two demo jumps), a
	/// calm one on the left (away from the demo swipes), on the last stage a calm one on the right,
	/// then the boss wave (a shooter). Waves before the last end on their timer after 30 seconds, but
	/// for the tutorial stage (area 1's first), whose waves end only by being wiped out.</summary>
	static GameObject Area(GameObject calm, GameObject shooter, bool tutorial)
	{
		GameObject a = Kit.Obj("AreaObj");
		var am = a.AddComponent<AreaManagerScript>();
		am.BackSprite = Kit.Obj("BackSprite", a.transform).AddComponent<SpriteRenderer>();
		am.TekiBaseObj = new GameObject[20];
		am.TekiBaseObj[(int)EN_BASETEKI_KIND.BASE1] = calm;
		am.TekiBaseObj[(int)EN_BASETEKI_KIND.BASE2] = shooter;
		am.StageDatas = new StageDataSt[3];
		for (int s = 0; s < 3; s++)
		{
			var waves = new System.Collections.Generic.List<GameObject>
			{
				Wave(a, s, 0, EN_BASETEKI_KIND.BASE1, EN_TEKI_INIT_POS.POS_TOP_CC, EN_TEKI_BASE_POS.POS_MHI_CC, 20 + s, EN_TEKI_TYPE.S),
				Wave(a, s, 1, EN_BASETEKI_KIND.BASE1, EN_TEKI_INIT_POS.POS_LEFT_C, EN_TEKI_BASE_POS.POS_MHI_LL, 10 + s, EN_TEKI_TYPE.S),
			};
			if (s == 2) waves.Add(Wave(a, s, 2, EN_BASETEKI_KIND.BASE1, EN_TEKI_INIT_POS.POS_RIGHT_C, EN_TEKI_BASE_POS.POS_MHI_RR, 10 + s, EN_TEKI_TYPE.S));
			waves.Add(Wave(a, s, waves.Count, EN_BASETEKI_KIND.BASE2, EN_TEKI_INIT_POS.POS_TOP_CC, EN_TEKI_BASE_POS.POS_HI_CC, 5 + s, EN_TEKI_TYPE.L));
			am.StageDatas[s].WaveObj = waves.ToArray();
		}
		if (tutorial) foreach (GameObject w in am.StageDatas[0].WaveObj) w.GetComponent<WaveScript>().NextWaveTime = 3600f;
		return a;
	}

	/// <summary>A wave (inactive until AreaManagerScript starts it) holding one enemy of hp x 10 life.</summary>
	static GameObject Wave(GameObject area, int stage, int no, EN_BASETEKI_KIND kind, EN_TEKI_INIT_POS ip, EN_TEKI_BASE_POS bp, double hp, EN_TEKI_TYPE type)
	{
		GameObject w = Kit.Obj("Stage" + stage + "Wave" + no, area.transform);
		var ws = w.AddComponent<WaveScript>();
		ws.NextWaveTime = 30f;
		GameObject t = Kit.Obj("Teki" + no, w.transform);
		var ts = t.AddComponent<TekiScript>();
		ts.BaseKind = kind;
		ts.InitPos = ip;
		ts.BasePos = bp;
		ts.TekiType = type;
		ts.TamasiiKind = (EN_TAMASII_KIND)Math.Min(no, 2);
		ts.Hp = hp;
		ts.HpKeisuu = 1;
		ts.Exp = 4 + 2 * no;
		ts.Point = 10;
		Slider sl = Kit.UI<Slider>("HpSlider", t.transform);
		sl.value = 1;
		t.AddComponent<TekiHpSliderScript>().HpSlider = sl;
		ws.TekiObj = new System.Collections.Generic.List<GameObject> { t };
		w.SetActive(false);
		return w;
	}
}
