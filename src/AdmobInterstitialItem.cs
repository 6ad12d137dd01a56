/*
 * Wraps AdMob interstitials as an InterstitialItem. Unlike the banner, each load builds a new
 * InterstitialAd and attaches the handlers to it. Loaded and failed callbacks feed the base state.
 * The closed callback returns the item to initial and tells InterstitialManager the ad is gone, so
 * a later loader step fetches a new one.
 */
using System;
using GoogleMobileAds.Api;

namespace TalsaTo
{
public class AdmobInterstitialItem : InterstitialItem
{
    private string m_adUnitId;
    private InterstitialAd m_interstitialAd;
    
    public AdmobInterstitialItem(AdProvider.AdProviderEnum provider, string adUnitId, int priority)
    : base(provider, priority)
    {
        // show() needs load() to have run first, since the ad object is only created there.
        m_adUnitId = adUnitId;
    }

    //---------------- Properties ---------------
    public override string adId { get { return m_adUnitId; } }
    
    //---------------- Public Methods ---------------
    
    public override void load()
    {
        // Enters loading first, so the loader will not pick this item again while the new request
        // is pending.
        onItemLoad();
        
        // An InterstitialAd serves one ad only, so each load creates a fresh one in place of the last.
        if (m_interstitialAd != null)
        {
            m_interstitialAd.Destroy();
        }
        m_interstitialAd = new InterstitialAd(m_adUnitId);
        
        m_interstitialAd.OnAdLoaded += HandleOnAdLoaded;
        m_interstitialAd.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        m_interstitialAd.OnAdOpening += HandleOnAdOpened;
        m_interstitialAd.OnAdClosed += HandleOnAdClosed;
        m_interstitialAd.OnAdLeavingApplication += HandleOnAdLeavingApplication;

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();

        // Load the interstitial with the request.
        m_interstitialAd.LoadAd(request);
    }
    
    public override void show()
    {
        onItemShow();
        // Entering showing first means InterstitialManager's isLoaded scan no longer selects this
        // item.
        m_interstitialAd.Show();
    }
    
   
    public override void destroy()
    {
        onItemDestroy();
        // Null until the first load.
        if (m_interstitialAd != null)
        {
            m_interstitialAd.Destroy();
        }
    }
    

    //---------------- Event ---------------
    public void HandleOnAdLoaded(object sender, EventArgs args)
    {
        onItemLoaded();
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        onItemFailedToLoad();
    }

    public void HandleOnAdOpened(object sender, EventArgs args)
    {}

    /// <summary>
    /// Through InterstitialItem this resets the state to initial, which makes shouldLoad true, and
    /// notifies InterstitialManager.
    /// </summary>
    public void HandleOnAdClosed(object sender, EventArgs args)
    {
        onItemUnshow();
    }

    public void HandleOnAdLeavingApplication(object sender, EventArgs args)
    {}

}
}
