using UnityEngine;

/// <summary>
/// Text of the stories and of the how-to pages, read from Resources/GTextData.json. It lives with
/// the persistent managers of TitleScene.
/// </summary>
public class GTextDataScript : SingletonMonoBehaviour<GTextDataScript>
{
    // JsonUtility が読む形
    [System.Serializable]
    private class StoryData
    {
        public string[] Page;
    }

    [System.Serializable]
    private class ImageRow
    {
        public int[] No;
    }

    [System.Serializable]
    private class TextData
    {
        public StoryData[] Story;
        public string[] TutoSpriteName;
        public string[] TutoSetumeiString;
        public int[] TutoStoryStageNo;
        public ImageRow[] TutoStoryNo;
    }

    private StoryData[] Story;

    public string[] TutoSpriteName;     //説明画像のスプライト名
    public string[] TutoSetumeiString;  //説明文
    public int[] TutoStoryStageNo;      //説明画像を出す物語の番号
    public int[,] TutoStoryNo;          //物語ごとの説明画像番号 -1で終わり

    private void Awake()
    {
        // Only the first instance survives, like the other managers.
        if (this != SingletonMonoBehaviour<GTextDataScript>.Instance)
        {
            Destroy(this.gameObject);
            return;
        }
        DontDestroyOnLoad(this);

        TextData data = JsonUtility.FromJson<TextData>(Resources.Load<TextAsset>("GTextData").text);
        Story = data.Story;
        TutoSpriteName = data.TutoSpriteName;
        TutoSetumeiString = data.TutoSetumeiString;
        TutoStoryStageNo = data.TutoStoryStageNo;

        // Each row in the data ends with -1; shorter rows are padded with -1 to the longest.
        int len = 1;
        foreach (ImageRow row in data.TutoStoryNo)
        {
            len = Mathf.Max(len, row.No.Length);
        }
        TutoStoryNo = new int[data.TutoStoryNo.Length, len];
        for (int i = 0; i < data.TutoStoryNo.Length; i++)
        {
            for (int j = 0; j < len; j++)
            {
                TutoStoryNo[i, j] = j < data.TutoStoryNo[i].No.Length ? data.TutoStoryNo[i].No[j] : -1;
            }
        }
    }

    //--------------------------------------------
    //物語の文章　最後のページの先は空文字
    //--------------------------------------------
    public string GetStory_Text(int story, int page)
    {
        if (story < 0 || story >= Story.Length || page < 0 || page >= Story[story].Page.Length)
        {
            return string.Empty;
        }
        return Story[story].Page[page];
    }
}
