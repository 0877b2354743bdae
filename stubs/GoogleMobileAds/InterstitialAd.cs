// Stand-in for the Google Mobile Ads plug-in's InterstitialAd: loads when the network is reachable
// (OnAdLoaded) or fails (OnAdFailedToLoad), answering on the next engine frame as the SDK answers
// later; Show raises OnAdOpening, and InterstitialAd.CloseShown(), the viewer closing the ad (the
// host's back key), raises OnAdClosed.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class InterstitialAd
	{
		private static InterstitialAd shown;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		private readonly string adUnitId;
		private bool loaded;
		private bool destroyed;

		public InterstitialAd(string adUnitId)
		{
			this.adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			bool reachable = Application.internetReachability != NetworkReachability.NotReachable;
			AdEvents.Post(() =>
			{
				if (destroyed)
				{
					return;
				}
				if (reachable)
				{
					loaded = true;
					Engine.Print("AdMob interstitial " + adUnitId + ": loaded");
					if (OnAdLoaded != null)
					{
						OnAdLoaded(this, EventArgs.Empty);
					}
				}
				else
				{
					Engine.Print("AdMob interstitial " + adUnitId + ": failed to load (network not reachable)");
					if (OnAdFailedToLoad != null)
					{
						OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "Network Error" });
					}
				}
			});
		}

		public bool IsLoaded()
		{
			return loaded && !destroyed;
		}

		// A loaded ad shows once, full screen, until the viewer closes it.
		public void Show()
		{
			if (!IsLoaded())
			{
				return;
			}
			loaded = false;
			shown = this;
			Engine.Print("AdMob interstitial " + adUnitId + ": shown full screen");
			if (OnAdOpening != null)
			{
				OnAdOpening(this, EventArgs.Empty);
			}
		}

		public void Destroy()
		{
			destroyed = true;
			loaded = false;
			if (shown == this)
			{
				shown = null;
			}
		}

		// The viewer closes the interstitial on screen; false when none is shown.
		public static bool CloseShown()
		{
			InterstitialAd ad = shown;
			if (ad == null)
			{
				return false;
			}
			shown = null;
			Engine.Print("AdMob interstitial " + ad.adUnitId + ": closed");
			if (ad.OnAdClosed != null)
			{
				ad.OnAdClosed(ad, EventArgs.Empty);
			}
			return true;
		}
	}
}
