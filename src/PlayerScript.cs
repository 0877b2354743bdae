/*
 * Controls the player character in a 2D battle scene: a touch drag shows an aim arrow and slows
 * Time.timeScale, and releasing the touch launches the Rigidbody2D with an impulse opposite the
 * drag. Each frame Update tests contact with YukaCol, lets ActionJump switch between ground and
 * airborne poses, counts down several timers and sends GodTouch phases to TouchStartFunc,
 * TouchMoveFunc and TouchEndFunc; the tutorial can call these directly with fixed positions. Enemy
 * hits come from OnTriggerEnter2D or from the overlap sweep in AtkStart, and both route through
 * PlayerAtkFunc, which computes damage and advances the combo that can start a timed combo state.
 * HpChange handles damage, knockback and game over, and GetExp handles level-ups. JumpCt,
 * ComboCount, the slow and combo timers and the global Time.timeScale are shared by these paths,
 * and Start must run first because it caches BattleMSc and PDataMSc for everything else.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//プレイヤーのステータス
public enum EN_PLAYER_STATUS
{
    /// <summary>
    /// Member order matters: HpChange, ActionAtk and GetExpCoroutine compare statuses with &lt; or
    /// &gt;= HIJYOU_END_WAIT, so every member before it counts as still playing and every member
    /// from it onward does not.
    /// </summary>
    JIMEN,
    JUMP,           //ジャンプ中
    DAMAGE,                     //ダメージを受けた飛ばされてる状態
    HIJYOU_WAIT,                //非常にコンテニューの待ち状態
    HIJYOU_RECOVER,             //非常にコンテニュー回復の間
    HIJYOU_END_WAIT,            //非常にコンテニュー後のボス前ゲージ回復待ち状態
    HIJYOU_END_RECOVER,         //非常にコンテニュー回復の間
    DIE,
    GAMEOVER,
    MAX
};
public class PlayerScript : MonoBehaviour {
    //プレイヤーの移動
    Vector3 TouchPos;
    /// <summary>
    /// Latest touch position during a drag; TouchEndFunc uses MovePos minus TouchPos as the drag
    /// vector, so it must be refreshed by TouchMoveFunc before release.
    /// </summary>
    Vector3 MovePos;
    //攻撃力の計算式の係数。
    [HideInInspector]
    public int AtkKeisuu;
    //プレイヤーのステータス(ダメージ、死んでるとか、ジャンプ中とか確認用)
    [HideInInspector]
    public EN_PLAYER_STATUS PlayerStatus;
    //ジャンプの力
    float JumpAddForce;
    //Hp
    int MaxHp;
    /// <summary>
    /// Kept between 0 and MaxHp by HpChange; DrawHp shows one HpImage per point.
    /// </summary>
    int NowHp;
    //ジャンプ回数
    [SerializeField]
    int InitMaxJumpCount;
    /// <summary>
    /// Recomputed from InitMaxJumpCount plus a passive bonus in ReqJumpCt.
    /// </summary>
    int MaxJumpCt;
    /// <summary>
    /// Remaining launches; refilled to MaxJumpCt on landing, on level-up and at the start and end
    /// of the combo state, and not decremented while ComboMutekiFlg is set.
    /// </summary>
    int JumpCt;
    //DataManagerへの参照
    [HideInInspector]
    public PlayerDataManagerScript PDataMSc;
    /// <summary>
    /// Found by tag in Start; nearly every method reads it, so none of them may run before Start.
    /// </summary>
    BattleManagerScript BattleMSc;
    //プレイヤー情報のステータスリストの参照
    List<Entity_PlayerStatusData.Param> ExPlayerData;
    //ダメージを受けた時の無敵。
    [HideInInspector]
    public bool MutekiFlg;
    /// <summary>
    /// Counted down by MutekiFunc each frame; MutekiCorotine ends when MutekiFlg drops after this
    /// reaches zero.
    /// </summary>
    float MutekiCt;
    /// <summary>
    /// Blink interval timer; MutekiCorotine toggles the mesh whenever MutekiFunc has run it down to
    /// zero.
    /// </summary>
    float MutekiDrawOnOffCt;
    //無敵時間のもとの大きさ
    float BaseMutekiTime;
    //引っ張った矢印
    [SerializeField]
    GameObject YajirusiObj;
    //リジットボディ
    Rigidbody2D MyRigidbody;
    //アニメーター参照用
    [SerializeField]
    Animator PlayerAnimator;
    //死んだ時の子供の画像のオブジェクト
    [SerializeField]
    GameObject PlayerDieObj;
    //アニメで動かしてるオブジェクト
    GameObject PlayerAniBaseObj;
    //アニメで大きさを変えるオブジェクト
    GameObject BaseMeshObj;
    /// <summary>
    /// Toggled together with BaseMeshObj by PlayerAnimeOnOff to hide or show the character while
    /// blinking.
    /// </summary>
    GameObject BaseBoneObj;
    //ジャンプ回数を見せるゲージ
    [SerializeField]
    UnityEngine.UI.Image JumpBarImage;
    //大きいクリスを切り替える
    [SerializeField]
    Anima2D.SpriteMeshInstance[] SpMeshArray;
    //HPを残り回数を見せるゲージ
    [SerializeField]
    UnityEngine.UI.Image[] HpImage;
    /// <summary>
    /// Assigned to the extra HpImage slots that PlayerDataChange adds for the KoukokuKouka bonus.
    /// </summary>
    [SerializeField]
    Sprite HpBlueSprite;
    //当たるオブジェクト
    [SerializeField]
    GameObject AtariObj;
    //攻撃するオブジェクト
    [SerializeField]
    GameObject AtkHaniObj;
    /// <summary>
    /// Collider of AtkHaniObj, used by AtkStart for OverlapCollider.
    /// </summary>
    Collider2D AtkCol;
    /// <summary>
    /// True while an attack chain is running: OnTriggerEnter2D then hits new enemies directly, and
    /// Update re-sweeps with AtkStart when AtkTrigCt runs out.
    /// </summary>
    bool AtkStartFlg;
    /// <summary>
    /// Seconds left in the current attack window; set to 0.1 after each successful sweep and
    /// cleared on landing or damage.
    /// </summary>
    float AtkTrigCt;
    //ぶつかった敵チェック
    ContactFilter2D ContactFilter;
    /// <summary>
    /// Shared 20-slot buffer for OverlapCollider; AtkTekiSc and AtkTekiHitSc are filled at the same
    /// indices, so all three must stay the same size.
    /// </summary>
    Collider2D[] Colliders;
    /// <summary>
    /// Candidate hits from one sweep, sorted so each enemy is hit once and its weak zone first.
    /// </summary>
    List<ST_ATK_ID> WeakTekiObjIDList;
    /// <summary>
    /// Instance IDs of enemies already hit in the current chain; OnTriggerEnter2D skips these and
    /// clears the list when a new chain starts.
    /// </summary>
    List<int> AtkTekiIDList;
    TekiScript[] AtkTekiSc;
    TekiHitBaiScript[] AtkTekiHitSc;
    /// <summary>
    /// Holds the flag ActionJump received last frame, so it is true when the player was off
    /// YukaCol; ActionJump and DamageFunc use it to detect the first airborne frame, landing and
    /// whether damage happened in the air.
    /// </summary>
    bool YukaOnFlg;
    [SerializeField]
    Collider2D YukaCol;
    //敵との接触エフェクト
    [SerializeField]
    ParticleSystem DamageEffectPSys;
    //スローゲージ
    [SerializeField]
    MyImageFillScript SlowGageSc;
    /// <summary>
    /// Full slow duration in real seconds: 2 plus the EN_SLOWTIME passive, set in PlayerDataChange.
    /// </summary>
    float BaseSlowCt;
    /// <summary>
    /// Remaining slow time, counted down with unscaledDeltaTime so slow motion does not stretch it.
    /// </summary>
    float SlowCt;
    [SerializeField]
    GameObject PlayerAnimeObj;
    [SerializeField]
    GameObject AtkEnshutuObj;
    /// <summary>
    /// Local offsets and rotations for the attack area, effect object and animation root, chosen in
    /// ActionJump by horizontal flight direction.
    /// </summary>
    Vector3 JumpLeftAtkHaniPos;
    Quaternion JumpLeftRotation;
    Vector3 JumpRightAtkHaniPos;
    Quaternion JumpRightRotation;
    /// <summary>
    /// Local positions of AtariObj in the air and on the ground.
    /// </summary>
    Vector3 JumpAtariPos;
    Vector3 JimenAtariPos;
    //予測線
    [HideInInspector]
    public Vector3 MarkerPos;
    //予測線が赤
    [HideInInspector]
    public bool MarkerRedFlg;
    /// <summary>
    /// Keeps the slow gauge from reopening during one drag; TouchStartFunc clears it for the next
    /// drag.
    /// </summary>
    bool JumpSlowOnFlg;
    //ジャンプ不可の時のアイコン表示
    [SerializeField]
    GameObject BooIconObj;
    /// <summary>
    /// Seconds the BooIconObj stays visible; counted down in Update.
    /// </summary>
    float BooIconCt;
    //コンボの加算の割合
    [HideInInspector]
    public float[] ComboBai;

    //コンボの数
    int ComboCount;
    //コンボ表示
    public ComboViewScript ComboSc;
    //レベルアップ時のパーティクル
    [SerializeField]
    ParticleSystem LevelUpParticle;
    //コンボの無敵演出パーティクル。
    [SerializeField]
    ParticleSystem ComboMutekiParticle;
    /// <summary>
    /// Set while MutekiOnlyCorotine runs.
    /// </summary>
    bool LvupMutekiFlg;
    /// <summary>
    /// Set for the whole combo state: jumps are not consumed and damage dealt is halved.
    /// </summary>
    bool ComboMutekiFlg;
    /// <summary>
    /// The gray background stays on while either of these two flags is set; each path turns it off
    /// only when the other flag is clear.
    /// </summary>
    bool SlowHaikeiGrayFlg;
    bool ComboHaikeiGrayFlg;
    //コンボ開始演出
    public Animator CutInAnimator;
    /// <summary>
    /// Remaining combo-state time, counted down in Update and shown by MutekiBarImage as a fraction
    /// of ComboMutekiBase.
    /// </summary>
    float ComboMutekiCt;
    float ComboMutekiBase;
    //一定コンボをためて出た時のバー
    public GameObject MutekiBarObj;
    public UnityEngine.UI.Image MutekiBarImage;
    //コンボの無敵時間
    float[] ComboMutekiTime;
    [HideInInspector]
    public bool isJimen;
    //攻撃力
    [HideInInspector]
    public double Atk = 1d;

    /// <summary>
    /// Fills both tables in Awake so they exist before any Start or hit can read them.
    /// </summary>
    private void Awake()
    {
        //コンボ無敵の時間。
        ComboMutekiTime = new float[] {
            3.0f,3.5f,4.0f,4.0f,5.0f
        };
        // Combo damage multipliers indexed by combo count: 1.0 for counts 0 to 8, then 0.05 higher
        // every ten entries, with 1.05 at index 9, 1.10 at index 19, and 3.50 at index 499, the
        // highest index PlayerAtkFunc and GetComboBai use after clamping.
        ComboBai = new float[] {
        1.0f,1.0f,1.0f,1.0f,1.0f,
        1.0f,1.0f,1.0f,1.0f,1.05f,
        1.05f,1.05f,1.05f,1.05f,1.05f,
        1.05f,1.05f,1.05f,1.05f,1.10f,
        1.10f,1.10f,1.10f,1.10f,1.10f,
        1.10f,1.10f,1.10f,1.10f,1.15f,
        1.15f,1.15f,1.15f,1.15f,1.15f,
        1.15f,1.15f,1.15f,1.15f,1.20f,
        1.20f,1.20f,1.20f,1.20f,1.20f,
        1.20f,1.20f,1.20f,1.20f,1.25f,
        1.25f,1.25f,1.25f,1.25f,1.25f,
        1.25f,1.25f,1.25f,1.25f,1.30f,
        1.30f,1.30f,1.30f,1.30f,1.30f,
        1.30f,1.30f,1.30f,1.30f,1.35f,
        1.35f,1.35f,1.35f,1.35f,1.35f,
        1.35f,1.35f,1.35f,1.35f,1.40f,
        1.40f,1.40f,1.40f,1.40f,1.40f,
        1.40f,1.40f,1.40f,1.40f,1.45f,
        1.45f,1.45f,1.45f,1.45f,1.45f,
        1.45f,1.45f,1.45f,1.45f,1.50f,
        1.50f,1.50f,1.50f,1.50f,1.50f,
        1.50f,1.50f,1.50f,1.50f,1.55f,
        1.55f,1.55f,1.55f,1.55f,1.55f,
        1.55f,1.55f,1.55f,1.55f,1.60f,
        1.60f,1.60f,1.60f,1.60f,1.60f,
        1.60f,1.60f,1.60f,1.60f,1.65f,
        1.65f,1.65f,1.65f,1.65f,1.65f,
        1.65f,1.65f,1.65f,1.65f,1.70f,
        1.70f,1.70f,1.70f,1.70f,1.70f,
        1.70f,1.70f,1.70f,1.70f,1.75f,
        1.75f,1.75f,1.75f,1.75f,1.75f,
        1.75f,1.75f,1.75f,1.75f,1.80f,
        1.80f,1.80f,1.80f,1.80f,1.80f,
        1.80f,1.80f,1.80f,1.80f,1.85f,
        1.85f,1.85f,1.85f,1.85f,1.85f,
        1.85f,1.85f,1.85f,1.85f,1.90f,
        1.90f,1.90f,1.90f,1.90f,1.90f,
        1.90f,1.90f,1.90f,1.90f,1.95f,
        1.95f,1.95f,1.95f,1.95f,1.95f,
        1.95f,1.95f,1.95f,1.95f,2.0f,
        2.0f,2.0f,2.0f,2.0f,2.0f,
        2.0f,2.0f,2.0f,2.0f,2.05f,
        2.05f,2.05f,2.05f,2.05f,2.05f,
        2.05f,2.05f,2.05f,2.05f,2.1f,
        2.1f,2.1f,2.1f,2.1f,2.1f,
        2.1f,2.1f,2.1f,2.1f,2.15f,
        2.15f,2.15f,2.15f,2.15f,2.15f,
        2.15f,2.15f,2.15f,2.15f,2.20f,
        2.20f,2.20f,2.20f,2.20f,2.20f,
        2.20f,2.20f,2.20f,2.20f,2.25f,
        2.25f,2.25f,2.25f,2.25f,2.25f,
        2.25f,2.25f,2.25f,2.25f,2.3f,
        2.3f,2.3f,2.3f,2.3f,2.3f,
        2.3f,2.3f,2.3f,2.3f,2.35f,
        2.35f,2.35f,2.35f,2.35f,2.35f,
        2.35f,2.35f,2.35f,2.35f,2.4f,
        2.4f,2.4f,2.4f,2.4f,2.4f,
        2.4f,2.4f,2.4f,2.4f,2.45f,
        2.45f,2.45f,2.45f,2.45f,2.45f,
        2.45f,2.45f,2.45f,2.45f,2.5f,
        2.5f,2.5f,2.5f,2.5f,2.5f,
        2.5f,2.5f,2.5f,2.5f,2.55f,
        2.55f,2.55f,2.55f,2.55f,2.55f,
        2.55f,2.55f,2.55f,2.55f,2.6f,
        2.6f,2.6f,2.6f,2.6f,2.6f,
        2.6f,2.6f,2.6f,2.6f,2.65f,
        2.65f,2.65f,2.65f,2.65f,2.65f,
        2.65f,2.65f,2.65f,2.65f,2.7f,
        2.7f,2.7f,2.7f,2.7f,2.7f,
        2.7f,2.7f,2.7f,2.7f,2.75f,
        2.75f,2.75f,2.75f,2.75f,2.75f,
        2.75f,2.75f,2.75f,2.75f,2.8f,
        2.8f,2.8f,2.8f,2.8f,2.8f,
        2.8f,2.8f,2.8f,2.8f,2.85f,
        2.85f,2.85f,2.85f,2.85f,2.85f,
        2.85f,2.85f,2.85f,2.85f,2.9f,
        2.9f,2.9f,2.9f,2.9f,2.9f,
        2.9f,2.9f,2.9f,2.9f,2.95f,
        2.95f,2.95f,2.95f,2.95f,2.95f,
        2.95f,2.95f,2.95f,2.95f,3.0f,
        3.0f,3.0f,3.0f,3.0f,3.0f,
        3.0f,3.0f,3.0f,3.0f,3.05f,
        3.05f,3.05f,3.05f,3.05f,3.05f,
        3.05f,3.05f,3.05f,3.05f,3.1f,
        3.1f,3.1f,3.1f,3.1f,3.1f,
        3.1f,3.1f,3.1f,3.1f,3.15f,
        3.15f,3.15f,3.15f,3.15f,3.15f,
        3.15f,3.15f,3.15f,3.15f,3.2f,
        3.2f,3.2f,3.2f,3.2f,3.2f,
        3.2f,3.2f,3.2f,3.2f,3.25f,
        3.25f,3.25f,3.25f,3.25f,3.25f,
        3.25f,3.25f,3.25f,3.25f,3.3f,
        3.3f,3.3f,3.3f,3.3f,3.3f,
        3.3f,3.3f,3.3f,3.3f,3.35f,
        3.35f,3.35f,3.35f,3.35f,3.35f,
        3.35f,3.35f,3.35f,3.35f,3.4f,
        3.4f,3.4f,3.4f,3.4f,3.4f,
        3.4f,3.4f,3.4f,3.4f,3.45f,
        3.45f,3.45f,3.45f,3.45f,3.45f,
        3.45f,3.45f,3.45f,3.45f,3.50f
        };
    }
    /// <summary>
    /// Caches references, sets the jump force from the screen shape, builds stats from saved data
    /// and resets every state flag and timer.
    /// </summary>
    void Start()
    {
        // For screens narrower than 9:16, the jump force is scaled; for example 1080x2340 gives
        // bairitu = 1136 / (2340 / 1.6875) ≈ 0.819, kousei_value = 1 − 0.181/2 ≈ 0.910, times 180
        // ≈ 163.7.
        var sw = (float)Screen.width;
        var sh = (float)Screen.height;
        var ratio = sw / sh;
        //HACK:Widthフィットの場合
        if (ratio < 0.5625f)
        {
            //わかりやすく
            var bairitu = 1136f / (sh / (sw / 640.0f));
            //倍率を見て補正値をだす。
            var kousei_value = 1.0f - (1.0f - bairitu) / 2.0f;
            kousei_value *= 180;
            //160以下にはならない
            if (kousei_value < 160.0f)
            {
                // Floor of 160 keeps very tall screens from weakening the jump further.
                kousei_value = 160.0f;
            }
            JumpAddForce = kousei_value;
        }
        else
        {

            // Default impulse strength for 9:16 or wider screens.
            JumpAddForce = 180.0f;
        }
        LvupMutekiFlg = false;
        ComboMutekiFlg = false;
        SlowHaikeiGrayFlg = false;
        ComboHaikeiGrayFlg = false;
        BooIconCt = 0;
        ComboCount = 0;
        JumpLeftAtkHaniPos = new Vector3(-1.6f, 4.14f, 0.0f);
        JumpLeftRotation = Quaternion.Euler(180.0f, 0.0f, 180.0f);
        JumpRightAtkHaniPos = new Vector3(-1.17f, 4.26f, 0.0f);
        JumpRightRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
        JumpAtariPos = new Vector3(-1.5f, 1.7f, 0.0f);
        JimenAtariPos = new Vector3(0.0f, 2.8f, 0.0f);
        MarkerRedFlg = false;
        JumpSlowOnFlg = false;
        AtkStartFlg = false;
        AtkTrigCt = 0;
        AtkCol = AtkHaniObj.GetComponent<Collider2D>();
        ContactFilter = new ContactFilter2D();
        // Limits the overlap sweep in AtkStart to enemy layers; AtkStart logs an error for any
        // other tag it still finds.
        ContactFilter.SetLayerMask(LayerMask.GetMask(new string[]{"TekiLayer","KowaseruTekiTamaLayer"}));
        // All three arrays share one size, and OverlapCollider returns at most that many hits.
        Colliders = new Collider2D[20];
        AtkTekiSc = new TekiScript[20];
        AtkTekiHitSc = new TekiHitBaiScript[20];
        WeakTekiObjIDList = new List<ST_ATK_ID>();
        AtkTekiIDList = new List<int>();
        BattleMSc = GameObject.FindWithTag("BattleManagerTag").GetComponent<BattleManagerScript>();
        PDataMSc = SingletonMonoBehaviour<PlayerDataManagerScript>.Instance;
        ExPlayerData = PDataMSc.ExPlayerStatusData.param;
        MyRigidbody = gameObject.GetComponent<Rigidbody2D>();
        PlayerAniBaseObj = PlayerAnimator.gameObject;
        BaseMeshObj = PlayerAniBaseObj.transform.Find("mesh").gameObject;
        BaseBoneObj = PlayerAniBaseObj.transform.Find("bone").gameObject;
        PlayerAnimator.SetBool("JumpFlg", false);
        // Must follow the PDataMSc and BattleMSc lookups and come before NowHp = MaxHp, because it
        // sets MaxHp.
        CreatePlayerData();
        NowHp = MaxHp;
        DrawHp();
        MutekiFlg = false;
        MutekiCt = 0.0f;
        MutekiDrawOnOffCt = 0.0f;
        AtkTrigCt = 0;
        PlayerStatus = EN_PLAYER_STATUS.JIMEN;
        YukaOnFlg = false;
        SlowCt = 0;
        // Also resets Time.timeScale to 1 and hides the gauge at scene start.
        SlowGageOnOff(false);
        YajirusiObj.SetActive(false);
    }
    /// <summary>
    /// Per-frame flow: skip on death, game over or pause, consume one frame after unpausing, then
    /// timers, ground check, attack window, touch input, combo timer and slow timer.
    /// </summary>
    void Update()
    {
        if (PlayerStatus == EN_PLAYER_STATUS.DIE ||
        PlayerStatus == EN_PLAYER_STATUS.GAMEOVER ||
         BattleMSc.GameStatus == EN_GAME_STATUS.PAUSE)
        { return; }
        //ゲームが止まっているときのタップ対策。
        if (BattleMSc.PauseWaitFlg)
        {
            // Swallows the first frame after a pause so the tap that closed the pause is not read
            // as a drag.
            BattleMSc.PauseWaitFlg = false;
            return;
        }
        //ジャンプ不可の時に出ているアイコンの処理
        if (BooIconCt > 0.0f)
        {
            BooIconCt -= Time.deltaTime;
            if (BooIconCt <= 0.0f)
            {
                BooIconObj.SetActive(false);
                BooIconCt = 0.0f;
            }
        }
        // Read once per frame and passed to both JimenFunc and the touch handlers so all of them
        // agree.
        isJimen = MyRigidbody.IsTouching(YukaCol);
        //無敵の処理
        MutekiFunc();
        //地面に着いているかいないかの処理
        JimenFunc(isJimen);
        //攻撃を受けた時はもう処理がない。
        if (PlayerStatus == EN_PLAYER_STATUS.DAMAGE) { return; }
        //攻撃の判定を出すための処理
        if (AtkStartFlg)
        {
            // When the window expires AtkStart sweeps again: if it hits, the window restarts for
            // another 0.1 seconds, and if not, the chain ends.
            if (AtkTrigCt > 0.0f)
            {
                AtkTrigCt -= Time.deltaTime;
                if (AtkTrigCt <= 0.0f)
                {
                    AtkStart();
                }
            }
        }
        //走行中、ステージ文字表示中、走行終了時だけタッチ処理をする。
        if (BattleMSc.GameStatus == EN_GAME_STATUS.RUN_START ||
           BattleMSc.GameStatus == EN_GAME_STATUS.RUN ||
           BattleMSc.GameStatus == EN_GAME_STATUS.STAGE_TEXT ||
           BattleMSc.GameStatus == EN_GAME_STATUS.RUN_END)
        {
            // Touches are handled only in these four game statuses and only when BattleMSc reports
            // a touch on the player.
            if (BattleMSc.GetPlayerTouch())
            {
                //フェーズによる処理分け
                GodTouches.GodPhase godPhase = GodTouches.GodTouch.GetPhase();
                switch (godPhase)
                {
                    case GodTouches.GodPhase.Began:
                        TouchStartFunc();
                        break;
                    case GodTouches.GodPhase.Moved:
                        TouchMoveFunc(isJimen);
                        break;
                    case GodTouches.GodPhase.Ended:
                        TouchEndFunc(isJimen);
                        break;
                }
            }
        }
        //コンボによる無敵のの処理。
        if (ComboMutekiCt > 0)
        {
            // Counts down only in RUN or any status from BOSS_RUN onward in enum order, so the
            // combo state pauses in other statuses.
            if (BattleMSc.GameStatus == EN_GAME_STATUS.RUN ||
               BattleMSc.GameStatus >= EN_GAME_STATUS.BOSS_RUN)
            {
                // Scaled deltaTime: during a slow at 0.1 time scale the combo state drains ten
                // times slower in real time.
                ComboMutekiCt -= Time.deltaTime;
                if (ComboMutekiCt <= 0)
                {
                    // Ending the combo state turns AtariObj back on, removes the gray background
                    // unless a slow still needs it, refills jumps and turns the jump light off.
                    DrawComboMutekiBar();
                    MutekiBarObj.SetActive(false);
                    AtariObj.SetActive(true);
                    if (!SlowHaikeiGrayFlg)
                    {
                        BattleMSc.AreaMSc.BackSprtieGrayOnOff(false);
                    }
                    JumpCt = MaxJumpCt;
                    DrawJumpCount();
                    BattleMSc.JumpLightOnOff(false);
                    ComboHaikeiGrayFlg = false;
                    ComboMutekiFlg = false;
                }
                else
                {
                    DrawComboMutekiBar();
                }
            }
        }
        //スローの時間減らす。
        if (SlowCt > 0)
        {
            //スロー中なのでunscaledDeltaTimeを使う。
            SlowCt -= Time.unscaledDeltaTime;
            // When the slow ends on its own, the game returns to normal speed and the gauge
            // closes.
            if (SlowCt <= 0.0f)
            {
                SlowCt = 0.0f;
                //ゲームの速度を戻す。
                Time.timeScale = 1.0f;
                SlowGageOnOff(false);
            }
            else
            {
                DrawSlowGage();
            }
        }
    }
    //スローを地面と矢印とで同じ位置に。
    void LateUpdate()
    {
        // Runs after movement so the gauge and icon follow the player's final position each frame.
        SlowGageSc.gameObject.transform.position = gameObject.transform.position;
        BooIconObj.transform.position = gameObject.transform.position;
    }
    //プレイヤーをタッチした時の処理。
    public void TouchStartFunc(bool tuto_flg = false)
    {
        if (tuto_flg)
        {
            // Tutorial calls use a fixed start point instead of the real touch.
            MovePos = TouchPos = new Vector3(160.0f, 320.0f);
        }
        else
        {
            MovePos = TouchPos = GodTouches.GodTouch.GetPosition();
        }
        //ジャンプ残量ないと色が違う。
        MarkerRedFlg = true;
        // Lets this new drag open the slow gauge once.
        JumpSlowOnFlg = false;
    }
    //プレイヤーを触りながら移動したときの処理
    public void TouchMoveFunc(bool jimen,bool tuto_flg = false,float mx = 0.0f,float my = 0.0f)
    {
        // The tutorial passes its own drag point through mx and my.
        Vector3 fPos;
        if (tuto_flg)
        {
            fPos = new Vector3(mx,my,0.0f);
        }else{
            fPos = GodTouches.GodTouch.GetPosition();
        }
        MovePos = fPos;
        float xp = fPos.x - TouchPos.x;
        float yp = fPos.y - TouchPos.y;

        float xa = Mathf.Abs(xp);
        float ya = Mathf.Abs(yp);
        // Movement of more than 10 units on either axis counts as a drag; inside that dead zone
        // only the out-of-jumps icon and the marker color are updated.
        if (xa > 10.0f || ya > 10.0f)
        {
            //引っ張った矢印を出す
            DrawYajirusi(jimen, xp, yp);
        }
        else
        {
            if (JumpCt <= 0)
            {
                //ジャンプ不可
                BooIconObj.SetActive(true);
                // Shows the icon for one second.
                BooIconCt = 1.0f;
                MarkerRedFlg = false;
            }
            else
            {
                MarkerRedFlg = true;
                YajirusiObj.SetActive(false);
            }
        }
    }
    //プレイヤーを触るのを止めたときのジャンプ飛ばし判定
    public void TouchEndFunc(bool jimen , bool teki_move_flg = false)
    {
        // Every release clears the marker color and ends with the slow closed and the arrow
        // hidden.
        MarkerRedFlg = false;
        if (JumpCt <= 0)
        {
            ////ジャンプ不可
            BooIconObj.SetActive(true);
            BooIconCt = 1.0f;
            // With no jumps left, the release drops the player straight down instead.
            Kyuukouka();
        }
        else
        {
            Vector3 ftou = MovePos;
            float xp = ftou.x - TouchPos.x;
            float yp = ftou.y - TouchPos.y;
            float xa = Mathf.Abs(xp);
            float ya = Mathf.Abs(yp);
            bool jumpFlg = false;
            if (xa > 10.0f || ya > 10.0f)
            {
                //空中にいるか、下に引っ張ったとき
                if (!jimen || yp < -5.0f )
                {
                    // With teki_move_flg set the launch is skipped, jumpFlg stays false and the
                    // marker branch below decides instead.
                    if(!teki_move_flg){
                        //角度調節
                        float angle = Mathf.Atan2(yp, xp);
                        // ActionJump overwrites the rotation from velocity on the next airborne
                        // frame.
                        gameObject.transform.rotation = Quaternion.Euler(0.0f, 0.0f, angle * Mathf.Rad2Deg + 90.0f);

                        //先に速度リセットしとか。
                        MyRigidbody.velocity = Vector3.zero;

                        // Impulse goes opposite the drag and is normalized, so only direction
                        // matters: dragging (0, −100) pushes (0, +JumpAddForce).
                        Vector2 jumppc = new Vector2(xp, yp);
                        MyRigidbody.AddForce(-jumppc.normalized * JumpAddForce, ForceMode2D.Impulse);
                        if (!ComboMutekiFlg)
                        {
                            JumpCt--;
                        }
                        SoundManager.Instance.PlaySE(EN_SE_SYSTEM.SE_JUMP);
                        DrawJumpCount();
                        SlowGageOnOff(false);
                        jumpFlg = true;
                    }
                }
            }
            // Without a drag launch the player is sent toward MarkerPos, but only when MarkerPos.x
            // is above −50; otherwise Kyuukouka.
            if (!jumpFlg)
            {
                if (MarkerPos.x > -50.0f)
                {              
                    MarkerPos.z = 0.0f;
                    // Normalizing position minus marker and then negating it points the impulse
                    // from the player toward the marker.
                    Vector3 mobj = (gameObject.transform.position - MarkerPos).normalized;

                    MyRigidbody.velocity = Vector3.zero;
                    MyRigidbody.AddForce(-mobj * JumpAddForce, ForceMode2D.Impulse);
                    if (!ComboMutekiFlg)
                    {
                        JumpCt--;
                    }
                    SoundManager.Instance.PlaySE(EN_SE_SYSTEM.SE_JUMP);
                    DrawJumpCount();
                }
                else
                {
                    //上に飛ばなかった時に急降下
                    Kyuukouka();
                }
            }
        }
        SlowGageOnOff(false);
        YajirusiObj.SetActive(false);
    }
    //Y方向速度を-10にすることで急降下
    void Kyuukouka()
    {
        // Keeps any other velocity components unchanged but forces x to 0 and y to −10 for a
        // straight fall.
        Vector2 tvel = MyRigidbody.velocity;
        tvel.y = -10.0f;
        tvel.x = 0.0f;
        MyRigidbody.velocity = tvel;
    }
    /// <summary>
    /// Sets the animation scale, waits one frame, then sets this object's scale and start position;
    /// on narrow screens, for example bairitu ≈ 0.819, y ≈ −3.38 and scale ≈ 0.573.
    /// </summary>
    IEnumerator PlayerInitCoroutine()
    {
        PlayerAnimeObj.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
        yield return null;
        gameObject.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        //切り下げの部分の補正。
        var sw = (float)Screen.width;
        var sh = (float)Screen.height;
        var ratio = sw / sh;
        //HACK:Widthフィットの場合
        if (ratio < 0.5625f)
        {
            //わかりやすく
            var bairitu = 1136f / (sh / (sw / 640.0f));
            // On width-fit screens the hero's start height and scale are multiplied by the same
            // factor bairitu that Start uses for the jump force, so the layout stays proportional.
            gameObject.transform.position = new Vector3(0.0f,-4.125f * bairitu, 0.0f);
            gameObject.transform.localScale *= bairitu;
        }
        else
        {
            gameObject.transform.position = new Vector3(0.0f, -4.125f, 0.0f);
        }
    }
    public void SetPlayerInitPos()
    {
        // Runs the placement as a coroutine because it spans two frames.
        StartCoroutine(PlayerInitCoroutine());
    }
    //ダメージを受けた時の無敵の処理。
    void MutekiFunc()
    {
        // Both timers run on scaled time; MutekiCorotine polls them and ends when MutekiFlg drops.
        if (MutekiFlg)
        {
            MutekiDrawOnOffCt -= Time.deltaTime;
            MutekiCt -= Time.deltaTime;
            if (MutekiCt <= 0.0f)
            {
                MutekiCt = 0;
                MutekiFlg = false;
            }
        }
    }
    //地面についている時といない時の処理
    void JimenFunc(bool jimen)
    {
        // Calls ActionJump every frame with true when airborne and false when on the floor.
        if (jimen)
        {
            ActionJump(false);
        }
        else
        {
            ActionJump(true);
        }
    }
    //引っ張った矢印の処理
    void DrawYajirusi(bool jimen,float fx,float fy)
    {
        // The arrow needs at least one jump left; otherwise the icon shows for half a second and
        // the arrow is hidden.
        if (JumpCt > 0)
        {
            //ジャンプ回数があるならジャンプ不可位置以外ならば。
            if (jimen && fy >= -5.0f)
            {
                //マウスの位置は地面にあって、マウスのYが-5未満だったらジャンプできない。
                YajirusiObj.SetActive(false);
                MarkerRedFlg = true;
            }
            else
            {
                MarkerRedFlg = false;
                //どっちかでも10以上で動かしてる判定にして、矢印出る。
                float tx = Mathf.Abs(fx);
                float ty = Mathf.Abs(fy);
                //矢印が出たら(スローが出てたら)スローのフラグを関して、スローのゲージを出す。
                if (!YajirusiObj.activeSelf && !JumpSlowOnFlg)
                {
                    SlowGageOnOff(true);
                    JumpSlowOnFlg = true;
                }
                YajirusiObj.SetActive(true);
                float angle = Mathf.Atan2(fy, fx);
                // The arrow points along the drag, rotated so its 90-degree offset matches the
                // launch rotation in TouchEndFunc.
                YajirusiObj.transform.rotation = Quaternion.Euler(0.0f, 0.0f, angle * Mathf.Rad2Deg + 90.0f);
                //引っ張ってる距離によって矢印の伸びを調節
                float takasa = 0.0f;
                // The length uses the larger drag axis, kept between 30 and 300 and mapped onto
                // 0.1 to 1 of 3.2: a drag of (40, −200) gives 200/300 ≈ 0.667 and y scale ≈ 2.13.
                if (tx > ty)
                {
                    takasa = tx;
                }
                else
                {
                    takasa = ty;
                }
                if (takasa < 30.0f)
                {
                    takasa = 30.0f;
                }
                Vector3 ftransform = YajirusiObj.transform.localScale;
                takasa /= 300.0f;
                if (takasa > 1.0f)
                {
                    takasa = 1.0f;
                }
                ftransform.y = 3.2f * takasa;
                YajirusiObj.transform.localScale = ftransform;
            }
        }
        else
        {
            //矢印がない時も無視
            BooIconObj.SetActive(true);
            BooIconCt = 0.5f;
            MarkerRedFlg = false;
            YajirusiObj.SetActive(false);
        }
    }
    //スローゲージの表示の処理
    void SlowGageOnOff(bool flg)
    {
        // Turning on sets time scale to 0.1 and restarts SlowCt at BaseSlowCt; turning off
        // restores speed, and gray is removed only when the combo state does not still need it.
        SlowGageSc.gameObject.SetActive(flg);
        // The gray background is touched only when BattleMSc and its AreaMSc are set.
        if (BattleMSc != null && BattleMSc.AreaMSc != null)
        {
            if (flg)
            {
                SlowHaikeiGrayFlg = true;
                BattleMSc.AreaMSc.BackSprtieGrayOnOff(true);
            }
            else
            {
                SlowHaikeiGrayFlg = false;
                if (!ComboHaikeiGrayFlg)
                {
                    BattleMSc.AreaMSc.BackSprtieGrayOnOff(false);
                }
            }
        }
        if (flg)
        {
            //時間を遅くする
            Time.timeScale = 0.1f;
            SlowCt = BaseSlowCt;
        }
        else
        {
            //時間を戻す
            Time.timeScale = 1.0f;
        }
        DrawSlowGage();
    }
    //スローの時間の表示の処理
    void DrawSlowGage()
    {
        // Fill is the fraction of the slow left: 1 right after the slow starts and 0 when it has
        // run out.
        SlowGageSc.SetMyFillImage(SlowCt / BaseSlowCt);
    }
    //アニメーションのジャンプ時に攻撃する処理
    public void ActionAtk()
    {
        // No attack animation once the status reaches HIJYOU_END_WAIT or later.
        if (PlayerStatus < EN_PLAYER_STATUS.HIJYOU_END_WAIT)
        {
            PlayerAnimator.SetTrigger("AtkTrig");
        }
    }
    //ジャンプ時の地面にいるかいないかの処理
    void ActionJump(bool flg)
    {
        // flg is true when airborne; pose changes happen only on transitions, detected by
        // comparing with YukaOnFlg and the JumpFlg animator bool.
        if (flg)
        {
            //ジャンプ中の処理
            if (PlayerAnimator.gameObject.activeSelf
                && !YukaOnFlg && !PlayerAnimator.GetBool("JumpFlg"))
            {
                // A fresh airborne frame clears any leftover DamageFlg before switching to the
                // jump pose, moves AtariObj and enables the attack area.
                if (PlayerAnimator.GetBool("DamageFlg"))
                {
                    PlayerAnimator.SetBool("DamageFlg", false);
                }
                PlayerAnimator.SetBool("JumpFlg", true);
                AtariObj.transform.localPosition = JumpAtariPos;
                AtkHaniObj.SetActive(true);
            }
            //向きセット
            Vector2 fvel = MyRigidbody.velocity.normalized;
            float jangle = Mathf.Atan2(fvel.y, fvel.x);
            gameObject.transform.rotation = Quaternion.Euler(0.0f, 0.0f, jangle * Mathf.Rad2Deg - 90.0f);
            //アニメと攻撃範囲の処理
            Vector3 fposition;
            // Moving left uses the mirrored offsets and rotation.
            if (fvel.x < 0)
            {
                //左に飛ぶアニメ
                fposition = JumpLeftAtkHaniPos;
                AtkHaniObj.transform.localPosition = fposition;
                AtkEnshutuObj.transform.localPosition = fposition;
                PlayerAniBaseObj.transform.localRotation = JumpLeftRotation;
            }
            else
            {
                //右に飛ぶアニメ
                fposition = JumpRightAtkHaniPos;
                AtkHaniObj.transform.localPosition = fposition;
                AtkEnshutuObj.transform.localPosition = fposition;
                PlayerAniBaseObj.transform.localRotation = JumpRightRotation;
            }
        }
        else
        {
            //地面の処理
            if (YukaOnFlg)
            {
                //ジャンプから地面に
                if (PlayerAnimator.GetBool("JumpFlg"))
                {
                    //受けてた時は終了
                    if (PlayerAnimator.GetBool("DamageFlg"))
                    {
                        // Landing after airborne damage starts the blinking period and returns
                        // control from DAMAGE to JIMEN.
                        PlayerAnimator.SetBool("DamageFlg", false);
                        StartCoroutine(MutekiCorotine(BaseMutekiTime));
                        PlayerStatus = EN_PLAYER_STATUS.JIMEN;
                    }
                    BooIconObj.SetActive(false);
                    // Landing ends any attack chain, restores ground pose and collider position,
                    // stops motion and refills jumps.
                    AtkStartFlg = false;
                    AtkTrigCt = 0;
                    PlayerAnimator.SetBool("JumpFlg", false);
                    AtkHaniObj.SetActive(false);
                    AtariObj.transform.localPosition = JimenAtariPos;
                    //回転の調整
                    gameObject.transform.rotation = Quaternion.identity;
                    //着地したぞと止める。
                    MyRigidbody.velocity = Vector3.zero;
                    JumpCt = MaxJumpCt;
                    DrawJumpCount();
                }
            }
        }
        // Remembered for the next frame's transition check.
        YukaOnFlg = flg;
    }
    //ＨＰの表示の処理
    void DrawHp()
    {
        // Shows the first NowHp images and hides the rest up to MaxHp: NowHp 2 and MaxHp 4 show
        // indices 0 and 1 and hide 2 and 3; HpImage needs at least MaxHp entries.
        int Hp_cnt;
        for (Hp_cnt = 0; Hp_cnt < NowHp; Hp_cnt++)
        {
            HpImage[Hp_cnt].gameObject.SetActive(true);
        }
        for (; Hp_cnt < MaxHp; Hp_cnt++)
        {
            HpImage[Hp_cnt].gameObject.SetActive(false);
        }
    }
    //ジャンプ回数の表示処理
    public void DrawJumpCount()
    {
        // Gauge is the fraction of jumps left, for example 2 of 4 fills half.
        JumpBarImage.fillAmount = (float)JumpCt / (float)MaxJumpCt;
    }
    //レベルアップ時の無敵の処理
    IEnumerator MutekiOnlyCorotine(float mtime)
    {
        // Disables AtariObj for mtime seconds and turns it back on only if the combo state is not
        // also holding it off.
        AtariObj.SetActive(false);
        LvupMutekiFlg = true;
        yield return new WaitForSeconds(mtime);
        LvupMutekiFlg = false;
        if (!ComboMutekiFlg)
        {
            AtariObj.SetActive(true);
        }
    }
    //ダメージを受けた時の無敵の処理
    //敵との同じ攻撃と被ダメージの無敵
    IEnumerator MutekiCorotine(float mtime)
    {
        // A second call while one is running only resets the timer; the running loop keeps
        // blinking.
        if (MutekiFlg)
        {
            //無敵の時間だけ延長。
            MutekiCt = mtime;
            yield break;
        }
        else
        {
            MutekiFlg = true;
        }
        MutekiCt = mtime;
        //点滅のインターバル
        MutekiDrawOnOffCt = 0.1f;
        AtariObj.SetActive(false);
        bool tf = true;
        //見た目を消す
        PlayerAnimeOnOff(false);
        // Polls once per frame; when MutekiFunc clears MutekiFlg, the character is shown and
        // AtariObj re-enabled before the coroutine ends.
        while (true)
        {
            yield return null; ;
            if (!MutekiFlg)
            {
                //見た目を帰ってくる
                PlayerAnimeOnOff(true);
                AtariObj.SetActive(true);
                yield break;
            }
            if (MutekiDrawOnOffCt <= 0)
            {
                //点滅
                MutekiDrawOnOffCt = 0.1f;
                if (tf)
                {
                    PlayerAnimeOnOff(true);
                    tf = false;
                }
                else
                {
                    PlayerAnimeOnOff(false);
                    tf = true;
                }
            }
        }
    }
    //アニメーションの表示オンオフ処理
    void PlayerAnimeOnOff(bool flg)
    {
        // Mesh and bones are toggled together so the character disappears fully between blinks.
        BaseMeshObj.SetActive(flg);
        BaseBoneObj.SetActive(flg);
    }
    //HPが変わった時の処理
    public void HpChange(int ch_hp)
    {
        // Ignored from HIJYOU_END_WAIT onward; otherwise adds ch_hp, caps at MaxHp, cancels
        // attack, arrow, slow and icon, then either ends the game or applies damage.
        if (PlayerStatus < EN_PLAYER_STATUS.HIJYOU_END_WAIT)
        {
            //HP変更
            NowHp += ch_hp;
            if (NowHp > MaxHp)
            {
                NowHp = MaxHp;
            }
            SoundManager.Instance.PlaySE(EN_SE_SYSTEM.SE_PLAYER_DAMAGE);
            DrawHp();
            AtkTrigCt = 0;
            AtkStartFlg = false;
            YajirusiObj.SetActive(false);
            SlowGageOnOff(false);
            BooIconObj.SetActive(false);
            BooIconCt = 0;
            BattleMSc.DamageDraw();
            // At zero HP the death visuals start, status becomes GAMEOVER and BattleMSc.GameOver
            // runs, after which Update does nothing.
            if (NowHp <= 0)
            {
                NowHp = 0;
                StartCoroutine(DieFuncCoroutine());
                PlayerStatus = EN_PLAYER_STATUS.GAMEOVER;
                BattleMSc.GameOver();
            }
            else
            {
                DamageFunc();
            }
        }
    }
    /// <summary>
    /// After half a second clears DamageFlg so a later hit can set it again.
    /// </summary>
    IEnumerator ClearDamageFlg()
    {
        yield return new WaitForSeconds(0.5f);
        ///飛ばされて二回受けるようにする対策。
        PlayerAnimator.SetBool("DamageFlg", false);
    }
    //攻撃を受けたときのプレイヤーの処理。
    void DamageFunc()
    {
        //アニメ類
        PlayerAnimator.SetBool("DamageFlg", true);
        // Any hit breaks the combo.
        ClearComboNum();
        // On the ground only the blinking period starts; in the air the player enters DAMAGE,
        // loses horizontal speed, is held Kinematic through the hit stop and loses all jumps until
        // landing.
        if (!YukaOnFlg)
        {
            StartCoroutine(MutekiCorotine(BaseMutekiTime));
        }
        else
        {
            //攻撃を受けた時は何もできない状態にする。
            PlayerStatus = EN_PLAYER_STATUS.DAMAGE;
            AtariObj.SetActive(false);
            AtkHaniObj.SetActive(false);
            YajirusiObj.SetActive(false);
            //飛ばされる飛ばされ
            Vector2 tvel = MyRigidbody.velocity;
            tvel.x *= 0.1f;
            tvel.y = 0.0f;
            MyRigidbody.velocity = tvel;
            MyRigidbody.bodyType = RigidbodyType2D.Kinematic;
            //まず少しヒットストップ
            StartCoroutine(HitStop());
            //ジャンプ回数を０に。
            JumpCt = 0;
            // Cancels any slow motion so the knockback plays at normal speed.
            Time.timeScale = 1.0f;
            DrawJumpCount();
        }
    }
    //ヒットストップ
    IEnumerator HitStop()
    {
        //敵との火花を飛ばす
        DamageEffectPSys.Play();
        // Freezes the player for 0.1 seconds, then restores physics and sends it downward at 5
        // units per second.
        yield return new WaitForSeconds(0.1f);
        //そこから飛んでいく
        MyRigidbody.bodyType = RigidbodyType2D.Dynamic;
        Vector2 tv = MyRigidbody.velocity;
        tv.y = -5.0f;
        MyRigidbody.velocity = tv;
    }
    //死んだ時の処理（見た目変更）
    IEnumerator DieFuncCoroutine()
    {
        // Disables hit and attack areas and zeroes velocity and gravity so the body stays in
        // place, then shows PlayerDieObj one frame later.
        AtariObj.SetActive(false);
        AtkHaniObj.SetActive(false);
        MyRigidbody.velocity = Vector2.zero;
        MyRigidbody.gravityScale = 0;
        PlayerAnimator.gameObject.SetActive(false);
        yield return null;
        PlayerDieObj.SetActive(true);
        gameObject.transform.localRotation = Quaternion.identity;
    }
    //ステージクリアのときの処理
    public void BattleClear()
    {
        // Stops the player from being hit after the stage is cleared.
        AtariObj.SetActive(false);
    }
    //経験値をゲットした時の処理
    IEnumerator GetExpCoroutine(double exp_num)
    {
        // Waits 1.8 scaled seconds before adding experience, and skips it if the status has
        // reached HIJYOU_END_WAIT by then.
        yield return new WaitForSeconds(1.8f);
        if (PlayerStatus >= EN_PLAYER_STATUS.HIJYOU_END_WAIT)
        {
            yield break;
        }
        bool lv_up_flg = false;
        // The first AddExp adds exp_num; later calls pass 0 so the loop continues while AddExp
        // keeps reporting a level-up, covering several levels from one gain.
        while (true)
        {
            //レベルアップ判定
            if (PDataMSc.AddExp(exp_num))
            {
                lv_up_flg = true;
                exp_num = 0.0;
            }
            else
            {
                //レベルアップしなかったら終わる
                break;
            }
        }
        if (lv_up_flg)
        {
            // A level-up only recomputes attack; MaxHp, jump count and slow time are set once at
            // start.
            PlayerDataChange(true);
            SoundManager.Instance.PlaySE(EN_SE_SYSTEM.SE_LEVELUP);
            BattleMSc.LevelUpDrawStart();
            DrawPlayerLv();
            JumpCt = MaxJumpCt;
            DrawJumpCount();
            LevelUpParticle.Play();
            StartCoroutine(MutekiOnlyCorotine(1.0f));
        }
        DrawPlayerExp();
    }
    public void GetExp(double exp_num)
    {
        StartCoroutine(GetExpCoroutine(exp_num));
    }
    //プレイヤーデータの変更
    void PlayerDataChange(bool lv_up)
    {
        // Recomputes attack on every call; with lv_up false it also builds MaxHp, jump count,
        // combo time and slow time.
        int plv = PDataMSc.GameData.PlayerLv;
        if (!lv_up)
        {
            //レベルアップすると変更されるので、起動した時だけ見た目を変える。
            MaxHp = 1;
            MaxHp += Mathf.RoundToInt((float)PDataMSc.Passive_Data[(int)EN_PASSIVE_KIND.EN_HP_UP]);
            switch (BattleMSc.KoukokuKouka)
            {
                case EN_DOUGAKOUKOKU_KIND.NORMAL:
                    HpImage[MaxHp].sprite = HpBlueSprite;
                    MaxHp += 1;
                    break;
                case EN_DOUGAKOUKOKU_KIND.TOKUSHU:
                    HpImage[MaxHp].sprite = HpBlueSprite;
                    ///HACK：とくしゅだから二つ
                    HpImage[(MaxHp + 1)].sprite = HpBlueSprite;
                    MaxHp += 2;
                    break;
            }
            //HACK:ステ振りし過ぎたら5を超えてしまう。
            if (MaxHp > 5)
            {
                Debug.LogError("プレイヤーの最大HPが増えすぎ");
                MaxHp = 5;

            }
            ReqJumpCt();
            ComboSc.SetComboTime((float)PDataMSc.Passive_Data[(int)EN_PASSIVE_KIND.EN_COMBO_TIME]);
            // Slow lasts 2 real seconds plus the EN_SLOWTIME passive.
            BaseSlowCt = 2.0f + (float)PDataMSc.Passive_Data[(int)EN_PASSIVE_KIND.EN_SLOWTIME];
        }
        ReqAtk(plv);
    }
    //攻撃力の処理
    void ReqAtk(int plv)
    {
        // Base attack and AtkKeisuu come from the status row for PlayerLv, and attack is then
        // multiplied by the EN_ATK_UP passive.
        Atk = ExPlayerData[plv].AtkNum;
        Atk *= PDataMSc.Passive_Data[(int)EN_PASSIVE_KIND.EN_ATK_UP];
        AtkKeisuu = ExPlayerData[plv].AtkKeisuu;
    }
    //ジャンプ回数のクリア処理
    void ReqJumpCt()
    {
        // Base jump count from the inspector plus the rounded EN_ATKNUM_UP passive.
        MaxJumpCt = InitMaxJumpCount;
        MaxJumpCt += Mathf.RoundToInt((float)(PDataMSc.Passive_Data[(int)EN_PASSIVE_KIND.EN_ATKNUM_UP]));
    }
    //攻撃後無敵時間の調整
    void ReqMutekiTime()
    {
        // One second of post-damage blinking plus the EN_MUTEKI_TIME_UP passive.
        BaseMutekiTime = 1.0f;
        BaseMutekiTime += (float)PDataMSc.Passive_Data[(int)EN_PASSIVE_KIND.EN_MUTEKI_TIME_UP];
    }
    
    /// <summary>
    /// BaseMutekiTime is set first, then stats, then the level and experience displays.
    /// </summary>
    void CreatePlayerData()
    {
        ReqMutekiTime();
        PlayerDataChange(false);
        DrawPlayerLv();
        DrawPlayerExp();
    }
    void DrawPlayerLv()
    {
        // PlayerLv counts from 0, so the display adds 1.
        BattleMSc.SetPlayerLvText(PDataMSc.GameData.PlayerLv + 1);
    }
    void DrawPlayerExp()
    {
        // Slider shows progress toward the next level: NextPlayerLvExp 30 of NextExp 120 gives 1 −
        // 0.25 = 0.75.
        BattleMSc.SetPlayerExpSlider(1.0f - (float)(PDataMSc.GameData.NextPlayerLvExp / ExPlayerData[PDataMSc.GameData.PlayerLv].NextExp));
    }
    //壁にぶつかった時の処理
    void OnCollisionEnter2D(Collision2D other)
    {
        // Wall hits place a spark at the first contact point and play a bounce sound.
        if (other.gameObject.CompareTag("KabeTag"))
        {
            //壁に当たったら弾くパーティクル。
            if (other.contacts != null)
            {
                if (other.contacts.Length > 0)
                {
                    // The spark is shifted 0.1 toward x = 0 so it sits in front of the wall.
                    Vector3 fposition = new Vector3(other.contacts[0].point.x, other.contacts[0].point.y, 0.0f);
                    //壁の表に出す。
                    if (fposition.x > 0.0f)
                    {
                        fposition.x -= 0.1f;
                    }
                    else
                    {
                        fposition.x += 0.1f;
                    }
                    BattleMSc.DrawKabeEffect(fposition);
                    SoundManager.Instance.PlaySE(EN_SE_SYSTEM.SE_BOUND);
                }else{
                    Debug.LogError("壁の配列が超えた");
                }

            }

        }
    }
    //敵にあたったら
    void OnTriggerEnter2D(Collider2D other)
    {
        //ここにはダメージを受けている時のものはいらない。
        if (AtkStartFlg)
        {
            // During a chain each enemy is hit at most once, keyed by the instance ID of its
            // TekiScript object, so several hit zones on one enemy count as one.
            if (other.gameObject.CompareTag("TekiTag"))
            {
                TekiHitBaiScript ftekihit = other.gameObject.GetComponent<TekiHitBaiScript>();
                TekiScript fteki = ftekihit.MyBaseTekiScript.MyTekiSc;
                int tekiId = fteki.gameObject.GetInstanceID();
                //一回打つとIDで分ける。
                for (int cnt = 0; cnt < AtkTekiIDList.Count; cnt++)
                {
                    if (tekiId == AtkTekiIDList[cnt])
                    {
                        return;
                    }
                }
                //ダメージをまだ受けてないときに防がれてない時は攻撃。
                if (fteki.CheckDamageUkereru())
                {
                    if (ftekihit.HitType == EN_HIT_TYPE.WEAK)
                    {
                        PlayerAtkFunc(fteki, true,ftekihit.HitBai);
                        DrawWeak(other.gameObject);
                    }
                    else
                    {
                        PlayerAtkFunc(fteki, false, ftekihit.HitBai);
                    }
                    AtkTekiIDList.Add(tekiId);
                }
            }
            else if (other.gameObject.CompareTag("KowareruTekiTamaTag"))
            {
                Debug.Log("壊れる弾を壊す");
            }
        }
        else
        {
            // Touching an enemy outside a chain starts a new one: earlier IDs are cleared and
            // AtkStart sweeps every overlapping enemy.
            if (other.gameObject.CompareTag("TekiTag"))
            {
                AtkTekiIDList.Clear();
                AtkStart();
            }
        }


    }
    //弱点に当たったときの処理
    void DrawWeak(GameObject p_obj)
    {
        Vector3 tpos = p_obj.transform.position;
        // Places the weak effect at z = −14.
        tpos.z = -15.0f + 1f;
        //弱点の処理。
        GameObject obj = BattleMSc.PlayerPoolObj[(int)(EN_POOL_OBJ.WEAK)].GetInstance();
        if (obj != null)
        {
            obj.transform.position = tpos;
            obj.transform.localRotation = Quaternion.identity;
        }
        else
        {
            Debug.LogError("Weakのプール不足");
        }
    }
    //プレイヤーの攻撃処理。
    void AtkStart()
    {
        // Gathers all enemy colliders overlapping AtkCol, keeps one entry per enemy with weak
        // zones first, hits each enemy that accepts damage and keeps the chain going only if
        // something was hit.
        WeakTekiObjIDList.Clear();
        //ぶつかった敵をセットする
        int tCount;
        tCount = AtkCol.OverlapCollider(ContactFilter, Colliders);
        ST_ATK_ID Fst;
        for (int cnt = 0; cnt < tCount; cnt++)
        {
            if (Colliders[cnt].gameObject.CompareTag("TekiTag"))
            {
                // no records the buffer index so the sorted list can find the matching AtkTekiSc
                // and AtkTekiHitSc entries.
                AtkTekiHitSc[cnt] = Colliders[cnt].gameObject.GetComponent<TekiHitBaiScript>();
                AtkTekiSc[cnt] = AtkTekiHitSc[cnt].MyBaseTekiScript.MyTekiSc;

                Fst.no = cnt;
                Fst.id = AtkTekiSc[cnt].gameObject.GetInstanceID();
                //弱点かそうでないか判定
                switch (AtkTekiHitSc[cnt].HitType)
                {
                    case EN_HIT_TYPE.NORMAL:
                        Fst.weak = 0;
                        break;
                    // Every HitType other than NORMAL counts as weak.
                    default:
                        Fst.weak = 1;
                        break;
                }
                //IDを最初から最後まで入れる
                WeakTekiObjIDList.Add(Fst);
            }
            else if (Colliders[cnt].gameObject.CompareTag("KowareruTekiTamaTag"))
            {
                Debug.Log("壊れる弾を壊す");
            }
            else
            {
                Debug.LogError("OverlapColliderのマスクができていない " + Colliders[cnt].gameObject.tag);
            }
        }
        //同じ敵Objがいないかチェック。
        if (WeakTekiObjIDList.Count > 0)
        {
            //idで優先順位を変える。
            //弱点1　、通常0
            WeakTekiObjIDList.Sort((ST_ATK_ID a, ST_ATK_ID b) =>
            {
                if (a.id < b.id)
                {
                    return -1;
                }
                if (a.id > b.id)
                {
                    return 1;
                }

                // 同じ敵なら弱点を先に
                if (a.weak > b.weak)
                {
                    return -1;
                }
                if (a.weak < b.weak)
                {
                    return 1;
                }
                return 0;
            });

            bool FirstFlg = false;
            int GetTekiID = 0;
            for (int fCnt = 0; fCnt < WeakTekiObjIDList.Count; fCnt++)
            {
                // An entry is skipped only when its enemy was already hit in this sweep; if the
                // first entry failed CheckDamageUkereru, GetTekiID was not updated and the next
                // zone of that enemy is still tried.
                if (fCnt != 0)
                {
                    if (GetTekiID == WeakTekiObjIDList[fCnt].id)
                    {
                        continue;
                    }
                }
                if (AtkTekiSc[WeakTekiObjIDList[fCnt].no].CheckDamageUkereru())
                {
                    if (WeakTekiObjIDList[fCnt].weak == 1)
                    {
                        PlayerAtkFunc(AtkTekiSc[WeakTekiObjIDList[fCnt].no], true, AtkTekiHitSc[WeakTekiObjIDList[fCnt].no].HitBai);
                        DrawWeak(AtkTekiHitSc[WeakTekiObjIDList[fCnt].no].gameObject);
                    }
                    else
                    {
                        PlayerAtkFunc(AtkTekiSc[WeakTekiObjIDList[fCnt].no], false, AtkTekiHitSc[WeakTekiObjIDList[fCnt].no].HitBai);
                    }
                    GetTekiID = WeakTekiObjIDList[fCnt].id;
                    FirstFlg = true;
                    AtkTekiIDList.Add(WeakTekiObjIDList[fCnt].id);
                }
            }
            //一回でも当たった時のみ攻撃アニメを出す。
            if (FirstFlg)
            {
                // At least one hit plays the attack animation and opens another 0.1 second window
                // for Update to re-sweep.
                ActionAtk();
                AtkStartFlg = true;
                //攻撃判定を連続でだせる時間
                AtkTrigCt = 0.1f;
            }
            else
            {
                // No accepted hit ends the chain.
                AtkTrigCt = 0;
                AtkStartFlg = false;
            }
        }
        else
        {
            AtkTrigCt = 0;
            AtkStartFlg = false;
        }
    }
    //プレイヤーの攻撃。
    void PlayerAtkFunc(TekiScript teki_sc, bool weak_flg, float bai)
    {
        // Computes one hit's damage, adds to the combo and passes the result to the enemy.
        float tCriticalBai = 1.0f;
        bool bigAtk = false;
        //チュートリアルにはクリティカルがない
        float ftRitu = Random.Range(0.0f, 100.0f);
        if (BattleMSc.TutoKind == EN_TUTORIAL_KIND.TUTO_NON)
        {
            // The critical chance is 5% plus the passive bonus, and it applies only outside
            // tutorials. A critical multiplies damage by 2 times the EN_CRITICAL_DAMAGE passive.
            float fctRitu = 5.0f + (float)(PDataMSc.Passive_Data[(int)EN_PASSIVE_KIND.EN_CRITICAL_KAKU]);
            // With an EN_CRITICAL_KAKU passive of 10 the chance is 15 percent, and an
            // EN_CRITICAL_DAMAGE passive of 1.0 makes a critical double damage.
            if (ftRitu < fctRitu)
            {
                tCriticalBai = 2.0f * (float)(PDataMSc.Passive_Data[(int)EN_PASSIVE_KIND.EN_CRITICAL_DAMAGE]);
                bigAtk = true;
            }
        }
        float wBai = 1.0f;
        if (weak_flg)
        {
            // A weak-zone hit uses the EN_WEAK_DAMAGE passive as its factor instead of 1.
            wBai = (float)(PDataMSc.Passive_Data[(int)EN_PASSIVE_KIND.EN_WEAK_DAMAGE]);
        }
        //攻撃値と、敵へのダメージ
        int fComboCnt = ComboCount;
        // Clamped to 499, the highest ComboBai index.
        if (fComboCnt > 499)
        {
            fComboCnt = 499;
        }
        double tAtkP;
        //コンボの加算率はここで加算する。
        if (fComboCnt == 0)
        {
            // Hit damage = Atk × hit-zone multiplier × critical factor × weak-spot factor × combo
            // multiplier. On the very first hit of a streak (count 0) the passive combo bonus in
            // EN_COMBO_UP is left out; from the second hit onward it is included.
            tAtkP = Atk * bai * tCriticalBai * wBai * ComboBai[fComboCnt];
        }
        else
        {
            // Example: Atk 100, bai 1.2, no critical, not weak, count 9 and an EN_COMBO_UP of 1.1
            // give 100 × 1.2 × 1.1 × 1.05 = 138.6.
            tAtkP = Atk * bai * tCriticalBai * PDataMSc.Passive_Data[(int)EN_PASSIVE_KIND.EN_COMBO_UP] * wBai * ComboBai[fComboCnt];
        }
        //コンボ無敵中は攻撃力半分
        if (ComboMutekiFlg)
        {
            tAtkP *= 0.5f;
        }
        // The count goes up after damage is computed, so each hit uses the count from before it.
        AddComboNum();
        //敵へのダメージ処理
        teki_sc.PlayerAtkHitOn(tAtkP, AtkKeisuu, weak_flg, bigAtk);
    }
    //コンボの途切れ判定
    public void ClearComboNum()
    {
        // Resets the count and the display.
        ComboCount = 0;
        ComboSc.ClearComboView();
    }
    //コンボの加算の処理
    public void AddComboNum()
    {
        // After updating the display, reaching a combo threshold starts the combo state.
        ComboCount++;
        ComboSc.ComboCtChange(ComboCount);
        int fComboAction = CheckComboAction();
        if (fComboAction != 0)
        {
            //コンボアクションしていく。
            StartComboAction(fComboAction);
        }

    }
    public float GetComboTimePassive()
    {
        // Raw EN_COMBO_TIME passive value.
        return (float)PDataMSc.Passive_Data[(int)EN_PASSIVE_KIND.EN_COMBO_TIME];
    }
    void StartComboAction(int cno)
    {
        StartCoroutine(StartComboStartCoroutine(cno));
    }
    /// <summary>
    /// Starts the combo state: plays the cut-in, disables AtariObj, refills jumps, grays the
    /// background, and after a short pause sets the timed countdown.
    /// </summary>
    IEnumerator StartComboStartCoroutine(int cno)
    {
        SoundManager.Instance.PlaySE(EN_SE_SYSTEM.SE_COMBO);
        ComboSc.SetTextView(ComboCount);
        //無敵オンオフ
        AtariObj.SetActive(false);
        ComboMutekiFlg = true;
        //無敵時間は無限大
        ComboMutekiCt = 99;
        ComboHaikeiGrayFlg = true;
        BattleMSc.AreaMSc.BackSprtieGrayOnOff(true);
        //カットインの処理
        CutInAnimator.gameObject.SetActive(true);
        CutInAnimator.Play("Init", 0, 0);
        ComboMutekiParticle.Play();
        JumpCt = MaxJumpCt;
        DrawJumpCount();
        yield return null;
        //他の演算を待つためにnullを挟む。
        //カットインとポーズを挟む
        Time.timeScale = 0.1f;
        yield return new WaitForSeconds(0.1f);
        //ライトつける
        BattleMSc.JumpLightOnOff(true);
        //スロー中ならスローのまま
        if (SlowHaikeiGrayFlg)
        {
            Time.timeScale = 0.1f;
        }
        else
        {
            Time.timeScale = 1.0f;
        }
        CutInAnimator.gameObject.SetActive(false);
        ////無敵時間のカウントをスタート。
        ComboMutekiBase = ComboMutekiTime[cno - 1];
        ComboMutekiCt = ComboMutekiBase;
        MutekiBarObj.SetActive(true);
        DrawComboMutekiBar();
    }
    //無敵バーの表示
    void DrawComboMutekiBar()
    {
        // 1 when the state starts, falling to 0 as ComboMutekiCt runs out.
        MutekiBarImage.fillAmount = ComboMutekiCt / ComboMutekiBase; ;
    }
    //プレイヤーの無敵コンボの種類
    int CheckComboAction()
    {
        // Fires only when the count equals 50, 150, 300 or 500 exactly and the matching item level
        // is above 0; ClearComboNum resets the count, so it can fire again in a later combo.
        if (ComboCount == 50 && PDataMSc.GameData.ItemLv[(int)(EN_ITEM_KIND.EN_COMBO_LV1_ACTION)] > 0)
        {
            return 1;
        }
        else if (ComboCount == 150 && PDataMSc.GameData.ItemLv[(int)(EN_ITEM_KIND.EN_COMBO_LV2_ACTION)] > 0)
        {
            return 2;
        }
        else if (ComboCount == 300 && PDataMSc.GameData.ItemLv[(int)(EN_ITEM_KIND.EN_COMBO_LV3_ACTION)] > 0)
        {
            return 3;
        }
        else if (ComboCount == 500 && PDataMSc.GameData.ItemLv[(int)(EN_ITEM_KIND.EN_COMBO_LV4_ACTION)] > 0)
        {
            return 4;
        }
        return 0;
    }
    /// <summary>
    /// Current combo count.
    /// </summary>
    public int GetComboCount()
    {
        return ComboCount;
    }
    public float GetComboBai(int hit_num)
    {
        // hit_num counts from 1, so hit 10 reads index 9 (1.05) times EN_COMBO_UP; unlike
        // PlayerAtkFunc, the passive is always applied here.
        hit_num--;
        if (hit_num > 499)
        {
            hit_num = 499;
        }
        float bai = ComboBai[hit_num] * (float)(PDataMSc.Passive_Data[(int)EN_PASSIVE_KIND.EN_COMBO_UP]);
        return bai;
    }
}
