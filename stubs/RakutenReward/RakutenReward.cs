// Stand-in for the Rakuten Reward SDK's service: Online while the internet is reachable, Offline otherwise.
// Its missions are its configuration (Missions, handed by the host); LogAction completes a listed mission once,
// Claim credits its points; sign-in and the UI switch are kept here; the portal and its own
// notifications are printed (opting out is the portal's, so the user here stays opted in).
using System.Collections.Generic;
using UnityEngine;

/// サービスのミッション設定の1件
public class RakutenRewardMission
{
	public string ActionId;
	public string Name;
	public int Point;
	public bool Custom;

	public RakutenRewardMission (string actionId, string name, int point, bool custom)
	{
		ActionId = actionId;
		Name = name;
		Point = point;
		Custom = custom;
	}
}

public class RakutenReward
{
	/// サービスのミッション表（ホストが渡す設定）
	public static List<RakutenRewardMission> Missions = new List<RakutenRewardMission> ();

	static RakutenReward instance;
	static RakutenRewardEventListener listener;

	RakutenRewardStatus? status;
	bool signedIn;
	bool optedOut;
	bool uiEnabled = true;
	int point;
	readonly HashSet<string> completed = new HashSet<string> ();
	readonly List<Achievement> unclaimed = new List<Achievement> ();

	public static RakutenReward GetInstance ()
	{
		if (instance == null) {
			instance = new RakutenReward ();
		}
		if (listener == null) {
			GameObject obj = new GameObject ("RakutenRewardEventListener");
			Object.DontDestroyOnLoad (obj);
			listener = obj.AddComponent<RakutenRewardEventListener> ();
		}
		return instance;
	}

	/// 到達できるかで状態を決め、変わったら NotifyStateChanged で知らせる
	public RakutenRewardStatus GetStatus ()
	{
		RakutenRewardStatus now = Application.internetReachability == NetworkReachability.NotReachable
			? RakutenRewardStatus.Offline : RakutenRewardStatus.Online;
		if (status != now) {
			status = now;
			RakutenRewardEventListener.RaiseStateChanged (now);
		}
		return now;
	}

	public string GetVersion ()
	{
		// A fixed string in this stub, whereas the SDK's GetVersion reports the version of the SDK
		// actually in the build.
		return "1.0.0-standin";
	}

	public int GetPoint ()
	{
		return point;
	}

	public int GetUnclaimedCount ()
	{
		return unclaimed.Count;
	}

	public bool IsSignin ()
	{
		return signedIn;
	}

	public bool IsOptedOut ()
	{
		return optedOut;
	}

	public bool IsUIEnabled ()
	{
		return uiEnabled;
	}

	public void SetUIEnabled (bool enabled)
	{
		uiEnabled = enabled;
	}

	public void OpenSignin ()
	{
		if (GetStatus () == RakutenRewardStatus.Offline) {
			Engine.Print ("Rakuten Reward sign-in: offline");
			return;
		}
		signedIn = true;
		Engine.Print ("Rakuten Reward sign-in: signed in");
	}

	public void OpenPortal ()
	{
		if (GetStatus () == RakutenRewardStatus.Offline) {
			Engine.Print ("Rakuten Reward portal: offline");
			return;
		}
		Engine.Print ("Rakuten Reward portal: " + (signedIn ? "signed in" : "not signed in") + ", " + point + " point, "
			+ unclaimed.Count + " unclaimed");
		foreach (Achievement a in unclaimed) {
			Engine.Print ("  unclaimed: " + a.GetName () + " " + a.GetPoint () + " point");
		}
	}

	public void UpdateMissionList ()
	{
		foreach (RakutenRewardMission m in Missions) {
			Engine.Print ("Rakuten Reward mission: " + m.Name + " " + m.Point + " point" + (completed.Contains (m.ActionId) ? " (achieved)" : ""));
		}
	}

	/// 設定にあるミッションを一度だけ達成する
	public void LogAction (string actionId)
	{
		RakutenRewardMission mission = Missions.Find (m => m.ActionId == actionId);
		if (mission == null || optedOut || completed.Contains (actionId) || GetStatus () == RakutenRewardStatus.Offline) {
			return;
		}
		completed.Add (actionId);
		Achievement a = new Achievement (mission);
		unclaimed.Add (a);
		if (!mission.Custom && uiEnabled) {
			Engine.Print ("Rakuten Reward: mission achieved: " + mission.Name + " " + mission.Point + " point");
		}
		RakutenRewardEventListener.RaiseAchievement (a);
		NotifyUserInfo ();
	}

	public void Claim (IAchievementData data)
	{
		Achievement a = data as Achievement;
		if (a == null || !unclaimed.Contains (a) || GetStatus () == RakutenRewardStatus.Offline) {
			return;
		}
		unclaimed.Remove (a);
		point += a.GetPoint ();
		NotifyUserInfo ();
	}

	internal static void Reset ()
	{
		instance = null;
		listener = null;
		RakutenRewardEventListener.Reset ();
	}

	void NotifyUserInfo ()
	{
		RakutenRewardEventListener.RaiseUserInfoChanged (new Dictionary<string, object> { { "unclaimedCount", unclaimed.Count } });
	}

	class Achievement : IAchievementData
	{
		readonly RakutenRewardMission mission;

		public Achievement (RakutenRewardMission mission)
		{
			this.mission = mission;
		}

		public string GetName () { return mission.Name; }
		public int GetPoint () { return mission.Point; }
		public bool GetIsCustom () { return mission.Custom; }
	}
}
