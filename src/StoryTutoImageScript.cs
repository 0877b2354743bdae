/*
 * Shows one tutorial image with its caption. The index picks a sprite name from GTextDataScript,
 * which is looked up in the atlas, along with the matching caption string.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.U2D;

public class StoryTutoImageScript : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI SetumeiLabel;
    [SerializeField] private SpriteAtlas TutoSpAtlas;
    [SerializeField] private Image ImageView;

    public void SetTutoImage(int no)
    {
        ImageView.sprite = TutoSpAtlas.GetSprite(SingletonMonoBehaviour<GTextDataScript>.Instance.TutoSpriteName[no]);
        SetumeiLabel.text = SingletonMonoBehaviour<GTextDataScript>.Instance.TutoSetumeiString[no];

    }
}
