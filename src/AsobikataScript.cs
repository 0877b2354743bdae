/*
 * Steps through tutorial pages: PageNo indexes both the sprite-name and explanation-text tables in
 * GTextDataScript, and DrawAsobikata redraws the image, the text and the button visibility after
 * every page change. The back and next buttons each play a sound, move PageNo by one and redraw.
 * Close passes false to the callback stored by SetCallBackFunc, then destroys the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.U2D;
using UnityEngine.Networking;
using System;


public class AsobikataScript : MonoBehaviour
{

	public GameObject BackButtonObj;	//戻るボタン
	public GameObject NextButtonObj;	//ゲームへボタン

	public TextMeshProUGUI SetumeiLabel;		//説明文ラベル

	public SpriteAtlas TutoSpAtlas;		//ゲーム説明アトラス
	public Image ImageView ;	//表示画像

	int PageNo;
	Action<bool> CloseButtonCallBack;

	// Use this for initialization
	void Start()
	{
		PageNo = 0;
		DrawAsobikata ();
	}

	public void SetCallBackFunc(Action<Boolean> callBack)
	{
		CloseButtonCallBack = callBack;

	}


	void DrawAsobikata()
	{
		// Page 0 hides back and page 10 hides next, so pressing these buttons keeps PageNo within
		// 0..10, and both text tables need at least 11 entries.
		if(PageNo==0)
		{
			BackButtonObj.SetActive (false);
			NextButtonObj.SetActive (true);
		}
		else if(PageNo==10)
		{
			BackButtonObj.SetActive (true);
			NextButtonObj.SetActive (false);
		}
		else
		{
			BackButtonObj.SetActive (true);
			NextButtonObj.SetActive (true);
		}

		ImageView.sprite =TutoSpAtlas.GetSprite(SingletonMonoBehaviour<GTextDataScript>.Instance.TutoSpriteName [PageNo]);	//表示画像をセット
		SetumeiLabel.text = SingletonMonoBehaviour<GTextDataScript>.Instance.TutoSetumeiString[PageNo];
	}

	public void ModoruButtonOn()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK, false);

		PageNo--;
		DrawAsobikata ();
	}

	public void NextButtonOn()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK, false);

		PageNo++;
		DrawAsobikata ();
	}


	public void CloseButtonOn()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK, false);

		CloseButtonCallBack (false);

		Destroy(this.gameObject);
	}
}
