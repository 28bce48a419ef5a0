using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Initialises the Mobile Ads SDK and keeps one interstitial loaded for ShowInterstitialAd.
/// </summary>
public class AdsManager : MonoBehaviour
{
    public static AdsManager instance;

    [SerializeField]
    private string appId;
    [SerializeField]
    private string interstitialAdUnitId;

    private InterstitialAd interstitial;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        MobileAds.Initialize(appId);
        RequestInterstitial();
    }

    void RequestInterstitial()
    {
        interstitial = new InterstitialAd(interstitialAdUnitId);
        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
    }

    /// <summary>
    /// Shows the interstitial only when one is loaded, then loads the next.
    /// </summary>
    public void ShowInterstitialAd()
    {
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
            RequestInterstitial();
        }
    }
}
