/*
 * Initializes the Google Mobile Ads SDK when the singleton awakes, using the admob config row for
 * the current platform. If there is no such row, initialization is silently skipped.
 */
using System;
using GoogleMobileAds.Api;

namespace TalsaTo
{
public class AdManager : SingletonBase<AdManager>
{
    //---------------- Unity Lifecycle ---------------

    protected override void Awake()
    {
        base.Awake();
        initializeAdmob();
    }

    //---------------- Private Methods ---------------
    private void initializeAdmob()
    {
        AdProviderConfig.AdProviderConfigItem item = getAdProviderConfig(AdProvider.AdProviderEnum.admob);
        if (item == null)
        {
            return;
        }
        
        MobileAds.Initialize(item.param1);
    }
    
    private AdProviderConfig.AdProviderConfigItem getAdProviderConfig(AdProvider.AdProviderEnum adProvider)
    {
        // Both provider id and current platform id must match, so each platform can carry its own
        // parameter in param1.
        Predicate<AdProviderConfig.AdProviderConfigItem> predicate = item => item.adProviderId == (int)adProvider &&
                                                                             item.platformId == SingletonBase<Utils>.instance.platform.id;
        // May yield null, which initializeAdmob treats as having no admob config.
        return TableManager.instance.adProviderConfig.find(predicate);
    }
}
}
