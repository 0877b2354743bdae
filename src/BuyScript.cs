/*
 * Shop row for one purchase kind: it shows the price from Purchaser, places itself by row index,
 * and on tap plays a sound and passes its EN_BUY_KIND to ShopManagerScript.
 */
using UnityEngine;
using TMPro;

public class BuyScript : MonoBehaviour {
    [SerializeField] private EN_BUY_KIND KakinKind;
    [SerializeField] private TextMeshProUGUI KakakuText;
    [SerializeField] private ShopManagerScript ShopMSc;

    void Start()
    {
        ReDrawData();
    }

    //価格表示
    public void ReDrawData()
    {
        // The price text keeps its scene value until Purchaser reports KakinInitOKFlg.
        if (SingletonMonoBehaviour<Purchaser>.Instance.KakinInitOKFlg == true)
        {
            KakakuText.text = SingletonMonoBehaviour<Purchaser>.Instance.KakakuText[(int)KakinKind];
        }
    }

    //表示位置の設定
    public void SetPosition(int ct)
    {
        // Rows step 120 units down from y=340; e.g. ct=3 gives -360+340 = -20.
        float posY = -ct * 120 + 340;
        gameObject.transform.localPosition = new Vector3(0f, posY, 0f);
    }

    public void BuyButtonOn()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK, false);
        Debug.Log("BuyButtonOn KakinKind = " + KakinKind);
        ShopMSc.BuyButtonOn(KakinKind);
    }
}
