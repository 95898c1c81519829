using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Keeps one banner at the bottom of the screen: shown during a game, hidden on the menu.
/// </summary>
public class AdMobManager : MonoBehaviour {

	public string adUnitId;

	private BannerView bannerView;

	// The banner is made in Awake, since SceneMaster hides it in Start.
	void Awake () {
		bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);
		bannerView.LoadAd(new AdRequest());
	}

	public void showBanner() {
		bannerView.Show();
	}

	public void hideBanner() {
		bannerView.Hide();
	}
}
