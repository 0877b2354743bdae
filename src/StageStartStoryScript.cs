/*
 * Plays a story sequence page by page with a typewriter effect, for a battle or result screen.
 * SetStoryData decides whether a story plays and picks the range from ViewClearNo up to
 * EndClearNo. Start then shows the first page, and Update reveals one character every 0.05 s of
 * unscaled time. Taps finish the page being typed, advance to the next page, show tutorial images
 * for the story, or move to the next story number. When the range runs out, it calls StoryEnd on
 * the owner's BattleManagerScript or ResultManagerScript and destroys itself.
 */
using UnityEngine;
using TMPro;
using System.Text;
using UnityEngine.UI;


public class StageStartStoryScript : MonoBehaviour
{
    public TextMeshProUGUI TextMesh;
    public GameObject TouchLabelObj;

    private bool TouchOnFlg;

    private bool EndFlg;

    private int SetumeiNo;

    private int ViewClearNo;
    private int EndClearNo;

    private GameObject OyaManagerObj;
   
    private bool BattleSceneFlg;

    GTextDataScript GTextDataSc;

    private bool TypeEffectFlg;

    private int ImageNo;

    private int FinishMojiNum;
    private int TypeMojiCt;
    private float TypeMojiTimeCt;

    private StringBuilder SB_Typed, SB_Rest,SB_RestHidden;

    public GameObject SkipObj;

    [SerializeField]
    private Image BackImage;
    public GameObject BackImageObj;
    
    
    [SerializeField] private GameObject OyaObj;
    [SerializeField] private GameObject PreStoryImageObj;
    private GameObject ViewTutoImageObj;

    private int ImageViewNo;

    private int[] BossBGMNo;

    private void Awake()
    {
        GTextDataSc = SingletonMonoBehaviour<GTextDataScript>.Instance;
        BattleSceneFlg = false;
        
        BossBGMNo = new int[] { 29, 30, 45, 55, 56, 59 };
    }
    // Use this for initialization
    void Start()
    {
        SB_Typed = new StringBuilder();
        SB_Rest = new StringBuilder();
        SB_RestHidden = new StringBuilder();
        
        SetumeiNo = 0;

        ImageNo = 0;

        EndFlg = false;

        TouchOnFlg = false;

        TypeEffectFlg = false;

        // SetStoryData must run before this, because the first page is read for ViewClearNo.
        SetStoryPage();
    }

    // Update is called once per frame
    void Update()
    {
        //文字表示効果
        if (TypeEffectFlg)
        {
            // Unscaled time keeps the typing going while time is scaled or paused.
            TypeMojiTimeCt -= Time.unscaledDeltaTime;
            if (TypeMojiTimeCt <= 0.0f)
            {
                string message_txt = GTextDataSc.GetStory_Text(ViewClearNo, SetumeiNo);
                
                // A rich-text tag is revealed in one step. For example, with "<b>" at 0–2, the
                // loop moves TypeMojiCt to 2 and the increment below makes it 3, so the tag never
                // shows half-typed.
                if (message_txt[TypeMojiCt] == '<')
                {
                    for (int i = TypeMojiCt + 1; i < FinishMojiNum; i++)
                    {
                        TypeMojiCt++;
                        if (message_txt[i] == '>') break;
                    }
                }

                TypeMojiCt++;  //これより表示したい文字数
                
                SB_Typed.Length = 0;
                SB_Typed.Append(message_txt.Substring(0, TypeMojiCt));

                SB_Rest.Length = 0;
                SB_Rest.Append(message_txt.Substring(TypeMojiCt));


                //一文が終わったときの処理
                if (SB_Rest.ToString() == string.Empty)
                {
                    
                    TextMesh.text = "<alpha=#FF>" + SB_Typed;
                    TypeEffectEnd();
                }
                else
                {
                    // The untyped rest stays in the text but is transparent, so the layout does
                    // not shift. An alpha-zero tag is re-added after every '>' so that a tag in
                    // the hidden part cannot make text visible again.
                    SB_RestHidden.Length = 0;
                    for (int i = 0; i < SB_Rest.Length; i++)
                    {
                        SB_RestHidden.Append(SB_Rest[i]);

                        if (SB_Rest[i] == '>')
                        {
                            SB_RestHidden.Append("<alpha=#00>");
                        }
                    }
                    TextMesh.text = "<alpha=#FF>" + SB_Typed + "<alpha=#00>" + SB_RestHidden;

                    // The delay is added rather than set, so a late frame's overshoot carries
                    // over, though still at most one character per frame.
                    TypeMojiTimeCt += 0.05f;
                }
            }
        }
    }

