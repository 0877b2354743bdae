/*
 * Closes the custom-mission prompt on Claim or Cancel; Claim also hands the custom achievement
 * stored by MissionList to RakutenReward.Claim.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClaimHandler : MonoBehaviour
{
    public GameObject gameObject;

    public void OnClickClaim()
    {
        gameObject.GetComponent<CustomNotification>().HideCustomNotification();
        RakutenReward.GetInstance().Claim(gameObject.GetComponent<MissionList>().customAchievementData);
    }

    public void OnClickCancel()
    {
        gameObject.GetComponent<CustomNotification>().HideCustomNotification();
    }
}
