// Stand-in for the Rakuten Reward SDK's event listener: a component the service keeps alive across scenes;
// each frame it lets the service notice a change of state. Registering a handler starts the service.
using System;
using System.Collections.Generic;
using UnityEngine;

public class RakutenRewardEventListener : MonoBehaviour
{
	static Action<RakutenRewardStatus> stateChanged;
	static Action<IDictionary<string, object>> userInfoChanged;
	static Action<IAchievementData> achievement;

	public static event Action<RakutenRewardStatus> NotifyStateChanged {
		add { RakutenReward.GetInstance (); stateChanged += value; }
		remove { stateChanged -= value; }
	}

	public static event Action<IDictionary<string, object>> NotifyUserInfoChanged {
		add { RakutenReward.GetInstance (); userInfoChanged += value; }
		remove { userInfoChanged -= value; }
	}

	public static event Action<IAchievementData> NotifyAchievement {
		add { RakutenReward.GetInstance (); achievement += value; }
		remove { achievement -= value; }
	}

	void Update ()
	{
		RakutenReward.GetInstance ().GetStatus ();
	}

	internal static void RaiseStateChanged (RakutenRewardStatus status)
	{
		if (stateChanged != null) {
			stateChanged (status);
		}
	}

	internal static void RaiseUserInfoChanged (IDictionary<string, object> userInfo)
	{
		if (userInfoChanged != null) {
			userInfoChanged (userInfo);
		}
	}

	internal static void RaiseAchievement (IAchievementData data)
	{
		if (achievement != null) {
			achievement (data);
		}
	}

	internal static void Reset ()
	{
		stateChanged = null;
		userInfoChanged = null;
		achievement = null;
	}
}
