/*
 * Tracks the load state of one ad unit and the state changes that subclasses drive. load() calls
 * onItemLoad to enter loading. SDK callbacks then move the item to loaded or failedToLoad,
 * subclass show hooks may set showing, and destroy returns it to initial. Managers poll isLoaded
 * to choose an item to show and shouldLoad to choose one to load, so that poll never reloads an
 * item that is loading, loaded or showing.
 */
using GoogleMobileAds.Api;
using UnityEngine;

namespace TalsaTo
{
public abstract class AdItem
{
    private AdType.AdTypeEnum m_type;
    private AdProvider.AdProviderEnum m_provider;
    private int m_priority;
    
    /// <summary>
    /// Starts as initial, the enum's default value, so shouldLoad is true for a freshly built item.
    /// </summary>
    protected State m_state;
    protected enum State
    {
        initial,
        loading,
        loaded,
        failedToLoad,
        showing
    }

    //---------------- 派生クラスが実装するメソッド ----------------

    public abstract string adId { get; }
    protected abstract void onItemShow();
    protected abstract void onItemUnshow();
    public abstract void load();
    public abstract void show();
    public abstract void destroy();
      
    //---------------- Constructor ---------------
    public AdItem(AdType.AdTypeEnum type, AdProvider.AdProviderEnum provider, int priority)
    {
        m_type = type;
        m_provider = provider;
        m_priority = priority;
    }
    
    //---------------- Properties ---------------

    public int priority { get {return m_priority;} }
    public string providerName { get { return m_provider.ToString(); } }

    //---------------- Public Methods ---------------
        
    public bool isLoaded()
    {
        return m_state == State.loaded;
    }
    
    public bool shouldLoad()
    {
        // A failed item becomes eligible again, so the loader retries it on a later step.
        return m_state == State.failedToLoad || m_state == State.initial;
    }

    
    /// <summary>
    /// Subclasses call this at the start of load(), so shouldLoad turns false while the request is
    /// in flight.
    /// </summary>
    protected virtual void onItemLoad()
    {
        setState(State.loading);
    }
        
    protected virtual void onItemLoaded()
    {
        setState(State.loaded);
    }

    protected virtual void onItemFailedToLoad()
    {
        setState(State.failedToLoad);
    }

    protected virtual void onItemDestroy()
    {
        setState(State.initial);
    }
        
    protected void setState(State state)
    {
        m_state = state;
    }

}
}
