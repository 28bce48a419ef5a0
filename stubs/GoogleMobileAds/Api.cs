// A plain stand-in for the Google Mobile Ads Unity plug-in, with only what the game calls. No network
// and no ad: an interstitial loads at once, and showing one prints it.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }

    public static class MobileAds
    {
        public static void Initialize(string appId) => Console.WriteLine("Mobile Ads initialised for app " + appId);
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request) => loaded = true;

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded)
                return;
            Console.WriteLine("Interstitial shown for ad unit " + adUnitId);
            loaded = false;
        }
    }
}
