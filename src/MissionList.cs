/*
 * A persistent listener for reward events that logs state and unclaimed-count changes and reacts
 * to achievements. Custom ones are stored for ClaimHandler to claim and, when the notification UI
 * is on, announced through the CustomNotification on the same object; other achievements only
 * produce a toast.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionList : MonoBehaviour
{
    /// <summary>
    /// Holds only the latest custom achievement, and a newer one overwrites it even if the earlier
    /// one was never claimed.
    /// </summary>
    public IAchievementData customAchievementData;

    void Start()
    {
        DontDestroyOnLoad(this);
    }

    void OnEnable()
    {
        RakutenRewardEventListener.NotifyStateChanged += NotifyStateChanged;
        RakutenRewardEventListener.NotifyUserInfoChanged += NotifyUserInfoChanged;
        RakutenRewardEventListener.NotifyAchievement += NotifyAchievement;
    }

    void OnDisable()
    {
        RakutenRewardEventListener.NotifyStateChanged -= NotifyStateChanged;
        RakutenRewardEventListener.NotifyUserInfoChanged -= NotifyUserInfoChanged;
        RakutenRewardEventListener.NotifyAchievement -= NotifyAchievement;
    }

    private void NotifyStateChanged(RakutenRewardStatus status)
    {
        Debug.Log("# Status changed.");
    }

    private void NotifyUserInfoChanged(IDictionary<string, object> userInfo)
    {
        // int.Parse throws if the value's text is not an integer, so the event must carry a
        // numeric unclaimedCount.
        int unclaimedCount = int.Parse(userInfo["unclaimedCount"].ToString());
        Debug.Log("# unclaimedCount: " + unclaimedCount);
    }

    private void NotifyAchievement(IAchievementData achievementData)
    {
        if (achievementData.GetIsCustom())
        {
            customAchievementData = achievementData;
            if (RakutenReward.GetInstance().IsUIEnabled())
            {
                string customMission = achievementData.GetName() + ": " + achievementData.GetPoint() + " point";
                GetComponent<CustomNotification>().ShowCustomNotification(customMission);
            }
            else
            {
                Debug.Log("# UI is disabled.");
            }
        }
        else
        {
            ToastUtil.Toast(this, "Mission achieved.");
        }
    }
}
