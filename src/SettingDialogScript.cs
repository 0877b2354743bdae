/*
 * Runs a settings dialog. Start applies the saved mute setting to SoundManager and the label,
 * finds the TitleManager and DialogCanvas objects, and draws a notice badge, which Update redraws
 * every frame. Each button plays a confirm sound and then does one thing: toggle and save mute,
 * open an external page or a reward portal, close the dialog, or replace it. Close clears
 * TMSc.ButtonLock, and the Kaisou button swaps this dialog for a new PreKaisouDialogObj under
 * DialogCanvas.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class SettingDialogScript : MonoBehaviour
{
    public TextMeshProUGUI SoundLabel;

    public GameObject PreKaisouDialogObj;
    
    public TextMeshProUGUI BadgeLabel;
    public GameObject BadeObj;
    private int BadgeNum;

    TitleManagerScript TMSc;

    GameObject DialogCanvasObj;
    

    // Start is called before the first frame update
    void Start()
    {
        // -99 cannot equal a real count, so the first BadgeDraw always reaches its show-or-hide
        // step.
        BadgeNum = -99;

        SetSoundData(PlayerDataManagerScript.Instance.GameData.SoundMute);

        // Both objects are found by name, so the scene needs objects called TitleManager and
        // DialogCanvas. CloseButton and KaisouButtonOn use them.
        TMSc = GameObject.Find("TitleManager").GetComponent<TitleManagerScript>();
        DialogCanvasObj = GameObject.Find("DialogCanvas");

        BadgeDraw();
    }

    // Update is called once per frame
    void Update()
    {
        BadgeDraw();

    }

    //--------------------------------------------
    //お知らせ個数
    //--------------------------------------------
    private void BadgeDraw()
    {
        if (BadeObj != null)
        {
            int BadgeCt = 0;
            if (BadgeCt != BadgeNum)
            {
                if (BadgeCt > 0)
                {
                    // Counts above 9 are shown as 9, which keeps the badge to one digit.
                    if (BadgeCt > 9) { BadgeCt = 9; }
                    BadgeLabel.text = BadgeCt.ToString();
                    BadgeLabel.enabled = true;
                    BadeObj.SetActive(true);
                }
                else
                {
                    // A count of zero or less hides both the label and the badge object.
                    BadgeLabel.enabled = false;
                    BadeObj.SetActive(false);
                }
            }
        }
    }

    //---------------------------------
    //ボタン
    //---------------------------------
    public void CloseButton()
    {
        TMSc.ButtonLock = false;
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK);
        Destroy(this.gameObject);
    }

    public void KaisouButtonOn()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK);
        // The new dialog is created before this one is destroyed, and Destroy only takes effect at
        // the end of the frame.
        Instantiate(PreKaisouDialogObj, DialogCanvasObj.transform);
        Destroy(this.gameObject);
    }

    public void SoundButtonOn()
    {
        // The toggle reads the live mute state from SoundManager, not the saved data, and passes
        // its opposite with saving turned on.
        if (SingletonMonoBehaviour<SoundManager>.Instance.volume.Mute)
        {
            SetSoundData(false, true);
        }
        else
        {
            SetSoundData(true, true);
        }
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK);
    }

    /// <summary>
    /// Applies mute to SoundManager and sets the label to the action the button will offer next.
    /// The choice is written to GameData and saved only when saveflg is true, so Start restores the
    /// setting without saving it again.
    /// </summary>
    private void SetSoundData(bool mflg, bool saveflg = false)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.SoundMute(mflg);

        if (mflg)
        {
            SoundLabel.text = "音を出す";
        }
        else
        {
            SoundLabel.text = "音を消す";
        }
        
        if(saveflg)
        {
            SingletonMonoBehaviour<PlayerDataManagerScript>.Instance.GameData.SoundMute = mflg;

            SingletonMonoBehaviour<PlayerDataManagerScript>.Instance.SaveData();
        }
    }

    public void TwitterButtonOn()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK);
        Application.OpenURL("https://twitter.com/example_studio");
    }

    public void HttpJumpButtonOn()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK);
        Application.OpenURL("http://studio.example/privacy_policy.html");
    }

    //------------------------------------
    //楽天リワード
    //------------------------------------
    public void RakutenButtonOn()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK);
        RakutenReward.GetInstance().OpenPortal();        
    }
}
