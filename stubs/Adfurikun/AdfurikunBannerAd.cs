// Stand-in for the Adfurikun SDK's banner ad: one custom-size banner at a screen rectangle, loaded
// when the network is reachable, shown and hidden, printing what it would show.
using UnityEngine;

public class AdfurikunBannerAd
{
	public enum AndroidTransition
	{
		NONE
	}

	private readonly string appID;
	private readonly float x;
	private readonly float y;
	private readonly float width;
	private readonly float height;
	private readonly bool loaded;
	private bool visible;

	public AdfurikunBannerAd(string appID, float x, float y, float width, float height, AndroidTransition transition)
	{
		this.appID = appID;
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
		loaded = Application.internetReachability != NetworkReachability.NotReachable;
		if (!loaded)
		{
			Engine.Print("Adfurikun banner " + appID + ": failed to load (network not reachable)");
		}
	}

	public void Show()
	{
		if (visible || !loaded)
		{
			return;
		}
		visible = true;
		Engine.Print("Adfurikun banner " + appID + ": shown " + width + "x" + height + " at (" + x + ", " + y + ")");
	}

	public void Hide()
	{
		if (!visible)
		{
			return;
		}
		visible = false;
		Engine.Print("Adfurikun banner " + appID + ": hidden");
	}
}