    /// <summary>
    /// Finds the row of TutoStoryNo that belongs to this story number, or -1 if there is none. With
    /// duplicates, the last match wins.
    /// </summary>
    private void SetImageViewNo(int sno)
    {
        ImageViewNo = -1;
        for (int i = 0; i < GTextDataSc.TutoStoryStageNo.Length; i++)
        {
            if (GTextDataSc.TutoStoryStageNo[i] == sno)
            {
                ImageViewNo = i;
            }
        }
    }
    
    //-------------------------------
    //ストーリー表示準備
    //-------------------------------
    public bool SetStoryData(int sno, int eno, GameObject oya_obj, bool bflg = true)
    {
        
        BattleSceneFlg = bflg;
        // A story plays when the stage is beyond StageClearNo or TutorialSt is 0, 1 or 2.
        // Otherwise false is returned and nothing is set up.
        int wk_sno = sno;
        //データを準備する
        if (wk_sno  > SingletonMonoBehaviour<PlayerDataManagerScript>.Instance.GameData.StageClearNo || SingletonMonoBehaviour<PlayerDataManagerScript>.Instance.GameData.TutorialSt == 0 || SingletonMonoBehaviour<PlayerDataManagerScript>.Instance.GameData.TutorialSt == 1 || SingletonMonoBehaviour<PlayerDataManagerScript>.Instance.GameData.TutorialSt == 2)
        {
            Debug.Log("ストーリーあるよ TutoSt = " + SingletonMonoBehaviour<PlayerDataManagerScript>.Instance.GameData.TutorialSt + ", bflg = " + bflg);
            OyaManagerObj = oya_obj;

            // In battle during tutorial steps 1 and 2, the range is forced to 2–3 or 4–5, so only
            // story 2 or only story 4 is shown.
            if (SingletonMonoBehaviour<PlayerDataManagerScript>.Instance.GameData.TutorialSt == 1 && bflg)
            {
                wk_sno = 2;
                eno = 3;
            }
            else if (SingletonMonoBehaviour<PlayerDataManagerScript>.Instance.GameData.TutorialSt == 2 && bflg)
            {
                wk_sno = 4;
                eno = 5;
            }
            else if (!bflg)
            {
                if (SingletonMonoBehaviour<PlayerDataManagerScript>.Instance.GameData.TutorialSt < 0 || SingletonMonoBehaviour<PlayerDataManagerScript>.Instance.GameData.TutorialSt == 2)
                {
                    // Outside battle, with TutorialSt below 0 or equal to 2, numbers shift past
                    // the tutorial stories. For example, sno 3 and eno 4 become 5 and 6, and sno 2
                    // becomes 3.
                    if (wk_sno >= 3) { wk_sno += 2; } else if (wk_sno >= 2) { wk_sno ++; }
                    if (eno >= 4) { eno += 2; } else if (eno >= 3) { eno ++; }
                }
            }
            
            SetImageViewNo(wk_sno);

            Debug.Log("st_no = " + wk_sno  + ", eno = "+eno);

            ViewClearNo = wk_sno ;
            EndClearNo = eno;
            
            // The skip button and story BGM start here, before Start shows the first page.
            SkipObj.SetActive(true);

            StartStoryBGM();


            return true;
        }
        else
        {
            Debug.Log("ストーリーない");
            return false;
        }

    }

