using UnityEngine;

public class MissionEventHandler : MonoBehaviour
{
    public void OnClickModal()
    {
        string achievementId = string.Empty;
        #if UNITY_ANDROID
        achievementId = "YOUR_ANDROID_MODAL_ACHIEVEMENT_ID";
        #elif UNITY_IOS
        achievementId = "YOUR_IOS_MODAL_ACHIEVEMENT_ID";
        #endif
        RakutenReward.GetInstance().LogAction(achievementId);
    }

    public void OnClickBanner()
    {
        string achievementId = string.Empty;
        #if UNITY_ANDROID
        achievementId = "YOUR_ANDROID_BANNER_ACHIEVEMENT_ID";
        #elif UNITY_IOS
        achievementId = "YOUR_IOS_BANNER_ACHIEVEMENT_ID";
        #endif
        RakutenReward.GetInstance().LogAction(achievementId);
    }

    public void OnClickCustom()
    {
        string achievementId = string.Empty;
        #if UNITY_ANDROID
        achievementId = "YOUR_ANDROID_CUSTOM_ACHIEVEMENT_ID";
        #elif UNITY_IOS
        achievementId = "YOUR_IOS_CUSTOM_ACHIEVEMENT_ID";
        #endif
        RakutenReward.GetInstance().LogAction(achievementId);
    }

    public void OnClickNone()
    {
        string achievementId = string.Empty;
        #if UNITY_ANDROID
        achievementId = "YOUR_ANDROID_NONE_ACHIEVEMENT_ID";
        #elif UNITY_IOS
        achievementId = "YOUR_IOS_NONE_ACHIEVEMENT_ID";
        #endif
        RakutenReward.GetInstance().LogAction(achievementId);
    }
}
