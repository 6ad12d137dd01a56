/*
 * Holds the platform's interstitial units in priority order, loads them through a LoadingAd that
 * Update ticks, and shows one at a time. show() picks the first loaded item. If none is ready, it
 * notifies EventInterstitialClosed with false at once. When the shown item closes, its hook calls
 * onItemClosed, which frees the slot and notifies with true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TalsaTo
{
public class InterstitialManager : SingletonBaseHavingNotifyEvent<InterstitialManager>
{
    /// <summary>
    /// Non-null while an interstitial is showing. During that time show() returns at once and sends
    /// no event.
    /// </summary>
    private InterstitialItem m_currentItem;
    private List<InterstitialItem> m_interstitialItems = new List<InterstitialItem>();
    private LoadingAd<InterstitialItem> m_loadingAd;
    
    //---------------- Unity Lifecycle ---------------
    
    protected override void Awake()
    {
        base.Awake();
        initializeInterstitialItems();
        // LoadingAd keeps this list object, so it must already be filled and sorted here.
        m_loadingAd = new LoadingAd<InterstitialItem>(m_interstitialItems, TableManager.instance.getClientParamsItem().startTimeToLoadInterstitial,
        TableManager.instance.getClientParamsItem().interstitialLoadInterval, TableManager.instance.getClientParamsItem().interstitialItemLoadInterval);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        destroyAllItems();
    }
    
    private void Update()
    {
        m_loadingAd.update();
    }
    
    public void show()
    {
        if(m_currentItem != null) { return; }
        
        // Ascending priority order; the first loaded item is shown.
        for(int i = 0; i < m_interstitialItems.Count; ++i)
        {
            if(m_interstitialItems[i].isLoaded())
            {
                m_currentItem = m_interstitialItems[i];
                m_currentItem.show();
                return;
            }
        }
                
        // No ad was ready; the false flag tells listeners that nothing was shown.
        notify(EventInterstitialClosed.acquire(false));
    }
    
    public void onItemClosed()
    {
        m_currentItem = null;
        
        // true tells listeners that an ad was shown and has now closed.
        notify(EventInterstitialClosed.acquire(true));
    }
    
    
    //---------------- Private Methods ---------------
    private void initializeInterstitialItems()
    {
        initializeInterstitialItemsOfAllProviders();
        // Same ascending priority order as the banners use.
        m_interstitialItems.Sort((lhs, rhs) => lhs.priority - rhs.priority);
    }
    
    private void initializeInterstitialItemsOfAllProviders()
    {
        Array adProviders = Enum.GetValues(typeof(AdProvider.AdProviderEnum));
        for(int i = 0; i < adProviders.Length; ++i)
        {
            AdProvider.AdProviderEnum provider = (AdProvider.AdProviderEnum)adProviders.GetValue(i);
            initializeInterstitialItemsOfOneProvider(provider);
        }
    }
    
    private void initializeInterstitialItemsOfOneProvider(AdProvider.AdProviderEnum adProvider)
    {
        List<AdUnit.AdUnitItem> adUnits = getAdUnits(adProvider);
        
        for(int i = 0; i < adUnits.Count; ++i)
        {
            AdUnit.AdUnitItem adUnitItem = adUnits[i];
            InterstitialItem item = InterstitialItem.create(adProvider, adUnitItem.unitId, adUnitItem.priority);
            if(item != null)
            {
                m_interstitialItems.Add(item);
            }
        }
    }
    
    private List<AdUnit.AdUnitItem> getAdUnits(AdProvider.AdProviderEnum adProvider)
    {
        Predicate<AdUnit.AdUnitItem> predicate = item => item.adProviderId == (int)adProvider &&
                                                         item.platformId == SingletonBase<Utils>.instance.platform.id &&
                                                         item.adTypeId == (int)AdType.AdTypeEnum.interstitial;
        return TableManager.instance.adUnit.findAll(predicate);
    }
    
    private void destroyAllItems()
    {
        for(int i = 0; i < m_interstitialItems.Count; ++i)
        {
            m_interstitialItems[i].destroy();
        }
    }
}
}
