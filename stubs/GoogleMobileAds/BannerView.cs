// Stand-in for the Google Mobile Ads plug-in's BannerView: a banner that loads when the network is
// reachable, shows, hides and is destroyed, printing what it would show.
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class BannerView
	{
		private readonly string adUnitId;
		private readonly AdSize adSize;
		private readonly AdPosition position;
		private bool loaded;
		private bool hidden;
		private bool destroyed;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			this.adUnitId = adUnitId;
			this.adSize = adSize;
			this.position = position;
		}

		public void LoadAd(AdRequest request)
		{
			if (destroyed)
			{
				return;
			}
			loaded = Application.internetReachability != NetworkReachability.NotReachable;
			if (!loaded)
			{
				Engine.Print("AdMob banner " + adUnitId + ": failed to load (network not reachable)");
				return;
			}
			Print();
		}

		public void Show()
		{
			if (destroyed)
			{
				return;
			}
			hidden = false;
			Print();
		}

		public void Hide()
		{
			if (destroyed || hidden)
			{
				return;
			}
			hidden = true;
			if (loaded)
			{
				Engine.Print("AdMob banner " + adUnitId + ": hidden");
			}
		}

		public void Destroy()
		{
			if (destroyed)
			{
				return;
			}
			destroyed = true;
			Engine.Print("AdMob banner " + adUnitId + ": destroyed");
		}

		// A loaded banner that is not hidden is on screen.
		private void Print()
		{
			if (loaded && !hidden)
			{
				Engine.Print("AdMob banner " + adUnitId + ": shown " + adSize + " at " + position);
			}
		}
	}
}
