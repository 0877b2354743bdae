/*
 * Gets the RakutenReward instance at startup and, while enabled, listens to its events. It
 * refreshes the mission list whenever user info changes and logs state changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class Main : MonoBehaviour
{
    void Start()
    {
        RakutenReward.GetInstance();
    }

    void OnEnable()
    {
        // Register RakutenRewardEventListener.
        RakutenRewardEventListener.NotifyUserInfoChanged += NotifyUserInfoChanged;
        RakutenRewardEventListener.NotifyStateChanged += NotifyStateChanged;
    }

    void OnDisable()
    {
        // Unregister RakutenRewardEventListener.
        RakutenRewardEventListener.NotifyUserInfoChanged -= NotifyUserInfoChanged;
        RakutenRewardEventListener.NotifyStateChanged -= NotifyStateChanged;
    }

    private void NotifyUserInfoChanged(IDictionary<string, object> userInfo)
    {
        // The user-info dictionary is ignored; any change only triggers a mission list refresh.
        RakutenReward.GetInstance().UpdateMissionList();
    }

    private void NotifyStateChanged(RakutenRewardStatus status)
    {
        Debug.Log("# Status changed: " + status);
    }
}
