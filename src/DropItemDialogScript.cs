/*
 * Fills a dialog of item slots. For each entry of vskins it looks up the icon name and description
 * in the player's ExItemData, indexed by the item kind's enum value. It then shows or hides the
 * slot and its new marker, and spaces the shown slots horizontally by how many were shown. Close
 * plays a sound, passes 0 to the callback from SetButtonCallBack if one is set, and destroys the
 * dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.U2D;
using System;

public class DropItemDialogScript : MonoBehaviour
{
	//各スキンデータ
	[SerializeField]
    private SpriteAtlas ItemIconAtlas;
    [SerializeField]
    private GameObject[] ItemObj;
    [SerializeField]
    private Image[] IconImage;
    [SerializeField]
    private GameObject[] NewObj;
    [SerializeField]
    private TextMeshProUGUI[] SetumeiText;

    private Action<int> ParentCallBack;

    public void SetSkinDialog(EN_ITEM_KIND[] vskins,bool[] new_flg)
    {
        int hyoujicount = 0;
        // vskins and new_flg must be no longer than the slot arrays. An EN_NON_ITEM entry hides its
        // slot.
        for (int i = 0; i < vskins.Length; i++)
        {
            if (vskins[i] != EN_ITEM_KIND.EN_NON_ITEM)
            {
                IconImage[i].sprite = ItemIconAtlas.GetSprite(SingletonMonoBehaviour<PlayerDataManagerScript>.Instance.ExItemData.param[(int)vskins[i]].IconName);
                SetumeiText[i].text = SingletonMonoBehaviour<PlayerDataManagerScript>.Instance.ExItemData.param[(int)vskins[i]].Setumei;
                NewObj[i].SetActive(new_flg[i]);
                ItemObj[i].SetActive(true);

                hyoujicount++;
            }
            else
            {
                ItemObj[i].SetActive(false);
            }
        }

        // Slots 0 to 2 are placed by index, whichever slots were hidden. With 2 shown, slots 0 and
        // 1 go to x -100 and 100. With 3 shown, they go to -160, 0 and 160. Any other count,
        // including 0 or 1, only moves slot 0 to x 0.
        if (hyoujicount == 2)
        {
            ItemObj[0].transform.localPosition = new Vector3(-100, 51, 0);
            ItemObj[1].transform.localPosition = new Vector3(100, 51, 0);
        }
        else if (hyoujicount == 3)
        {
            ItemObj[0].transform.localPosition = new Vector3(-160, 51, 0);
            ItemObj[1].transform.localPosition = new Vector3(0, 51, 0);
            ItemObj[2].transform.localPosition = new Vector3(160, 51, 0);
        }
        else
        {
            ItemObj[0].transform.localPosition = new Vector3(0, 51, 0);
        }
    }

    public void SetButtonCallBack(Action<int> callBack)
    {
        ParentCallBack = callBack;
    }

    public void CloseButtonOn()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK, false);
        if (ParentCallBack != null)
        {
            ParentCallBack(0);
        }
        Destroy(gameObject);
    }
}
