/*
 * Interstitial base class with a factory for the provider's interstitial item and its show and
 * unshow hooks. Showing marks the item as showing. Unshowing puts it back to initial, so the
 * loader fetches a new ad, and tells InterstitialManager the ad has closed.
 */
namespace TalsaTo
{
public abstract class InterstitialItem : AdItem
{
    
    //---------------- Static Methods ----------------
    
    public static InterstitialItem create(AdProvider.AdProviderEnum adProvider, string adUnitId, int priority)
    {
        // Unknown providers give null, which InterstitialManager skips.
        InterstitialItem item = null;
        
        switch(adProvider)
        {
            case AdProvider.AdProviderEnum.admob:
                item = new AdmobInterstitialItem(adProvider, adUnitId, priority);
                break;
        }
        
        return item;
    }
    
    //---------------- Constructor ---------------
    protected InterstitialItem(AdProvider.AdProviderEnum adProvider, int priority)
    : base(AdType.AdTypeEnum.interstitial, adProvider, priority) {}
    
    //---------------- Private Methods ---------------
    protected override void onItemShow()
    {
        m_state = State.showing;
    }
    
    protected override void onItemUnshow()
    {
        m_state = State.initial;
        SingletonBase<InterstitialManager>.instance.onItemClosed();
    }
}
}