    private void StartStoryBGM()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(EN_BGM_KIND.BGM_STORY);
    }

    //--------------------------------------------
    //画面の設定
    //--------------------------------------------
    private void SetStoryPage()
    {
        
        TextMesh.text = string.Empty;
        
        TouchLabelObj.SetActive(false);

        TypeEffectFlg = true;

        TypeMojiCt = 0;
        // The first character appears after 0.05 s. FinishMojiNum limits the tag scan in Update.
        TypeMojiTimeCt = 0.05f;

        //表示文字を決める
        string wk_message_txt = GTextDataSc.GetStory_Text(ViewClearNo, SetumeiNo);
        FinishMojiNum = wk_message_txt.Length;

    }

    //--------------------------------------------
    //画面をタップしたとき
    //--------------------------------------------
    public void OnTap()
    {
        if(EndFlg)
        {
            return;
        }
        TachFunc();
    }


    private void TachFunc()
    {
        //タップが効く状態のとき
        if (TouchOnFlg)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK);
            bool setumei_change_flg = false;
            // SetumeiNo 99 is the mark set by SkipButtonOn, and it ends this story number without
            // looking for another page.
            if (SetumeiNo < 99)
            {
                //次の説明文がないとき
                if (string.IsNullOrEmpty(GTextDataSc.GetStory_Text(ViewClearNo, SetumeiNo + 1)) == true)
                {
                    setumei_change_flg = true;
                }
            }
            else
            {
                setumei_change_flg = true;
            }

            if (setumei_change_flg)
            {
                TouchOnFlg = false;
                TextMesh.enabled = false;
                
                //ここでiamge処理
                bool image_view_flg = false;
                SkipObj.SetActive(false);
                
                // Images for this story come one per tap from its TutoStoryNo row until an entry
                // is -1, and each new image replaces the previous one.
                if (ImageViewNo >= 0 && GTextDataSc.TutoStoryNo[ImageViewNo, ImageNo] != -1)
                {
                    if (ViewTutoImageObj != null)
                    {
                        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK);
                        Destroy(ViewTutoImageObj);
                    }
                    ViewTutoImageObj = Instantiate(PreStoryImageObj, OyaObj.transform);
                    ViewTutoImageObj.GetComponent<StoryTutoImageScript>().SetTutoImage(GTextDataSc.TutoStoryNo[ImageViewNo, ImageNo]);
                    TouchOnFlg = true;
                    TouchLabelObj.SetActive(true);
                    ImageNo++;
                    image_view_flg = true;

                }
                
                if (!image_view_flg)
                {
                    ViewClearNo++;

                    //最後まで行ったらゲーム開始呼び出し
                    if (ViewClearNo >= EndClearNo)
                    {
                        EndFlg = true;
                        
                        if (BattleSceneFlg)
                        {
                            OyaManagerObj.GetComponent<BattleManagerScript>().StoryEnd();
                        }
                        else
                        {
                            OyaManagerObj.GetComponent<ResultManagerScript>().StoryEnd();
                        }
                        // EndFlg blocks further taps during the 0.05 s before destruction.
                        Destroy(this.gameObject, 0.05f);
                    }
                    else
                    {
                        if (ViewTutoImageObj != null)
                        {
                            Destroy(ViewTutoImageObj);
                        }

                        SkipObj.SetActive(true);
                        TextMesh.enabled = true;
                        
                        //次の説明書きを表示
                        ImageNo = 0;
                        TouchOnFlg = false;
                        SetumeiNo = 0;
                        Debug.Log("呼ぶ SetImageViewNo = " + ViewClearNo);
                        SetImageViewNo(ViewClearNo);
                        SetStoryPage();
                    }
                }
            }
            else
            {
                TouchOnFlg = false;
                SetumeiNo++;
                SetStoryPage();
            }
        }
        //文字表示効果中にタップしたとき
        else if (TypeEffectFlg)
        {
            // A tap while typing shows the whole page at once and waits for another tap.
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK);
            TouchOnFlg = true;
            TextMesh.text = GTextDataSc.GetStory_Text(ViewClearNo, SetumeiNo);
            TypeEffectFlg = false;
            TouchLabelObj.SetActive(true);
        }
    }

    /// <summary>
    /// Enables taps once a page has finished typing, and does nothing after the sequence has ended.
    /// </summary>
    public void TypeEffectEnd()
    {
        if (EndFlg)
        {
            return;
        }
        TouchOnFlg = true;
        TouchLabelObj.SetActive(true);
        TypeEffectFlg = false;
    }

    //--------------------------------------------
    //スキップボタンが押された時
    //--------------------------------------------
    public void SkipButtonOn()
    {
        // Skip first completes the page being typed so that TouchOnFlg is set. It then marks the
        // page as the last one and runs the tap logic, which moves on to the images or the next
        // story number.
        if (TypeEffectFlg)
        {
            TouchOnFlg = true;
            TextMesh.text = GTextDataSc.GetStory_Text(ViewClearNo, SetumeiNo);
            TypeEffectFlg = false;
            TouchLabelObj.SetActive(true);
        }
        SetumeiNo = 99;
        SkipObj.SetActive(false);
        TachFunc();
    }
}
