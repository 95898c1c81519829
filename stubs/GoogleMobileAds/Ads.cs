// Stand-in of the ad plug-in: there is no ad network here, so the banner logs what it is told.
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();
	}

	public class AdRequest
	{
	}

	public class BannerView
	{
		public BannerView(string adUnitId, AdSize adSize, AdPosition position) {
			Debug.Log("Ads: banner created at the " + position);
		}

		public void LoadAd(AdRequest request) {
			Debug.Log("Ads: banner loaded");
		}

		public void Show() {
			Debug.Log("Ads: banner shown");
		}

		public void Hide() {
			Debug.Log("Ads: banner hidden");
		}
	}
}
