/*
 * Singleton kept across scenes that hands a fixed text to SocialConnector.Share. WaitFlg makes
 * taps on either share method return early until the coroutine has made the share call, one frame
 * later.
 */
using UnityEngine;
using System.Collections;

public class ShareManagerScript : SingletonMonoBehaviour<ShareManagerScript>
{
    //開始処理が終わるまでボタンを操作できなくする
    private bool WaitFlg;

    private void Awake()
    {
        // Any copy that is not the registered Instance destroys its GameObject; the kept one
        // survives scene loads.
        if (this != Instance)
        {
            Destroy(this.gameObject);
            return;
        }
        DontDestroyOnLoad(this);
    }

    private void Start()
    {
        WaitFlg = false;
    }

    public void ShareTitle()
    {
        if (WaitFlg == true)
        {
            return;
        }
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK, false);
        WaitFlg = true;
        StartCoroutine(Share("『ディメンターズ・レポート』 爽快ぶった斬りアクション　＃Dレポ" + "\n" + "https://share.example/dreport" + "\n" + "\n" + "すごい", null, null));
    }
    public void iOSTwitter()
    {
        if (WaitFlg == true)
        {
            return;
        }
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK, false);
        WaitFlg = true;
        StartCoroutine(Share("『ディメンターズ・レポート』 爽快ぶった斬りアクション　＃Dレポ" + "\n" + "https://share.example/dreport" + "\n" + "\n" + "すごい", null, null));
    }

    private IEnumerator Share(string text, string url, string path)
    {
        // Sharing waits until the end of the frame, and WaitFlg is cleared right after the call
        // returns.
        yield return new WaitForEndOfFrame();

        SocialConnector.Share(text, url, null);
        WaitFlg = false;
    }
}
