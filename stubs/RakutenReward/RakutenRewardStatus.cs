// Stand-in for the Rakuten Reward SDK's session status and achievement data.

public enum RakutenRewardStatus
{
	Online,
	Offline
}

public interface IAchievementData
{
	string GetName ();
	int GetPoint ();
	bool GetIsCustom ();
}
