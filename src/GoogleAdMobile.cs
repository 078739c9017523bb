/*
 * Shows a banner ad at the bottom of the screen while this component lives: Start creates and
 * loads it, and OnDestroy releases it.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class GoogleAdMobile : MonoBehaviour
{
    private BannerView bannerView;

    private void Start()

    {
        RequestBanner();
    }
    private void RequestBanner()
    {
        //test  banner ad
        string adUnitId = "ca-app-pub-3940256099942544/6300978111";
        bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);
        AdRequest request = new AdRequest.Builder().Build();
        bannerView.LoadAd(request);

    }

    private void OnDestroy()
    {
        // bannerView is assigned only in RequestBanner, so this relies on Start having run.
        bannerView.Destroy();
    }

}
