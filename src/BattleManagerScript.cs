/*
 * Runs one battle scene from loading an area to handing off to the result scene. Awake and Start
 * read saved player data, build enemy position grids, prewarm object pools and reset score and
 * tutorial state. Update then drives the opening sequence through GameStatus (area load, first
 * wave, fade, optional story, wave banner) while AreaStartFlg is set. After that, NextStage either
 * moves to the next local stage or ends the area, and GameOverFunc writes results and drops into
 * the shared PlayerDataManagerScript, saves, and loads ResultScene. Most members share GameStatus,
 * StageNo/LocalStageNo and the paired score fields.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Coordinates the battle. Many guards compare GameStatus with &gt;= GAMEOVER, so they depend on
/// the enum order: any state ordered at or after GAMEOVER counts as finished.
/// </summary>
public class BattleManagerScript : MonoBehaviour
{
    //クエスト処理で使用する変数のデータ宣言
    [SerializeField] TextMeshProUGUI ScoreText;

    [SerializeField]
    private Camera MainCamera = null;

    /// <summary>
    /// Holds the current camera shake so a new shake can kill it first and reset the camera.
    /// </summary>
    private Tweener ShakeTweener;

    private AsyncOperation Async;



    public PlayerScript PlayerSc;

    [SerializeField] GameObject DamageImageObj;

    /// <summary>
    /// Counts damage flashes still running; the damage image is hidden only when this returns to 0.
    /// </summary>
    private int DamageOnCt;

    public GameObject GameOverObj;

    public GameObject ClearAnimeObj;


    [HideInInspector]
    public EN_GAME_STATUS GameStatus;

    /// <summary>
    /// GameStatus saved by Pause and restored by UnPause.
    /// </summary>
    private EN_GAME_STATUS _statusBeforePause;

    /// <summary>
    /// Time.timeScale saved at pause time, so resuming restores that speed rather than assuming 1.
    /// </summary>
    float PauseTimeScale = 0;


    [HideInInspector]
    public AreaManagerScript AreaMSc;

    /// <summary>
    /// While true, Update runs the area-opening state machine; WaveStartCoroutine clears it after
    /// the first wave banner.
    /// </summary>
    bool AreaStartFlg;

    [HideInInspector]
    public int StageNo;

    [HideInInspector]
    private int AreaNo;

    [HideInInspector]
    public int LocalStageNo;

    [SerializeField] FadeCanvasScript FadeSc;

    [HideInInspector]
    public PlayerDataManagerScript PDataMSc;


    /// <summary>
    /// Displayed score. ChNowPoints is kept equal to NowPoints + 101, and each check restores
    /// NowPoints from ChNowPoints when the two disagree.
    /// </summary>
    ulong NowPoints;
    ulong ChNowPoints;


    public TakaraScript[] TakaraSc;
    /// <summary>
    /// Up to three items won this battle, one per treasure slot; GetDropSkin turns them into saved
    /// items or tickets.
    /// </summary>
    EN_ITEM_KIND[] DropSkin;
    /// <summary>
    /// Number of filled DropSkin/TakaraSc slots; CheckTakaraDrop stops adding at 3.
    /// </summary>
    [HideInInspector]
    public int TakaraCt;


    [HideInInspector]
    public Vector3[] TekiInitPos;

    [HideInInspector]
    public Vector3[] TekiBasePos;

    [HideInInspector]
    public EN_DOUGAKOUKOKU_KIND KoukokuKouka = EN_DOUGAKOUKOKU_KIND.NON;

    [SerializeField]
    TextMeshProUGUI PlayerLvLabel = null;

    [SerializeField]
    Image ExpBarImage = null;

    [SerializeField]
    GameObject PlayerLvObj = null;

    [SerializeField]
    GameObject PlayerLvMaxObj = null;

    string[] AreaName;

    /// <summary>
    /// When true, the next step may start the wave without waiting for a story dialog.
    /// </summary>
    private bool StoryOKFlg;

    [SerializeField]
    private GameObject PreStoryObj = null;

    [SerializeField]
    private GameObject DialogCanvasObj = null;

    [SerializeField]
    private GameObject UICanvasObj = null;

    [SerializeField]
    private GameObject PrePauseObj = null;

    GameObject AreaGameObj = null;

    [SerializeField]
    Animator WaveAnimator = null;

    [SerializeField]
    Animator LevelUpAnimator = null;

    [SerializeField]
    Image JumpTextLightImage = null;

    [SerializeField]
    Image JumpBarLightImage = null;

    [SerializeField]
    Image ExpBarLightImage = null;

    [SerializeField]
    GameObject ExpHpPowerUpTextObj = null;

    [SerializeField]
    WarrningScript WarrningSc = null;

    public GameObject[] PreTamasiiBase;
    public GameObject[] PrePoolObj;
    [HideInInspector]
    public PoolScript[] PlayerPoolObj;


    /// <summary>
    /// Counters that rotate the ground damage and death effects through three pool slots each.
    /// </summary>
    int TekiDamageNum = 0;
    int TekiDieNum = 0;


    /// <summary>
    /// Set true whenever play resumes from pause and reset to false in Start.
    /// </summary>
    [HideInInspector]
    public bool PauseWaitFlg;


    [HideInInspector]
    public EN_TUTORIAL_KIND TutoKind;


    public GameObject PreTutorial;


    TutorialScript TutorialSc;


    public GameObject AutoScaleObj;



    /// <summary>
    /// Awake captures the saved state before Start runs. AreaName has 60 entries, so a selected
    /// area index has to be 0 to 59 for the Resources.Load in Update.
    /// </summary>
    void Awake()
    {
        AreaName = new string[]{
            "Area1Obj",
            "Area2Obj",
            "Area3Obj",
            "Area4Obj",
            "Area5Obj",
            "Area6Obj",
            "Area7Obj",
            "Area8Obj",
            "Area9Obj",
            "Area10Obj",
            "Area11Obj",
            "Area12Obj",
            "Area13Obj",
            "Area14Obj",
            "Area15Obj",
            "Area16Obj",
            "Area17Obj",
            "Area18Obj",
            "Area19Obj",
            "Area20Obj",
            "Area21Obj",
            "Area22Obj",
            "Area23Obj",
            "Area24Obj",
            "Area25Obj",
            "Area26Obj",
            "Area27Obj",
            "Area28Obj",
            "Area29Obj",
            "Area30Obj",
            "Area31Obj",
            "Area32Obj",
            "Area33Obj",
            "Area34Obj",
            "Area35Obj",
            "Area36Obj",
            "Area37Obj",
            "Area38Obj",
            "Area39Obj",
            "Area40Obj",
            "Area41Obj",
            "Area42Obj",
            "Area43Obj",
            "Area44Obj",
            "Area45Obj",
            "Area46Obj",
            "Area47Obj",
            "Area48Obj",
            "Area49Obj",
            "Area50Obj",
            "Area51Obj",
            "Area52Obj",
            "Area53Obj",
            "Area54Obj",
            "Area55Obj",
            "Area56Obj",
            "Area57Obj",
            "Area58Obj",
            "Area59Obj",
            "Area60Obj",
        };

        TekiDamageNum = 0;
        TekiDieNum = 0;

        // 60fps設定
        Application.targetFrameRate = 60;

        // The player data singleton must exist before this scene; later code reads it without null
        // checks.
        PDataMSc = SingletonMonoBehaviour<PlayerDataManagerScript>.Instance;


        StoryOKFlg = false;
        PDataMSc.SetPassiveData();


        // Copies the pending boost kind here, before Start clears the saved value, so it applies
        // to this battle only.
        KoukokuKouka = PDataMSc.GameData.NextBattleKoukokuKind;
	}

    // Start is called before the first frame update
    void Start()
    {
        SingletonMonoBehaviour<AdManager>.Instance.HideBanner();
        
        
        // Enemy position tables are built first so they exist before any area or wave is spawned.
        MakeTekiPos();

        SingletonMonoBehaviour<AdManager>.Instance.HideCustomBanner();
        SingletonMonoBehaviour<AdManager>.Instance.KakinDialogFlg = false;
       
        FadeSc.gameObject.SetActive(true);

        DamageOnCt = 0;

        DOTween.defaultEaseType = Ease.Linear;

        PauseWaitFlg = false;
        
        AreaStartFlg = true;

        // check is false because both score fields start at 0; with the check on, 0 - 101 wraps to
        // a huge ulong and would log a false mismatch.
        SetPoints(0u, false);

        // Pool setup reads KoukokuKouka, which Awake has already set.
        SetPoolData();

        // Consumes the saved boost and saves at once, so leaving and reopening the battle does not
        // apply it again.
        if (PDataMSc.GameData.NextBattleKoukokuKind != EN_DOUGAKOUKOKU_KIND.NON)
        {
            PDataMSc.GameData.NextBattleKoukokuKind = EN_DOUGAKOUKOKU_KIND.NON;
            PDataMSc.SaveData();
        }

        if (KoukokuKouka != EN_DOUGAKOUKOKU_KIND.NON)
        {
            ExpHpPowerUpTextObj.SetActive(true);
        }
        else
        {
            ExpHpPowerUpTextObj.SetActive(false);
        }


        // Each area holds three stages, so StageNo is the global stage index, e.g. area 2 starts
        // at StageNo 6; LocalStageNo counts stages inside the area.
        AreaNo = PDataMSc.SelectArea;

        StageNo = AreaNo * 3;   //ステージの数は３エリア辺り３マップなので、３倍数する。
        LocalStageNo = 0;
        

        // Three slots, all empty at start, match the three-treasure limit in CheckTakaraDrop.
        DropSkin = new EN_ITEM_KIND[3];

        for (int i = 0; i < 3; i++)
        {
            DropSkin[i] = EN_ITEM_KIND.EN_NON_ITEM;
        }

        TakaraCt = 0;



        // A TutorialSt of 0 marks the first tutorial battle; TutoFuncStart creates the tutorial UI
        // only in that case.
        if (PDataMSc.GameData.TutorialSt == 0)
        {
            TutoKind = EN_TUTORIAL_KIND.TUTO_AUTO1_START;
        }
        else
        {
            TutoKind = EN_TUTORIAL_KIND.TUTO_NON;
        }

      


        GameStatus = EN_GAME_STATUS.INIT;
    }

    // Update is called once per frame
    void Update()
    {
        // Each branch moves GameStatus one step, so the steps run on different frames; DATA_READ
        // is left here for other code to advance to WAVE_JYUNBI.
        if (AreaStartFlg == true)
        {

            if (GameStatus == EN_GAME_STATUS.INIT)
            {
                // Loads the area prefab named by index; AreaNo outside 0 to 59 would throw here.
                AreaGameObj = Instantiate(Resources.Load(AreaName[AreaNo]) as GameObject);

                AreaGameObj.transform.localPosition = Vector3.zero;
                // Assigning transform.parent keeps the world position, so the area stays at the
                // origin set just above; scale is set after parenting.
                AreaGameObj.transform.parent = AutoScaleObj.transform;
                AreaGameObj.transform.localScale = Vector3.one;


                AreaMSc = AreaGameObj.GetComponent<AreaManagerScript>();

                GameStatus = EN_GAME_STATUS.DATA_READ;

                PlayerSc.SetPlayerInitPos();

                

            }
            else if (GameStatus == EN_GAME_STATUS.WAVE_JYUNBI)
            {
                // The first wave of the area is started here; WaveStartCoroutine starts later
                // waves itself and only clears AreaStartFlg for LocalStageNo 0.
                AreaMSc.StartWave(0, LocalStageNo);


                // A TutorialSt of -1 means the tutorial is finished. In that case battle music
                // starts and no story is shown; otherwise a story may be shown first.
                if (SingletonMonoBehaviour<PlayerDataManagerScript>.Instance.GameData.TutorialSt == -1)
                {
                    SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(EN_BGM_KIND.BGM_BATTLE);

                    SingletonMonoBehaviour<SoundManager>.Instance.SoundMute(SingletonMonoBehaviour<PlayerDataManagerScript>.Instance.GameData.SoundMute);

                    StoryOKFlg = true;
                }
                else
                {
                    //ストーリー表示
                    CreateStory();

                    StoryOKFlg = false;
                }

                // FadeOutEnd moves FADE to DATA_OK when the fade finishes.
                FadeSc.FadeOut(FadeOutEnd);

                GameStatus = EN_GAME_STATUS.FADE;
                
            }
            else if (GameStatus == EN_GAME_STATUS.DATA_OK)
            {

                // Without a story the wave banner starts now. Otherwise time is frozen and the
                // story dialog runs until StoryEnd is called.
                if (StoryOKFlg == true)
                {
                    GameStatus = EN_GAME_STATUS.STAGE_TEXT;
                    WaveStartAnime(0);
                }
                else
                {
                    // Freezes game time while the story dialog is open; STORY_END or StoryEnd sets
                    // it back to 1.
                    Time.timeScale = 0;

                    GameStatus = EN_GAME_STATUS.STORY;
                }
            }
            else if(GameStatus == EN_GAME_STATUS.STORY_END)
            {
                // Reached after StoryEndWaitCoroutine sets STORY_END one frame after the tutorial
                // story closes.
                if (StoryOKFlg == true)
                {

                    Time.timeScale = 1;

                    TutoFuncStart();


                    SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(EN_BGM_KIND.BGM_BATTLE);

                    GameStatus = EN_GAME_STATUS.STAGE_TEXT;
                    WaveStartAnime(0);
                    StoryOKFlg = false;



                    // Releases the story's assets before play starts; collecting twice around
                    // WaitForPendingFinalizers also frees objects released by finalizers.
                    Resources.UnloadUnusedAssets();
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();


                }
            }

        }
    }


    /// <summary>
    /// Only TUTO_AUTO1_START creates the tutorial object. The END1 and END2 branches reuse
    /// TutorialSc, so they need that earlier creation in this scene.
    /// </summary>
    public void TutoFuncStart()
    {
        if (TutoKind == EN_TUTORIAL_KIND.TUTO_AUTO1_START)
        {
            TutorialSc = Instantiate(PreTutorial, DialogCanvasObj.transform).GetComponent<TutorialScript>();
            TutorialSc.StartTutorial1(this);
        }
        else if (TutoKind == EN_TUTORIAL_KIND.TUTO_END1)
        {
            TutorialSc.TutoImageDialog();
        }
        else if (TutoKind == EN_TUTORIAL_KIND.TUTO_END2)
        {

            TutorialSc.TutoImageDialog();
        }

    }

    public void TapPlayer()
    {
        PlayerSc.TouchEndFunc(true, true);
    }

    public void TutoManual1()
    {
        TutoKind = EN_TUTORIAL_KIND.TUTO_MANUAL1;
    }

    public void TutoManual2()
    {
        TutoKind = EN_TUTORIAL_KIND.TUTO_MANUAL2;
    }


    /// <summary>
    /// Called on a wave change; moves each manual tutorial step to its end state and tells the
    /// tutorial object which part ended.
    /// </summary>
    public void TutoWaveChange()
    {
        if (TutoKind == EN_TUTORIAL_KIND.TUTO_MANUAL1)
        {
            TutoKind = EN_TUTORIAL_KIND.TUTO_END1;

            TutorialSc.Tuto1EndFunc();
        }
        else if (TutoKind == EN_TUTORIAL_KIND.TUTO_MANUAL2)
        {
            TutoKind = EN_TUTORIAL_KIND.TUTO_END2;

            TutorialSc.Tuto2EndFunc();
        }
    }

    /// <summary>
    /// Player touch is blocked during the automatic and ending tutorial steps and allowed in every
    /// other state.
    /// </summary>
    public bool GetPlayerTouch()
    {
        if (TutoKind == EN_TUTORIAL_KIND.TUTO_AUTO1_START || TutoKind == EN_TUTORIAL_KIND.TUTO_END1 || TutoKind == EN_TUTORIAL_KIND.TUTO_AUTO2_START || TutoKind == EN_TUTORIAL_KIND.TUTO_END2)
        {
            return false;
        }


        return true;
    }


    public void StopButtonOn()
    {
        Debug.Log("ストップだよGameStatus = " + GameStatus);
        
        // The stop button pauses only during normal play, not during fades, stories, banners or
        // after the game ends.
        if (GameStatus == EN_GAME_STATUS.RUN)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK);
            Pause();
        }
    }

   
    /// <summary>
    /// Toggles on Time.timeScale, not on GameStatus: any call while time is frozen, including
    /// during a story, resumes instead. pause_view false pauses without opening the pause dialog.
    /// </summary>
    public void Pause(bool pause_view = true)
    {
        //停止中でなかったなら停止

        if (Time.timeScale > 0)
        {

            // The previous time scale must be saved before zeroing it so UnPause can restore it.
            PauseTimeScale = Time.timeScale;
            Time.timeScale = 0;


            // The status is saved before it is replaced by PAUSE, so UnPause returns to the exact
            // prior state.
            _statusBeforePause = GameStatus;


            //オブジェクトを表示
            GameStatus = EN_GAME_STATUS.PAUSE;

            Debug.Log("Pause On");


            if (pause_view == true)
            {
                Instantiate(PrePauseObj, DialogCanvasObj.transform);
            }
        }
        //停止中なら再生
        else
        {
            UnPause();
            Debug.Log("UnPause");
        }
    }

    /// <summary>
    /// Restores the time scale and status saved by Pause and sets PauseWaitFlg.
    /// </summary>
    void UnPause()
    {
        PauseWaitFlg = true;


        Time.timeScale = PauseTimeScale;
        GameStatus = _statusBeforePause;
    }


    /// <summary>
    /// Opens the story dialog for StageNo. If SetStoryData returns false there is no story to show,
    /// so the dialog is destroyed at once and play can go straight to the stage banner.
    /// </summary>
    void CreateStory()
    {

        GameObject TmpObj = Instantiate(PreStoryObj, DialogCanvasObj.transform);
        // StageNo is passed twice and the final true is an argument of StageStartStoryScript,
        // whose meaning is not shown in this class.
        bool TmpStoryFlg = TmpObj.GetComponent<StageStartStoryScript>().SetStoryData(StageNo, StageNo, gameObject, true);

        if (TmpStoryFlg == false)
        {
            Destroy(TmpObj);

            StoryOKFlg = true;
            GameStatus = EN_GAME_STATUS.STAGE_TEXT;
        }
        else
        {
            SingletonMonoBehaviour<SoundManager>.Instance.SoundMute(SingletonMonoBehaviour<PlayerDataManagerScript>.Instance.GameData.SoundMute);
            SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(EN_BGM_KIND.BGM_STORY);
        }
    }


    /// <summary>
    /// Called when a story dialog closes. For StageNo 0 the end is postponed one frame and finished
    /// by Update's STORY_END branch, which also starts the tutorial; other stages resume here
    /// directly.
    /// </summary>
    public void StoryEnd()
    {

        // The original note says the one-frame wait avoids a timing problem with removing the
        // story data.
        if (StageNo == 0)
        {
            //チュートリアルの時は、１フレーム待つ。ストーリーデータ削除のタイミングのバグを避ける
            StartCoroutine(StoryEndWaitCoroutine());
        }
        else
        {
            Time.timeScale = 1;

            
            SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(EN_BGM_KIND.BGM_BATTLE);

            Resources.UnloadUnusedAssets();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();


            GameStatus = EN_GAME_STATUS.STAGE_TEXT;
            WaveStartAnime(LocalStageNo);

        }

    }

    /// <summary>
    /// After one frame, hands control back to Update; this works because AreaStartFlg is still true
    /// until the first wave banner ends.
    /// </summary>
    IEnumerator StoryEndWaitCoroutine()
    {
        yield return null;

        StoryOKFlg = true;
        GameStatus = EN_GAME_STATUS.STORY_END;
    }


    /// <summary>
    /// Builds one pool per EN_POOL_OBJ slot and then prewarms them. The index of each pool is
    /// fixed, and code such as DrawKabeEffect and GetTekiDamageObj relies on it. The three numeric
    /// arguments are passed through to PoolScript.GetObjectPool as they stand.
    /// </summary>
    void SetPoolData()
    {
        Debug.LogWarning("SetPoolData");

        PlayerPoolObj = new PoolScript[(int)EN_POOL_OBJ.POOL_MAX_COUNT];
        PlayerPoolObj[0] = PoolScript.GetObjectPool(PrePoolObj[0], 10, 5, 30);
        PlayerPoolObj[1] = PoolScript.GetObjectPool(PrePoolObj[1], 40, 30, 30);
        PlayerPoolObj[2] = PoolScript.GetObjectPool(PrePoolObj[2], 50, 20, 30);
        PlayerPoolObj[3] = PoolScript.GetObjectPool(PrePoolObj[3], 40, 20, 30);
        PlayerPoolObj[4] = PoolScript.GetObjectPool(PrePoolObj[4], 40, 30, 30);
        PlayerPoolObj[5] = PoolScript.GetObjectPool(PrePoolObj[5], 40, 30, 30);
        PlayerPoolObj[6] = PoolScript.GetObjectPool(PrePoolObj[6], 40, 30, 30);
        PlayerPoolObj[7] = PoolScript.GetObjectPool(PrePoolObj[7], 40, 30, 30);
        PlayerPoolObj[8] = PoolScript.GetObjectPool(PrePoolObj[8], 40, 30, 30);
        PlayerPoolObj[9] = PoolScript.GetObjectPool(PrePoolObj[9], 40, 30, 30);
        PlayerPoolObj[10] = PoolScript.GetObjectPool(PrePoolObj[10], 10, 5, 30);
        PlayerPoolObj[11] = PoolScript.GetObjectPool(PrePoolObj[11], 30, 10, 30);
        PlayerPoolObj[12] = PoolScript.GetObjectPool(PrePoolObj[12], 30, 10, 30);
        PlayerPoolObj[13] = PoolScript.GetObjectPool(PrePoolObj[13], 30, 10, 30);
        PlayerPoolObj[14] = PoolScript.GetObjectPool(PrePoolObj[14], 40, 20, 30);


        // Slots 15 to 17 differ with the boost: without it they use PreTamasiiBase 0, 1 and 2,
        // with it 1, 3 and 4.
        if (KoukokuKouka == EN_DOUGAKOUKOKU_KIND.NON)
        {
            PlayerPoolObj[15] = PoolScript.GetObjectPool(PreTamasiiBase[0], 30, 20, 30);
            PlayerPoolObj[16] = PoolScript.GetObjectPool(PreTamasiiBase[1], 20, 10, 30);
            PlayerPoolObj[17] = PoolScript.GetObjectPool(PreTamasiiBase[2], 10, 5, 30);
        }
        else
        {
            PlayerPoolObj[15] = PoolScript.GetObjectPool(PreTamasiiBase[1], 30, 20, 30);
            PlayerPoolObj[16] = PoolScript.GetObjectPool(PreTamasiiBase[3], 20, 10, 30);
            PlayerPoolObj[17] = PoolScript.GetObjectPool(PreTamasiiBase[4], 10, 5, 30);
        }


        //プールの生成
        Vector3 Pos = new Vector3(-20, -20, 0);
        // The loops below take instances from the pools and park them at (-20, -20, 0) during
        // setup. Counts per pool: 5 for 0, 10 and 17; 20 for 2, 3, 14 and 15; 30 for 1 and 4 to 9;
        // 10 for 11 to 13 and 16.
        GameObject TmpObj;
        GameObject TmpObj1;
        GameObject TmpObj17;

        for (int i = 0; i < 5; ++i)
        {
            TmpObj = PlayerPoolObj[0].GetInstance();
            TmpObj.transform.position = Pos;

            TmpObj = PlayerPoolObj[10].GetInstance();
            TmpObj.transform.position = Pos;
            TmpObj.GetComponent<UnEnableTimeScript>().NextDisabele();

            TmpObj17 = PlayerPoolObj[17].GetInstance();
            TmpObj17.transform.position = Pos;
        }


        for (int i = 0; i < 20; ++i)
        {
            TmpObj = PlayerPoolObj[2].GetInstance();
            TmpObj.transform.position = Pos;

            TmpObj1 = PlayerPoolObj[3].GetInstance();
            TmpObj1.transform.position = Pos;

            GameObject TmpObj14 = PlayerPoolObj[14].GetInstance();
            TmpObj14.transform.position = Pos;

            GameObject TmpObj15 = PlayerPoolObj[15].GetInstance();
            TmpObj15.transform.position = Pos;



        }

        for (int i = 0; i < 30; ++i)
        {
            TmpObj = PlayerPoolObj[4].GetInstance();
            TmpObj.transform.position = Pos;
            TmpObj.GetComponent<UnEnableTimeScript>().NextDisabele();

            TmpObj1 = PlayerPoolObj[5].GetInstance();
            TmpObj1.transform.position = Pos;
            TmpObj1.GetComponent<UnEnableTimeScript>().NextDisabele();

            GameObject TmpObj2 = PlayerPoolObj[6].GetInstance();
            TmpObj2.transform.position = Pos;
            TmpObj2.GetComponent<UnEnableTimeScript>().NextDisabele();

            GameObject TmpObj3 = PlayerPoolObj[7].GetInstance();
            TmpObj3.transform.position = Pos;
            TmpObj3.GetComponent<UnEnableTimeScript>().NextDisabele();

            GameObject TmpObj4 = PlayerPoolObj[8].GetInstance();
            TmpObj4.transform.position = Pos;
            TmpObj4.GetComponent<UnEnableTimeScript>().NextDisabele();

            GameObject TmpObj5 = PlayerPoolObj[9].GetInstance();
            TmpObj5.transform.position = Pos;
            TmpObj5.GetComponent<UnEnableTimeScript>().NextDisabele();

            GameObject TmpObj12 = PlayerPoolObj[1].GetInstance();
            TmpObj12.transform.position = Pos;

        }

        for (int i = 0; i < 10; ++i)
        {
            TmpObj = PlayerPoolObj[11].GetInstance();
            TmpObj.transform.position = Pos;
            TmpObj.GetComponent<UnEnableTimeScript>().NextDisabele();

            TmpObj1 = PlayerPoolObj[12].GetInstance();
            TmpObj1.transform.position = Pos;
            TmpObj1.GetComponent<UnEnableTimeScript>().NextDisabele();

            GameObject TmpObj2 = PlayerPoolObj[13].GetInstance();
            TmpObj2.transform.position = Pos;
            TmpObj2.GetComponent<UnEnableTimeScript>().NextDisabele();


            GameObject TmpObj16 = PlayerPoolObj[16].GetInstance();
            TmpObj16.transform.position = Pos;

        }



    }



    public void DamageDraw()
    {
        StartCoroutine(DamageDrawCoroutine());
    }


    /// <summary>
    /// Overlapping hits share one image: hits at 0.0 s and 0.3 s raise the counter to 2. At 0.5 s
    /// it falls to 1 and the image stays, and at 0.8 s it reaches 0 and the image is hidden.
    /// </summary>
    private IEnumerator DamageDrawCoroutine()
    {
        DamageImageObj.SetActive(true);

        DamageOnCt++;

        // Uses scaled time, so while paused the flash does not expire.
        yield return new WaitForSeconds(0.5f);

        DamageOnCt--;

        if (DamageOnCt == 0)
        {
            DamageImageObj.SetActive(false);
        }


    }


    /// <summary>
    /// Light camera shake: 0.2 s, strength 0.1, vibrato 1. CameraYurasu_2 is the stronger 0.3 s,
    /// 0.2 version.
    /// </summary>
    public void CameraYurasu_1()
    {
        //以前のシェイクを止めて位置を初期値に戻して
        if (ShakeTweener != null && ShakeTweener.IsPlaying())
        {
            // The shake is relative, so killing the old tween mid-shake would leave an offset;
            // resetting to zero before the new shake keeps offsets from piling up.
            ShakeTweener.Kill();
            MainCamera.transform.position = Vector3.zero;
        }

        //新たにシェイクさせる
        ShakeTweener = MainCamera.DOShakePosition(0.2f, 0.1f, 1).SetRelative();
    }

    public void CameraYurasu_2()
    {
        //以前のシェイクを止めて位置を初期値に戻して
        if (ShakeTweener != null && ShakeTweener.IsPlaying())
        {
            ShakeTweener.Kill();
            MainCamera.transform.position = Vector3.zero;
        }

        //新たにシェイクさせる
        ShakeTweener = MainCamera.DOShakePosition(0.3f, 0.2f, 1).SetRelative();
    }



    public void NextStage()
    {
        StartCoroutine(StageChangeCoroutine());
    }

    /// <summary>
    /// Runs once per stage end. The RUN_END check turns a second call into an error log, and
    /// finished states are ignored.
    /// </summary>
    IEnumerator StageChangeCoroutine()
    {

        if (GameStatus >= EN_GAME_STATUS.GAMEOVER)
        {
            yield break;
        }

        if (GameStatus == EN_GAME_STATUS.RUN_END)
        {
            Debug.LogError("ステージチェンジが２回来た。");
            yield break;
        }

        GameStatus = EN_GAME_STATUS.RUN_END;


        // The area is over when no next local stage exists. With three stage datas, LocalStageNo 2
        // gives 3 >= 3 and the area is cleared.
        if (LocalStageNo + 1 >= AreaMSc.StageDatas.Length)
        {

            //ゲームクリア
            StageNo++;

            // StageNo has already been advanced, so this is true only when this clear goes past
            // the saved furthest stage, i.e. a first clear.
            if (PDataMSc.GameData.StageClearNo < StageNo)
            {
                PDataMSc.ResultNextAreaFlg = true;
                PDataMSc.GameData.ZenkaiSelectAreaNo = PDataMSc.SelectArea + 1;

                // Clamps the next selected area to 59, the last index in AreaName.
                if (PDataMSc.GameData.ZenkaiSelectAreaNo > 59)
                {
                    PDataMSc.GameData.ZenkaiSelectAreaNo = 59;
                }


                // StageNo values 120 and 180 set the result-scene flags. At 180 the next-area flag
                // is also turned off.
                if (StageNo == 120)
                {
                    Debug.Log("最後のストーリーだよ");

                    PDataMSc.ResultStoryEndFlg = true;
                }
                else
                {
                    PDataMSc.ResultStoryEndFlg = false;
                }

                if (StageNo == 180)
                {
                    PDataMSc.ResultStageEndFlg = true;
                    PDataMSc.ResultNextAreaFlg = false;
                }
                else
                {
                    PDataMSc.ResultStageEndFlg = false;
                }
            }
            else
            {
                PDataMSc.ResultStoryEndFlg = false;
                PDataMSc.ResultNextAreaFlg = false;
                PDataMSc.ResultStageEndFlg = false;
            }

            PlayerSc.BattleClear();
            GameOverFunc(true);
        }
        else
        {

            if (GameStatus >= EN_GAME_STATUS.GAMEOVER)
            {
                yield break;
            }


            // During tutorial steps 0 and 1, the first stage ends the battle as a clear instead of
            // moving to the next local stage.
            if (PDataMSc.GameData.TutorialSt == 0 && StageNo == 0 || (PDataMSc.GameData.TutorialSt == 1) && StageNo == 1)
            {
                StageNo++;
                Debug.Log("チュートリアル ステージ StageNo = " + StageNo);

                PDataMSc.ResultNextAreaFlg = false;
                PDataMSc.ResultStoryEndFlg = false;

                PlayerSc.BattleClear();
                GameOverFunc(true);
            }
            else
            {
                // Both counters advance together; WaveStartCoroutine starts the new local stage's
                // wave after the banner.
                StageNo++;
                LocalStageNo++;
                
                GameStatus = EN_GAME_STATUS.STAGE_TEXT;
                WaveStartAnime(LocalStageNo);

                yield return new WaitForSeconds(0.5f);
            }
        }
    }


    public void GameOver()
    {
         GameOverObj.SetActive(true);

        AreaMSc.NowWaveTekiMoveStop();


        GameOverFunc(false);

    }

    /// <summary>
    /// Shared end for clear and game over. It sets the final status, writes score, progress,
    /// counters and drops to player data, saves, and schedules ResultScene. A second call only logs
    /// an error.
    /// </summary>
    void GameOverFunc(bool area_clear)
    {
        if (GameStatus >= EN_GAME_STATUS.GAMEOVER)
        {
            Debug.LogError("ゲームオーバーが２回きてるよ。今までなら問題が起こっている");
            return;
        }
        

        if (area_clear == true)
        {
            GameStatus = EN_GAME_STATUS.GAMECLEAR;

            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_CLEAR);
        }
        else
        {
            GameStatus = EN_GAME_STATUS.GAMEOVER;

            SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(EN_BGM_KIND.BGM_GAMEOVER);

        }


        // Restores the score from its shadow copy before it is saved, using the same check as
        // AddPoints.
        if (NowPoints != ChNowPoints - 101)
        {
            Debug.LogError("ポイントが変だよ");
            NowPoints = ChNowPoints - 101;
        }

        if (PDataMSc.GameData.MaxPoint < (long)NowPoints)
        {
            PDataMSc.GameData.MaxPoint = (long)NowPoints;
        }

        // KonkaiClearStageNo gets StageNo after NextStage advanced it on a clear; on game over it
        // is still the current stage.
        PDataMSc.KonkaiPoint = (long)NowPoints;
        PDataMSc.KonkaiClearStageNo = StageNo;

        PDataMSc.AreaClearFlg = false;

        //チュートリアルは、プレイ回数にならない。君みとデバイスで認識するために
        if (PDataMSc.GameData.TutorialSt == 0)
        {
            // Tutorial progress steps 0 → 1 → 2 → -1, one step per finished battle. The ad counter
            // and AreaClearFlg are handled only once the tutorial is done.
            PDataMSc.GameData.TutorialSt = 1;
        }
        else if (PDataMSc.GameData.TutorialSt == 1)
        {
            PDataMSc.GameData.TutorialSt = 2;
        }
        else if (PDataMSc.GameData.TutorialSt == 2)
        {
            PDataMSc.GameData.TutorialSt = -1;
        }
        else
        {

            //クリア広告もカウントするように。広告が２回流れるのはＯＫ
            if (PDataMSc.GameData.ZenmenAdCt > 0)
            {
                // Counts down to 0 and stops there.
                PDataMSc.GameData.ZenmenAdCt--;
            }

            if (area_clear == true)
            {
                PDataMSc.AreaClearFlg = true;
            }


        }

        // PlayCt and ReviewCt change on every battle end, tutorial included; ReviewCt stops at 0.
        PDataMSc.GameData.PlayCt++;


        if (PDataMSc.GameData.ReviewCt > 0)
        {
            PDataMSc.GameData.ReviewCt--;
        }


        Analytics.CustomEvent("GameStatus", new Dictionary<string, object>()
            {
                { "PlayCt", PDataMSc.GameData.PlayCt },

             });

        // Drops are applied to player data before SaveData so they are stored with the result.
        GetDropSkin();



        PDataMSc.SaveData();

        // A clear waits 4 s before loading the result scene, a game over 2 s.
        if (area_clear == true)
        {
            ClearAnimeObj.SetActive(true);

            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_CLEAR);

            StartCoroutine(ChangeGameGamen("ResultScene", 4));
        }
        else
        {
             StartCoroutine(ChangeGameGamen("ResultScene", 2));
        }
       

    }


    /// <summary>
    /// Applies the three drop slots: a ticket adds one ticket, an item sets its new flag and is
    /// added, and an empty slot clears the flag. Each slot is copied to DropSkinData for the result
    /// scene.
    /// </summary>
    void GetDropSkin()
    {
        for (int i = 0; i < 3; ++i)
        {
            if (DropSkin[i] == EN_ITEM_KIND.EN_TICKET)
            {
                PDataMSc.NewSkinFlg[i] = false;
                PDataMSc.SetChTicket(1);
            }
            else if (DropSkin[i] != EN_ITEM_KIND.EN_NON_ITEM)
            {
                // ItemLv is checked before AddItemData, so NewSkinFlg is true only for an item not
                // owned before this battle.
                if (PDataMSc.GameData.ItemLv[(int)DropSkin[i]] == 0)
                {
                    PDataMSc.NewSkinFlg[i] = true;
                }
                else
                {
                    PDataMSc.NewSkinFlg[i] = false;
                }

                PDataMSc.AddItemData(DropSkin[i]);
            }
            else
            {
                PDataMSc.NewSkinFlg[i] = false;
            }

            PDataMSc.DropSkinData[i] = DropSkin[i];

        }

    }

    /// <summary>
    /// Picks at most one drop. A first clear of StageNo 0, 1 or 2 returns a fixed item. Otherwise
    /// one roll in [0, 100) is compared against running totals of kaku. The third entry gets the
    /// TAKARA_KAKU_UP passive added.
    /// </summary>
    EN_ITEM_KIND DropSkinData(EN_ITEM_KIND[] skin, float[] kaku, bool rare_flg = false)
    {
        EN_ITEM_KIND TmpDropSkin = EN_ITEM_KIND.EN_NON_ITEM;

        float tmp_rand = UnityEngine.Random.Range(0.0f, 100.0f);

        float tmp_kaku = 0;


        // Forced first-clear rewards: each returns its item if the player does not own it yet,
        // otherwise nothing and an error log.
        if (StageNo == 0 && PDataMSc.GameData.StageClearNo <= 0)
        {
            if (PDataMSc.GameData.ItemLv[(int)EN_ITEM_KIND.EN_COMBO_LV1_ACTION] == 0)
            {
                Debug.Log("ステージ1 の 宝");

                return EN_ITEM_KIND.EN_COMBO_LV1_ACTION;
            }
            else
            {
                Debug.LogError("通常ではあってはいけない。EN_COMBO_LV1_ACTION 持ってるよ");

                return EN_ITEM_KIND.EN_NON_ITEM;
            }
        }
        else if(StageNo == 1 && PDataMSc.GameData.StageClearNo <= 1)
        {

            Debug.Log("ステージ2のボスを初めて倒した時 PDataMSc.GameData.StageClearNo = " + PDataMSc.GameData.StageClearNo);

            if (PDataMSc.GameData.ItemLv[(int)EN_ITEM_KIND.EN_JUMPNUM_UP1] == 0)
            {
                Debug.Log("ステージ２を初クリアなので、必ず宝を落とすよ");

                return EN_ITEM_KIND.EN_JUMPNUM_UP1;
            }
            else
            {
                Debug.LogError("通常ではあってはいけない。EN_JUMPNUM_UP1 持ってるよ");

                return EN_ITEM_KIND.EN_NON_ITEM;
            }
        }
        else if (StageNo== 2 && PDataMSc.GameData.StageClearNo <= 2)
        {
            if (PDataMSc.GameData.ItemLv[(int)EN_ITEM_KIND.EN_ATK_UP1] == 0)
            {
                Debug.Log("ステージ3を初クリアなので、必ず宝を落とすよ");

                return EN_ITEM_KIND.EN_ATK_UP1;
            }
            else
            {
                Debug.LogError("通常ではあってはいけない。EN_ATK_UP1 持ってるよ");

                return EN_ITEM_KIND.EN_NON_ITEM;
            }
        }


        // With kaku {10, 20, 5} and a passive of 3, the thresholds are 10, 30 and 38; a roll of 33
        // picks entry 2, and a roll of 50 drops nothing.
        int tmp_ct = skin.Length;

        float tmp_kakuOne;

        for (int i = 0; i < tmp_ct; i++)
        {
            // An empty entry ends the table early.
            if (skin[i] == EN_ITEM_KIND.EN_NON_ITEM)
            {
                break;
            }


            

            if (i == 2)
            {
                tmp_kakuOne = kaku[i] + (float)PDataMSc.Passive_Data[(int)EN_PASSIVE_KIND.EN_TAKARA_KAKU_UP];
            }
            else
            {
                tmp_kakuOne = kaku[i];
            }

            tmp_kaku += tmp_kakuOne;

            // A running total of 0 or less stops the search, so a leading zero or negative chance
            // disables the rest of the table.
            if (tmp_kaku <= 0)
            {
                break;
            }

            if (tmp_rand < tmp_kaku)
            {
                if (skin[i] == EN_ITEM_KIND.EN_TICKET)
                {
                    TmpDropSkin = EN_ITEM_KIND.EN_TICKET;
                    break;
                }

                // An item already at its MaxLv from ExItemData is turned into a ticket, so a hit
                // always yields something.
                int max_lv = PDataMSc.ExItemData.param[(int)skin[i]].MaxLv;

                if (PDataMSc.GameData.ItemLv[(int)skin[i]] < max_lv)
                {
                    TmpDropSkin = skin[i];
                    break;
                }
                else
                {
                    TmpDropSkin = EN_ITEM_KIND.EN_TICKET;
                    break;
                }
            }
        }

        return TmpDropSkin;
    }


    

    /// <summary>
    /// Called with a world position; rolls a drop from this StageNo's row in ExStageTakaraData and,
    /// on a hit, fills the next slot and starts the matching TakaraSc at that position. After three
    /// drops further calls do nothing.
    /// </summary>
    public void CheckTakaraDrop(Vector3 pos, bool rare_flg = false)
    {
        EN_ITEM_KIND TmpDropSkin = EN_ITEM_KIND.EN_NON_ITEM;

        if (TakaraCt >= 3)
        {
            return;
        }


        

        TmpDropSkin = DropSkinData(PDataMSc.ExStageTakaraData.param[StageNo].DropItems, PDataMSc.ExStageTakaraData.param[StageNo].DropKaku);

        if (TmpDropSkin != EN_ITEM_KIND.EN_NON_ITEM)
        {
            DropSkin[TakaraCt] = TmpDropSkin;
            TakaraSc[TakaraCt].TakaraStart(pos);
            TakaraCt++;
        }

    }


    public void LevelUpDrawStart()
    {
        StartCoroutine(LevelUpDrawCoroutine());
    }

    /// <summary>
    /// Flashes the three highlight images white and fades them to transparent over 1 s, plays the
    /// level-up animator from its Init state, and hides everything after 1 s of scaled time.
    /// </summary>
    IEnumerator LevelUpDrawCoroutine()
    {
        JumpTextLightImage.gameObject.SetActive(true);
        JumpBarLightImage.gameObject.SetActive(true);
        ExpBarLightImage.gameObject.SetActive(true);

        JumpTextLightImage.color = Color.white;
        JumpBarLightImage.color = Color.white;
        ExpBarLightImage.color = Color.white;

        JumpTextLightImage.DOFade(0, 1);
        JumpBarLightImage.DOFade(0, 1);
        ExpBarLightImage.DOFade(0, 1);

        LevelUpAnimator.gameObject.SetActive(true);
        LevelUpAnimator.Play("Init");

        yield return new WaitForSeconds(1);

        LevelUpAnimator.gameObject.SetActive(false);
        JumpTextLightImage.gameObject.SetActive(false);
        JumpBarLightImage.gameObject.SetActive(false);
        ExpBarLightImage.gameObject.SetActive(false);
    }


    public void JumpLightOnOff(bool flg)
    {
        JumpTextLightImage.gameObject.SetActive(flg);
        JumpBarLightImage.gameObject.SetActive(flg);
        ExpBarLightImage.gameObject.SetActive(flg);
    }


    /// <summary>
    /// Places a pooled wall effect at the given x and y with z forced to 13. An empty pool is
    /// logged instead of throwing.
    /// </summary>
    public void DrawKabeEffect(Vector3 pos)
    {
        pos.z = 13f;

        GameObject TmpObj = PlayerPoolObj[(int)EN_POOL_OBJ.KABE_EFFECT].GetInstance();
        if (TmpObj != null)
        {
            TmpObj.transform.position = pos;
            TmpObj.transform.localRotation = Quaternion.identity;
        }
        else
        {
            Debug.LogError("壁演出のプール不足");
        }
    }

    public void WarrningStart()
    {
        WarrningSc.WarnningStart();
    }

    /// <summary>
    /// The animator WaveNo is LocalStageNo + 1, or + 11 with the boost, e.g. local stage 1 shows 2
    /// or 12.
    /// </summary>
    private void WaveStartAnime(int wno)
    {
        WaveAnimator.gameObject.SetActive(true);

        if (KoukokuKouka == EN_DOUGAKOUKOKU_KIND.NON)
        {
            WaveAnimator.SetInteger("WaveNo", wno + 1);
        }
        else
        {
            WaveAnimator.SetInteger("WaveNo", wno + 11);       //広告効果ありステージ
        }

        StartCoroutine(WaveStartCoroutine());


    }

    /// <summary>
    /// Ends the banner and starts play. For LocalStageNo 0 the wave was already started in Update,
    /// so here it only stops Update's opening state machine. Later stages start their wave here.
    /// </summary>
    private IEnumerator WaveStartCoroutine()
    {
        // Waits 1.2 s through TimeUtilsScript.WaitForSecondsIgnoreTimeScale before play begins.
        yield return StartCoroutine(TimeUtilsScript.WaitForSecondsIgnoreTimeScale(1.2f));

        if (LocalStageNo == 0)
        {
            AreaStartFlg = false;
        }
        else
        {
            AreaMSc.StartWave(0, LocalStageNo);
        }


        GameStatus = EN_GAME_STATUS.RUN;
        WaveAnimator.gameObject.SetActive(false);
        
    }



    /// <summary>
    /// Fills the enemy position tables on a seven-column grid with x values -2, -1.3333, -0.6666,
    /// 0, 0.6666, 1.3333 and 2.
    /// </summary>
    private void MakeTekiPos()
    {

        float Pos0 = -1.0f * 2.0f;
        float Pos1 = -1.3333f;
        float Pos2 = -0.3333f * 2.0f;
        float Pos3 = 0;
        float Pos4 = 0.3333f * 2.0f;
        float Pos5 = 1.3333f;
        float Pos6 = 1.0f * 2.0f;

        // 13 start positions: 7 across the top at y 7, then 3 at (-4, 3) and 3 at (4, 3).
        TekiInitPos = new Vector3[]
        {
            new Vector3(Pos0, 3.5f * 2),
            new Vector3(Pos1, 3.5f * 2),
            new Vector3(Pos2, 3.5f * 2),
            new Vector3(Pos3, 3.5f * 2),
            new Vector3(Pos4, 3.5f * 2),
            new Vector3(Pos5, 3.5f * 2),
            new Vector3(Pos6, 3.5f * 2),
            new Vector3(Pos0 * 2, 1.5f * 2),
            new Vector3(Pos0 * 2, 1.5f * 2),
            new Vector3(Pos0 * 2, 1.5f * 2),
            new Vector3(Pos6 * 2, 1.5f * 2),
            new Vector3(Pos6 * 2, 1.5f * 2),
            new Vector3(Pos6 * 2, 1.5f * 2),
        };


        // 35 base positions: 5 rows of 7 at y 3, 2, 1, 0 and -1. Index = row * 7 + column, e.g.
        // index 10 is row 1, column 3, i.e. (0, 2).
        TekiBasePos = new Vector3[]
        {
            new Vector3(Pos0, 1.5f * 2),
            new Vector3(Pos1, 1.5f * 2),
            new Vector3(Pos2, 1.5f * 2),
            new Vector3(Pos3, 1.5f * 2),
            new Vector3(Pos4, 1.5f * 2),
            new Vector3(Pos5, 1.5f * 2),
            new Vector3(Pos6, 1.5f * 2),
            new Vector3(Pos0, 1.0f * 2),
            new Vector3(Pos1, 1.0f * 2),
            new Vector3(Pos2, 1.0f * 2),
            new Vector3(Pos3, 1.0f * 2),
            new Vector3(Pos4, 1.0f * 2),
            new Vector3(Pos5, 1.0f * 2),
            new Vector3(Pos6, 1.0f * 2),
            new Vector3(Pos0, 0.5f * 2),
            new Vector3(Pos1, 0.5f * 2),
            new Vector3(Pos2, 0.5f * 2),
            new Vector3(Pos3, 0.5f * 2),
            new Vector3(Pos4, 0.5f * 2),
            new Vector3(Pos5, 0.5f * 2),
            new Vector3(Pos6, 0.5f * 2),
            new Vector3(Pos0, 0.0f * 2),
            new Vector3(Pos1, 0.0f * 2),
            new Vector3(Pos2, 0.0f * 2),
            new Vector3(Pos3, 0.0f * 2),
            new Vector3(Pos4, 0.0f * 2),
            new Vector3(Pos5, 0.0f * 2),
            new Vector3(Pos6, 0.0f * 2),
            new Vector3(Pos0, -0.5f * 2),
            new Vector3(Pos1, -0.5f * 2),
            new Vector3(Pos2, -0.5f * 2),
            new Vector3(Pos3, -0.5f * 2),
            new Vector3(Pos4, -0.5f * 2),
            new Vector3(Pos5, -0.5f * 2),
            new Vector3(Pos6, -0.5f * 2),
        };

    }




    /// <summary>
    /// Adds to the score after restoring NowPoints from its shadow if they disagree. The total is
    /// clamped at 18446744073709551610, then the shadow and the label are updated.
    /// </summary>
    public void AddPoints(ulong pointsToAdd)
    {
        if (NowPoints != ChNowPoints - 101)
        {
            Debug.LogError("ポイントが変だよ");
            NowPoints = ChNowPoints - 101;
        }

        NowPoints += pointsToAdd;

        if (NowPoints >= 18446744073709551610)
        {
            NowPoints = 18446744073709551610;
            Debug.LogError("ポイントが最大値を超えたよ");
        }

        // The shadow must be updated after every change, or the next check would roll the score
        // back.
        ChNowPoints = NowPoints + 101;

        // Formats with group separators, e.g. 1234567 shows as 1,234,567 in a culture using
        // commas.
        ScoreText.text = string.Format("{0:#,##0}", NowPoints);
    }

    /// <summary>
    /// Replaces the score with the same clamp and shadow update as AddPoints; check false skips the
    /// mismatch repair, as Start needs.
    /// </summary>
    public void SetPoints(ulong points, bool check = true)
    {
        if (check == true)
        {
            if (NowPoints != ChNowPoints - 101)
            {
                Debug.LogError("ポイントが変だよ");
                NowPoints = ChNowPoints - 101;
            }
        }

        NowPoints = points;

        if (NowPoints >= 18446744073709551610)
        {
            NowPoints = 18446744073709551610;
            Debug.LogError("ポイントが最大値を超えたよ");
        }

        ChNowPoints = NowPoints + 101;

        ScoreText.text = string.Format("{0:#,##0}", NowPoints);
    }


    /// <summary>
    /// Normalizes a number to mantissa and power of ten by reference. 12345 with kei 0 becomes
    /// 1.2345 with kei 4. A value between 0 and 1 with kei above 0 is shifted up only one step,
    /// e.g. 0.5 with kei 3 gives 5 with kei 2.
    /// </summary>
    public void Seikika(ref double num, ref int kei)
    {
        double tmp_num1;
        int tmp_kei;

        tmp_num1 = num;

        tmp_kei = 0;

        if (tmp_num1 >= 10)
        {
            while (tmp_num1 >= 10)
            {
                tmp_num1 = tmp_num1 / 10;
                tmp_kei++;
            }
        }
        else if (0 < tmp_num1 && tmp_num1 < 1 && kei > 0)
        {
            tmp_num1 = tmp_num1 * 10;
            tmp_kei--;
        }

        num = tmp_num1;
        kei = kei + tmp_kei;

    }



    /// <summary>
    /// Level 2000 switches to the max-level display; any other level is written to the label.
    /// </summary>
    public void SetPlayerLvText(int lv)
    {
        if (lv == 2000)
        {
            PlayerLvLabel.gameObject.SetActive(false);
            PlayerLvObj.SetActive(false);
            PlayerLvMaxObj.SetActive(true);
        }
        else
        {
            PlayerLvLabel.text = lv.ToString();
        }
    }


    /// <summary>
    /// tf is used directly as the fill amount, so callers pass a 0 to 1 fraction.
    /// </summary>
    public void SetPlayerExpSlider(float tf)
    {
        ExpBarImage.fillAmount = tf;
    }


    /// <summary>
    /// Rotates through three consecutive pool slots starting at DAMAGE_JIMEN_1. The counter rises
    /// first, so calls 1, 2, 3 use offsets 1, 2, 0. The three enum values must be adjacent.
    /// </summary>
    public GameObject GetTekiDamageObj()
    {
        TekiDamageNum++;

        int NoTarget = TekiDamageNum % 3;

        return PlayerPoolObj[(int)EN_POOL_OBJ.DAMAGE_JIMEN_1 + NoTarget].GetInstance();
    }

    /// <summary>
    /// Same three-slot rotation for death effects starting at DIE_JIMEN_1.
    /// </summary>
    public GameObject GetTekiDieObj()
    {
        TekiDieNum++;

        int NoTarget = TekiDieNum % 3;

        return PlayerPoolObj[(int)EN_POOL_OBJ.DIE_JIMEN_1 + NoTarget].GetInstance();
    }



    /// <summary>
    /// Fade-out callback. The status moves on only if it is still FADE, so a fade ending in another
    /// state does not change it.
    /// </summary>
    private void FadeOutEnd(int ti)
    {
        if (GameStatus == EN_GAME_STATUS.FADE)
        {
            GameStatus = EN_GAME_STATUS.DATA_OK;
        }

        FadeSc.gameObject.SetActive(false);
    }




    /// <summary>
    /// Waits wait_time in scaled time, then loads the scene with activation held back. Unity keeps
    /// progress near 0.9 while activation is off, so the loop waits for that point and then starts
    /// the fade to black.
    /// </summary>
    private IEnumerator ChangeGameGamen(string scene_name, float wait_time = 0)
    {
        yield return new WaitForSeconds(wait_time);
        Async = SceneManager.LoadSceneAsync(scene_name);
        Async.allowSceneActivation = false;

        //ローディング画面表示
        while (Async.progress < 0.899f)
        {
            // Waiting zero seconds resumes on a later frame, so the loop polls once per frame.
            yield return new WaitForSeconds(0);
        }


        FadeSc.gameObject.SetActive(true);
        FadeSc.FadeBlack(FadeBlackCallBack);
    }



    //フェードほぼ完了の時に呼ばれる
    private void FadeBlackCallBack(int fout)
    {
        // Runs near the end of the fade to black; frees unused assets and memory before allowing
        // the loaded scene to activate.
        Resources.UnloadUnusedAssets();
        GC.Collect();
        GC.WaitForPendingFinalizers();
        GC.Collect();


        // Activating the scene here replaces this scene, which ends the battle.
        Async.allowSceneActivation = true;

    }




}
