/*
 * Opens a web view over a UI rectangle and closes it again. Start creates the WebViewObject and
 * loads one of two pages, switching the saved WebViewKind between 0 and 1 so each run shows the
 * other page. It then turns the rectangle's corners into pixel margins and shows the view.
 * CloseButtonOn and a resume in OnApplicationPause both bring back the fade canvas when FadeOnOff
 * is set, set timeScale to 1 and destroy the view and this object. StartFlg makes pause handling
 * wait until Start has run.
 */
using UnityEngine;
using DG.Tweening;

public class WebViewScript : MonoBehaviour {

    WebViewObject webViewObject;
    //画面サイズとマージン情報を比較して、webviewのマージンを調整
    [SerializeField]
    RectTransform _rectTrans;
    bool StartFlg;
	// Use this for initialization
	void Start () {
        Debug.Log("WaveView Start Flg trueだよ");
        StartFlg = true;
         webViewObject =
            (new GameObject("WebViewObject")).AddComponent<WebViewObject>();
        webViewObject.Init();
        if (SingletonMonoBehaviour<PlayerDataManagerScript>.Instance.GameData.WebViewKind == 0)
        {
            webViewObject.LoadURL("http://news.game-studio.example/game_web_new.html");
            SingletonMonoBehaviour<PlayerDataManagerScript>.Instance.GameData.WebViewKind = 1;
        }
        else
        {
            webViewObject.LoadURL("http://news.game-studio.example/game_web_push.html");
            SingletonMonoBehaviour<PlayerDataManagerScript>.Instance.GameData.WebViewKind = 0;
        }


        //↓座標を変換するやつ-------------------------------------------
        Canvas canvas = _rectTrans.GetComponentInParent<Canvas>();
        Camera cam = canvas.worldCamera;

        Vector3[] ws_corners = new Vector3[4];
        _rectTrans.GetWorldCorners(ws_corners);

        // GetWorldCorners returns the corners as bottom-left, top-left, top-right and
        // bottom-right, so index 1 is the top-left corner and index 3 the bottom-right.
        var corner_min = RectTransformUtility.WorldToScreenPoint(cam, ws_corners[1]);
        var corner_max = RectTransformUtility.WorldToScreenPoint(cam, ws_corners[3]);
        // The margins are left, top, right and bottom, and screen y counts up from the bottom. For
        // example, on a 1080x1920 screen with the top-left at (100,1700) and the bottom-right at
        // (980,200), the margins are 100, 220, 100 and 200.
        var margin = new Vector4(corner_min.x, Screen.height - corner_min.y, Screen.width - corner_max.x, corner_max.y);

        Debug.Log("margin x:" + margin.x + "y:" + margin.y + "z:" + margin.z + "w:" + margin.w);
        // NOTE: coordinates pass to SetMargins are in device pixels.
        webViewObject.SetMargins((int)margin.x, (int)margin.y, (int)margin.z, (int)margin.w);



        webViewObject.SetVisibility(true);
	}

    public void CloseButtonOn()
    {
        Debug.Log("CloseButtonOn");
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK);
        webViewObject.SetVisibility(false);
        Destroy(webViewObject.gameObject);
        Destroy(gameObject);
        gameObject.SetActive(false);


        if (SingletonMonoBehaviour<GameManagerScript>.Instance.FadeOnOff == true)
        {
            var FadeCanvasObj = GameObject.FindWithTag(Tag.FadeCanvasTag);
            if (FadeCanvasObj != null)
            {
                FadeCanvasObj.SetActive(true);
            }
        }
        Time.timeScale = 1f;

    }

    void OnApplicationPause(bool pauseStatus)
    {
        Debug.Log("アプリの切り替わり StartFlg = " + StartFlg);

        // Pause events that arrive before Start are ignored.
        if (StartFlg == false) return;

        if (pauseStatus == true)
        {
            Debug.Log("applicationWillResignActive or onPause");

            // On pause the view is only hidden, not destroyed.
            webViewObject.SetVisibility(false);
        }
        else
        {
            Debug.Log("applicationDidBecomeActive or onResume");



            // On resume the view is closed in the same way as CloseButtonOn, but without the sound
            // effect.
            gameObject.SetActive(false);
            if (SingletonMonoBehaviour<GameManagerScript>.Instance.FadeOnOff == true)
            {
                var FadeCanvasObj = GameObject.FindWithTag(Tag.FadeCanvasTag);
                if (FadeCanvasObj != null)
                {
                    FadeCanvasObj.SetActive(true);
                }
            }


            Debug.Log("タイムスケーる 1");
            Time.timeScale = 1f;
            Destroy(webViewObject.gameObject);
            Destroy(gameObject);
        }
    }
}
