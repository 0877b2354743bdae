/*
 * A settings dialog without the badge or reward button. Start finds TitleManager and DialogCanvas
 * by name and shows the saved mute state. Each button plays a confirm sound and then closes the
 * dialog (clearing TMSc.ButtonLock), opens the Kaisou dialog in its place, toggles and saves mute,
 * or opens an external page.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class SettingDialogScript2 : MonoBehaviour
{
    public TextMeshProUGUI SoundLabel;
    
    public GameObject PreKaisouDialogObj;

    private TitleManagerScript TMSc;

    GameObject DialogCanvasObj;

    // Start is called before the first frame update
    void Start()
    {
        TMSc = GameObject.Find("TitleManager").GetComponent<TitleManagerScript>();

        SetSoundData(PlayerDataManagerScript.Instance.GameData.SoundMute);

        DialogCanvasObj = GameObject.Find("DialogCanvas");
    }


    public void CloseDialog()
    {
        TMSc.ButtonLock = false;
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK);
        Destroy(this.gameObject);
    }

    public void KaisouButtonOn()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK);
        Instantiate(PreKaisouDialogObj, DialogCanvasObj.transform);
        Destroy(this.gameObject);
    }

    public void SoundButtonOn()
    {
        // Toggles from SoundManager's current mute flag and saves the new value.
        if(SingletonMonoBehaviour<SoundManager>.Instance.volume.Mute)
        {
            SetSoundData(false,true);
        }
        else
        {
            SetSoundData(true,true);
        }
        // This sound plays after the mute change, so it is silent when sound has just been muted.
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK);
    }

    /// <summary>
    /// The label shows the opposite action, so while muted it offers to turn sound on. Saving
    /// happens only when saveflg is true, and Start leaves it false.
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

        if (saveflg)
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
}
