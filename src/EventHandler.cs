/*
 * Button handlers for the reward demo. Each one asks the RakutenReward singleton for a value or an
 * action and reports the answer in a toast, while two of them switch between the Main and Missions
 * scenes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EventHandler : MonoBehaviour
{
    public void OnClickPortal()
    {
        RakutenReward.GetInstance().OpenPortal();
    }

    public void OnClickMissionList()
    {
        // The scene name must match a scene in the build settings, and LoadScene replaces the
        // current scene.
        SceneManager.LoadScene("Missions");
    }

    public void OnClickSessionStatus()
    {
        RakutenRewardStatus status = RakutenReward.GetInstance().GetStatus();
        ToastUtil.Toast(this, "Status: " + status);
    }

    public void OnClickUnclaimedCount()
    {
        int count = RakutenReward.GetInstance().GetUnclaimedCount();
        ToastUtil.Toast(this, "Unclaimed count: " + count);
    }

    public void OnClickCurrentPoint()
    {
        int point = RakutenReward.GetInstance().GetPoint();
        ToastUtil.Toast(this, "Current Point: " + point);
    }

    public void OnClickSigninStatus()
    {
        if (RakutenReward.GetInstance().IsSignin())
        {
            ToastUtil.Toast(this, "Signin Status: True");
        }
        else
        {
            ToastUtil.Toast(this, "Signin Status: False");
        }
    }

    public void OnClickRewardFeature()
    {
        // An opted-out user is reported as the reward feature being disabled, so the wording is
        // the inverse of the returned flag.
        if (RakutenReward.GetInstance().IsOptedOut())
        {
            ToastUtil.Toast(this, "Reward Feature: Disabled");
        }
        else
        {
            ToastUtil.Toast(this, "Reward Feature: Enabled");
        }
    }

    public void OnClickRewardUI()
    {
        if (RakutenReward.GetInstance().IsUIEnabled())
        {
            ToastUtil.Toast(this, "Reward UI: Enabled");
        }
        else
        {
            ToastUtil.Toast(this, "Reward UI: Disabled");
        }
    }

    public void OnClickNotificationSwitch()
    {
        // Reads the current UI setting and writes its opposite, so each press flips it;
        // MissionList checks the same setting before showing its custom prompt.
        if (RakutenReward.GetInstance().IsUIEnabled())
        {
            RakutenReward.GetInstance().SetUIEnabled(false);
            ToastUtil.Toast(this, "Disabled Notification UI.");
        }
        else
        {
            RakutenReward.GetInstance().SetUIEnabled(true);
            ToastUtil.Toast(this, "Enabled Notification UI.");
        }
    }

    public void OnClickSDKVersion()
    {
        string version = RakutenReward.GetInstance().GetVersion();
        ToastUtil.Toast(this, "Version: " + version);
    }

    public void OnClickSignin()
    {
        RakutenReward.GetInstance().OpenSignin();
    }
    public void OnClickBackButton()
    {
        SceneManager.LoadScene("Main");
    }
}
