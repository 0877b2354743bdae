// The reward-SDK sample's scenes: "Main" (Main and the EventHandler buttons) and "Missions" (logging
// actions, the custom notification with claim and cancel, the session status and unclaimed count
// labels), and the reward service's mission table holding the action ids the sample logs.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void RegisterSample()
	{
		SampleScenes.MissionTable();
		Add("Main", SampleScenes.BuildMain);
		Add("Missions", SampleScenes.BuildMissions);
	}
}

public static class SampleScenes
{
	/// <summary>The service's own mission setup: the ids MissionEventHandler logs (the build is UNITY_ANDROID).</summary>
	public static void MissionTable()
	{
		RakutenReward.Missions.Clear();
		RakutenReward.Missions.Add(new RakutenRewardMission("YOUR_ANDROID_MODAL_ACHIEVEMENT_ID", "Modal mission", 10, false));
		RakutenReward.Missions.Add(new RakutenRewardMission("YOUR_ANDROID_BANNER_ACHIEVEMENT_ID", "Banner mission", 20, false));
		RakutenReward.Missions.Add(new RakutenRewardMission("YOUR_ANDROID_CUSTOM_ACHIEVEMENT_ID", "Custom mission", 50, true));
		RakutenReward.Missions.Add(new RakutenRewardMission("YOUR_ANDROID_NONE_ACHIEVEMENT_ID", "None mission", 5, false));
	}

	/// <summary>Main: the Main script and the object the buttons call (click EventHandler OnClick...).</summary>
	public static void BuildMain()
	{
		Kit.Obj("Main").AddComponent<Main>();
		Kit.Obj("EventHandler").AddComponent<EventHandler>();
	}

	/// <summary>Missions: the action buttons' handler, back, the two labels, and the MissionList object
	/// (kept across scenes by its scripts) holding the custom notification with its claim/cancel handler.</summary>
	public static void BuildMissions()
	{
		Kit.Obj("MissionEventHandler").AddComponent<MissionEventHandler>();
		Kit.Obj("EventHandler").AddComponent<EventHandler>();

		GameObject canvas = Kit.Canvas("Canvas");
		Text status = Kit.Label("SessionStatusText", canvas.transform);
		status.gameObject.AddComponent<SessionStatusText>().sessionStatusText = status;
		Text count = Kit.Label("UnclaimedCountText", canvas.transform);
		count.gameObject.AddComponent<UnclaimedCountText>().unclaimedCountText = count;

		GameObject list = Kit.Obj("MissionList");
		list.AddComponent<MissionList>();
		var note = list.AddComponent<CustomNotification>();
		note.customNotificationCanvas = Kit.Canvas("CustomNotificationCanvas", list.transform).GetComponent<Canvas>();
		Text text = Kit.Label("CustomMissionText", note.customNotificationCanvas.transform);
		text.gameObject.AddComponent<CustomMissionText>().customMissionText = text;
		note.customMissionText = text;
		Kit.Obj("ClaimHandler", note.customNotificationCanvas.transform).AddComponent<ClaimHandler>().gameObject = list;
	}
}
