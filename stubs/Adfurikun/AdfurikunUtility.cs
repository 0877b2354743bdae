// Stand-in for the Adfurikun SDK's AdfurikunUtility component: holds the custom-size banners it
// was asked to add, addressed by the index they were added at, and shows or hides them.
using System.Collections.Generic;
using UnityEngine;

public class AdfurikunUtility : MonoBehaviour
{
	private readonly List<AdfurikunBannerAd> customSizeAds = new List<AdfurikunBannerAd>();

	public void addCustomSizeAd(string appID, float x, float y, float width, float height, AdfurikunBannerAd.AndroidTransition transition, bool show)
	{
		AdfurikunBannerAd ad = new AdfurikunBannerAd(appID, x, y, width, height, transition);
		customSizeAds.Add(ad);
		if (show)
		{
			ad.Show();
		}
	}

	// An index no banner was added at is ignored, as the SDK ignores it.
	public void showCustomSizeAd(int index)
	{
		if (index >= 0 && index < customSizeAds.Count)
		{
			customSizeAds[index].Show();
		}
	}

	public void hideCustomSizeAd(int index)
	{
		if (index >= 0 && index < customSizeAds.Count)
		{
			customSizeAds[index].Hide();
		}
	}
}
