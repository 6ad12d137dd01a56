/*
 * Schedules ad loads for a priority-ordered list, one item per step. Time is measured by summing
 * Time.deltaTime in update(). The first pass begins at startTimeToLoad. Every loadInterval a new
 * pass restarts from the head of the list, and within a pass one more item is tried every
 * itemLoadInterval.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TalsaTo
{
public class LoadingAd<AdItemDerived> where AdItemDerived : AdItem
{

    private List<AdItemDerived> m_adItems;
    /// <summary>
    /// Index of the last item loaded in this pass; -1 makes the next search start at 0.
    /// </summary>
    private int m_currentLoadingItemIndex = -1;
    
    private float m_startTimeToLoad;
    private float m_loadInterval;
    private float m_itemLoadInterval;
    
    //---------------- Constructor ---------------
    
    public LoadingAd(List<AdItemDerived> adItems, float startTimeToLoad, float loadInterval, float itemLoadInterval)
    {
        m_adItems = adItems;
        m_startTimeToLoad = startTimeToLoad;
        m_loadInterval = loadInterval;
        m_itemLoadInterval = itemLoadInterval;
        // Both deadlines start at the start time, so nothing loads before it.
        m_nextTimeDeltaToLoadAllItems = m_startTimeToLoad;
        m_nextTimeDeltaToLoadOneItem = m_startTimeToLoad;
    }
    
    //---------------- Time Interval Control ---------------
    private float m_timeDelta;
    private float m_nextTimeDeltaToLoadAllItems;
    private float m_nextTimeDeltaToLoadOneItem;
    
    
    //---------------- Public Methods ---------------
    public void update()
    {
        m_timeDelta += Time.deltaTime;
        updateForLoading();
    }
    
    
    //---------------- Private Methods ---------------
    
    private void updateForLoading()
    {
        // Example: start 5, loadInterval 60, itemLoadInterval 10. At 5 a pass starts and loads the
        // first item that wants loading. At 15, 25 and so on, later items are tried. At 65 a new
        // pass starts from index 0.
        if(m_timeDelta >= m_nextTimeDeltaToLoadAllItems)
        {
            m_nextTimeDeltaToLoadAllItems = m_timeDelta + m_loadInterval;
            
            m_nextTimeDeltaToLoadOneItem = m_timeDelta + m_itemLoadInterval;
            m_currentLoadingItemIndex = -1;
            loadItem();
        }
        else if(m_timeDelta >= m_nextTimeDeltaToLoadOneItem)
        {
            m_nextTimeDeltaToLoadOneItem = m_timeDelta + m_itemLoadInterval;
            loadItem();
        }
    }
    
    private void loadItem()
    {
        // Items that are loading, loaded or showing are skipped. If no item after the index wants
        // loading, the step does nothing.
        for(int i = m_currentLoadingItemIndex + 1; i < m_adItems.Count; ++i)
        {
            AdItemDerived item = m_adItems[i];
            if(item.shouldLoad())
            {
                m_currentLoadingItemIndex = i;
                item.load();
                break;
            }
        }
    }
}
}
