using UnityEngine;
using TMPro;

/// <summary>
/// Area list of the area select screen: one item for each area from 0 to the furthest reached,
/// made from PreAreaItem under Content and named "AreaItem" + area number.
/// </summary>
public class AreaScrollManager : MonoBehaviour, IInfiniteScrollSetup
{
    public GameObject PreAreaItem;      //エリアアイテムのプレハブ
    public Transform Content;           //アイテムを並べる親
    public float ItemHeight;            //アイテムの間隔
    public AreaSelectManagerScript AreaSelectMSc;

    private int ItemCount;

    void Start()
    {
        ReDraw();
    }

    //-------------------------------
    //アイテムを作り直す
    //-------------------------------
    public void ReDraw()
    {
        // Three stages make one area, so StageClearNo 3 opens area 1; 59 is the last area.
        ItemCount = Mathf.Min(SingletonMonoBehaviour<PlayerDataManagerScript>.Instance.GameData.StageClearNo / 3, 59) + 1;

        for (int i = 0; i < ItemCount; i++)
        {
            Transform item = Content.Find("AreaItem" + i);
            if (item == null)
            {
                GameObject obj = Instantiate(PreAreaItem, Content);
                obj.name = "AreaItem" + i;
                obj.transform.localPosition = new Vector3(0.0f, -i * ItemHeight, 0.0f);
                item = obj.transform;
            }
            OnUpdateItem(i, item.gameObject);
        }
        OnPostSetupItems();
    }

    public void OnUpdateItem(int itemCount, GameObject obj)
    {
        obj.GetComponentInChildren<TextMeshProUGUI>().text = SingletonMonoBehaviour<PlayerDataManagerScript>.Instance.ExAreaData.param[itemCount].AreaName;
    }

    // 前回選んだエリアが見えるところまで送る
    public void OnPostSetupItems()
    {
        int no = Mathf.Clamp(SingletonMonoBehaviour<PlayerDataManagerScript>.Instance.GameData.ZenkaiSelectAreaNo, 0, ItemCount - 1);
        Vector3 pos = Content.localPosition;
        pos.y = no * ItemHeight;
        Content.localPosition = pos;
    }

    //-------------------------------
    //エリアを選んだ時
    //-------------------------------
    public void SelectArea(int area_no)
    {
        // Only listed areas can start; the lock during fades is AreaSelectManagerScript's.
        if (area_no < 0 || area_no >= ItemCount)
        {
            return;
        }
        AreaSelectMSc.BattleStart(area_no);
    }
}
