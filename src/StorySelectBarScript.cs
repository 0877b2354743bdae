/*
 * One bar in a story list. SetStoryBar stores the story number and a parent callback and shows
 * that area's name, and a tap passes the number back through the callback.
 */
using UnityEngine;
using TMPro;

public class StorySelectBarScript : MonoBehaviour
{
    public TextMeshProUGUI StoryText;

    private int StoryNo;
    private System.Action<int> ParentCallBack;


    private bool TouchFlg;
    private float TouchCt;

    // Start is called before the first frame update
    void Start()
    {
        TouchFlg = false;
        TouchCt = 0.0f;

    }

    // Update is called once per frame
    void Update()
    {
        if(TouchFlg)
        {
            TouchCt -= Time.deltaTime;
            if(TouchCt <= 0.0f)
            {
                TouchFlg = false;
            }
        }
    }

    public void SetStoryBar(int sno, System.Action<int> callBack)
    {
        StoryNo = sno;
        ParentCallBack = callBack;
        StoryText.text = PlayerDataManagerScript.Instance.ExAreaData.param[StoryNo].AreaName;
    }

    public void Button0()
    {
        if (TouchFlg) return;

        // Taps within 0.5 s of the previous one are ignored, and Update counts this lock down in
        // scaled time.
        TouchFlg = true;
        TouchCt = 0.5f;

        if (null != ParentCallBack)
        {
            ParentCallBack(StoryNo);
        }
    }

}
