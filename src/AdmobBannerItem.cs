/*
 * Wraps one AdMob BannerView as a BannerItem. The constructor creates the view once, hidden and at
 * the top of the screen, and later loads reuse it. Load callbacks feed the base state and, through
 * BannerItem, BannerManager. show, hide and destroy update the state before acting on the view.
 */
using System;
using GoogleMobileAds.Api;

namespace TalsaTo
{
public class AdmobBannerItem : BannerItem
{
    private const int HEIGHT = 50;
    
    private string m_adUnitId;
    private BannerView m_bannerView;

    public AdmobBannerItem(AdProvider.AdProviderEnum provider, string adUnitId, int priority)
    : base(provider, priority)
    {
        m_adUnitId = adUnitId;
        // Full screen width, fixed height of 50, anchored at the top. Hidden at once so nothing
        // appears until show() is called.
        m_bannerView = new BannerView(m_adUnitId, new AdSize(AdSize.FullWidth, HEIGHT), AdPosition.Top);
        m_bannerView.Hide();
            
        m_bannerView.OnAdLoaded += HandleOnAdLoaded;
        m_bannerView.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        m_bannerView.OnAdOpening += HandleOnAdOpened;
        m_bannerView.OnAdClosed += HandleOnAdClosed;
        m_bannerView.OnAdLeavingApplication += HandleOnAdLeavingApplication;
    }

    //---------------- Properties ---------------
    public override string adId { get {return m_adUnitId;} }
    
    //---------------- Public Methods ---------------
    
    public override void load()
    {
        // Enters loading before the request is sent, so the loader skips this item while it waits.
        onItemLoad();
        
        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();

        // Load the banner with the request.
        m_bannerView.LoadAd(request);
    }

    public override float getHeightInPixels()
    {
        // The height the view reports. BannerManager sends it with EventShowBanner when the first
        // banner appears.
        return m_bannerView.GetHeightInPixels();
    }
    
    public override void show()
    {
        onItemShow();
        m_bannerView.Show();
    }
    
    public override void hide()
    {
        onItemUnshow();
        m_bannerView.Hide();
    }
    
    public override void destroy()
    {
        onItemDestroy();
        m_bannerView.Destroy();
    }
    

    /// <summary>
    /// Sets loaded through BannerItem, which also lets BannerManager show this banner if a show is
    /// pending.
    /// </summary>
    public void HandleOnAdLoaded(object sender, EventArgs args)
    {
        onItemLoaded();
    }

    /// <summary>
    /// failedToLoad makes shouldLoad true again, so LoadingAd retries this item later.
    /// </summary>
    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        onItemFailedToLoad();
    }

    public void HandleOnAdOpened(object sender, EventArgs args)
    {}

    public void HandleOnAdClosed(object sender, EventArgs args)
    {}

    public void HandleOnAdLeavingApplication(object sender, EventArgs args)
    {}

}
}
