/*
 * Banner base class with a factory that builds the provider's banner item. It also has a hook that
 * tells BannerManager whenever a banner finishes loading, so a pending show can be served. The
 * show and unshow hooks leave the state unchanged, so a shown banner stays loaded.
 */
using UnityEngine;

namespace TalsaTo
{
public abstract class BannerItem : AdItem
{
    
    //---------------- 派生クラスが実装するメソッド ----------------

    public abstract float getHeightInPixels();
    public abstract void hide();

    //---------------- Static Methods ----------------
    
    public static BannerItem create(AdProvider.AdProviderEnum adProvider, string adUnitId, int priority)
    {
        // Providers without a case give null, and BannerManager skips null items.
        BannerItem item = null;
        
        switch(adProvider)
        {
            case AdProvider.AdProviderEnum.admob:
                item = new AdmobBannerItem(adProvider, adUnitId, priority);
                break;
        }
        
        return item;
    }
    
    //---------------- Constructor ---------------
    protected BannerItem(AdProvider.AdProviderEnum adProvider, int priority)
    : base(AdType.AdTypeEnum.banner, adProvider, priority)
    {}

    protected override void onItemLoaded()
    {
        // The state is updated first so BannerManager's isLoaded scan already sees this item as
        // loaded.
        base.onItemLoaded();
        BannerManager.instance.onItemLoaded();
    }
    
    protected override void onItemShow()
    {}
    
    protected override void onItemUnshow()
    {}
}
}
