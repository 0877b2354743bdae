/*
 * Fills a four-slot story choice dialog. SetStorySelectDialog shows or hides each button depending
 * on whether its story number is -1, and remembers the numbers for the buttons it shows. Each
 * button handler passes its slot's number to StorySSc.SelectStoryButton, and close calls
 * StorySSc.StageStoryCloseButtonOn.
 */
using UnityEngine;
using TMPro;

public class AreaNaiStoryScript : MonoBehaviour
{
    public TextMeshProUGUI TitleText;

    public GameObject[] ButtonObj;

    int[] StoryNo;

    public StorySelectScript StorySSc;

    private void Awake()
    {
        StoryNo = new int[4];
    }

    //----------------------------------------------
    //ストーリー選択ボタン
    //----------------------------------------------
    
    public void SetStorySelectDialog(string title, int[] sno)
    {
        TitleText.text = title;
        // Exactly four entries are read, so sno needs at least four. A hidden slot keeps whatever
        // StoryNo value it held before.
        for(int i = 0; i < 4;i++)
        {
            if(sno[i] != -1)
            {
                ButtonObj[i].SetActive(true);
                StoryNo[i] = sno[i];
                
            }
            else
            {
                ButtonObj[i].SetActive(false);
            }
        }
    }

    public void ButtonOn1()
    {
        StorySSc.SelectStoryButton(StoryNo[0]);
    }
    public void ButtonOn2()
    {
        StorySSc.SelectStoryButton(StoryNo[1]);
    }

    public void ButtonOn3()
    {
        StorySSc.SelectStoryButton(StoryNo[2]);
    }
    public void ButtonOn4()
    {
        StorySSc.SelectStoryButton(StoryNo[3]);
    }

    public void CloseButtonOn()
    {
        StorySSc.StageStoryCloseButtonOn();
    }
}
