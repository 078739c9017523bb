// Stand-in for the mobile-ads SDK (GoogleMobileAds.Api), an ad service: no network, it writes
// what a real one would show to standard output.
using System;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) { }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class BannerView
    {
        private readonly string adUnitId;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request) => Console.WriteLine("banner " + adUnitId + " loaded");

        public void Destroy() => Console.WriteLine("banner " + adUnitId + " destroyed");
    }

    public class InterstitialAd
    {
        private readonly string adUnitId;
        public event EventHandler OnAdLoaded;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        /// <summary>Raises OnAdLoaded, as a loaded ad would.</summary>
        public void LoadAd(AdRequest request) => OnAdLoaded?.Invoke(this, EventArgs.Empty);

        public void Show() => Console.WriteLine("interstitial " + adUnitId + " shown");

        public void Destroy() { }
    }
}
