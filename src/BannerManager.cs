/*
 * Keeps the current platform's banner units in priority order and shows at most one at a time.
 * Awake builds the items from the ad-unit table, sorts them, and hands the same list to a
 * LoadingAd that Update drives. show() records the wish to show and picks the first loaded item.
 * If none is loaded yet, the wish is kept, and each later item load runs show() again, which can
 * also switch to a better-priority item. The first banner is not shown directly. It is announced
 * through EventShowBanner, which carries m_show and the height.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TalsaTo
{
public class BannerManager : SingletonBaseHavingNotifyEvent<BannerManager>
{
    private List<BannerItem> m_bannerItems = new List<BannerItem>();
    /// <summary>
    /// Set by show and cleared by hide. onItemLoaded does nothing while it is false.
    /// </summary>
    private bool m_shouldShow;
    private BannerItem m_currentItem;
    private LoadingAd<BannerItem> m_loadingAd;
    /// <summary>
    /// Deferred show sent out with EventShowBanner. It shows whatever m_currentItem is when
    /// invoked, or nothing if hide cleared it in the meantime.
    /// </summary>
    private Action m_show;
    
    //---------------- Unity Lifecycle ---------------

    protected override void Awake()
    {
        base.Awake();

        m_show = () =>
        {
                if(m_currentItem != null)
                {
                    m_currentItem.show();
                }
            };
            
        initializeBannerItems();
        // LoadingAd keeps this same list object, so the items must be created and sorted before
        // this line.
        m_loadingAd = new LoadingAd<BannerItem>(m_bannerItems, TableManager.instance.getClientParamsItem().startTimeToLoadBanner,
        TableManager.instance.getClientParamsItem().bannerLoadInterval, TableManager.instance.getClientParamsItem().bannerItemLoadInterval);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        
        // Hides the current banner and clears m_shouldShow before the views are destroyed.
        hide();
        destroyAllItems();
    }
    
    private void Update()
    {
        m_loadingAd.update();
    }
    
    //---------------- Public Methods ---------------
    public void show()
    {
        m_shouldShow = true;

        // The list is in ascending priority order, so the first loaded item wins. For example,
        // with priorities 1 and 2 both loaded, priority 1 is chosen.
        for(int i = 0; i < m_bannerItems.Count; ++i)
        {
            if(m_bannerItems[i].isLoaded())
            {
                if(m_currentItem != m_bannerItems[i])
                {
                    if(m_currentItem == null)
                    {
                        m_currentItem = m_bannerItems[i];
                        // First banner: only the event is sent here. The banner appears when the
                        // m_show carried by the event is invoked.
                        notify(EventShowBanner.acquire(m_show, m_currentItem.getHeightInPixels()));
                    }
                    else
                    {
                        // Another banner is already current: swap directly, hiding the old one
                        // first.
                        m_currentItem.hide();
                        m_currentItem = m_bannerItems[i];
                        m_currentItem.show();
                    }
                }
                
                // Stops at the first loaded item even when it is already current, so
                // lower-priority items are not considered.
                break;
            }
        }
    }
    
    public void hide()
    {
        if(m_currentItem != null)
        {
            m_currentItem.hide();
            m_currentItem = null;
        }
        
        m_shouldShow = false;
    }
    
    public void onItemLoaded()
    {
        if(m_shouldShow == false) { return; }
        
        show();
    }
    
    //---------------- Private Methods ---------------
    private void initializeBannerItems()
    {
        initializeBannerItemsOfAllProviders();
        // Ascending priority value, so smaller numbers come first both in show() and in the
        // loader's scan.
        m_bannerItems.Sort((lhs, rhs) => lhs.priority - rhs.priority);
    }
    
    private void initializeBannerItemsOfAllProviders()
    {
        // Tries every provider enum value. Providers that BannerItem.create does not handle add
        // nothing.
        Array adProviders = Enum.GetValues(typeof(AdProvider.AdProviderEnum));
        for(int i = 0; i < adProviders.Length; ++i)
        {
            AdProvider.AdProviderEnum provider = (AdProvider.AdProviderEnum)adProviders.GetValue(i);
            initializeBannerItemsOfOneProvider(provider);
        }
    }
    
    private void initializeBannerItemsOfOneProvider(AdProvider.AdProviderEnum adProvider)
    {
        List<AdUnit.AdUnitItem> adUnits = getAdUnits(adProvider);
        
        for(int i = 0; i < adUnits.Count; ++i)
        {
            AdUnit.AdUnitItem adUnitItem = adUnits[i];
            BannerItem item = BannerItem.create(adProvider, adUnitItem.unitId, adUnitItem.priority);
            if(item != null)
            {
                m_bannerItems.Add(item);
            }
        }
    }
    
    private List<AdUnit.AdUnitItem> getAdUnits(AdProvider.AdProviderEnum adProvider)
    {
        Predicate<AdUnit.AdUnitItem> predicate = item => item.adProviderId == (int)adProvider &&
                                                         item.platformId == SingletonBase<Utils>.instance.platform.id &&
                                                         item.adTypeId == (int)AdType.AdTypeEnum.banner;
        // All rows for this provider and the current platform that have the banner ad type.
        return TableManager.instance.adUnit.findAll(predicate);
    }
    
    private void destroyAllItems()
    {
        for(int i = 0; i < m_bannerItems.Count; ++i)
        {
            m_bannerItems[i].destroy();
        }
    }
}
}
