using UnityEngine;
using UnityEngine.UI;

public class UnclaimedCountText : MonoBehaviour
{
    public Text unclaimedCountText;

    // Update is called once per frame
    void Update()
    {
        // Reads the count every frame, so the label follows it with no change event.
        unclaimedCountText.text = "Unclaimed Count: " + RakutenReward.GetInstance().GetUnclaimedCount();
    }


}
