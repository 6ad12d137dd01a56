// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): a plain ad service that serves no ads. A load is
// answered with OnAdLoaded on a later frame; an interstitial's Show opens it and the player closes it at once.
// Written from how the game calls the SDK; not the SDK's code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>
        /// Setting that names ad units, separated by commas, whose first load finds no ad.
        /// </summary>
        public const string NO_FILL_VARIABLE = "MOBILE_ADS_NO_FILL";

        internal static HashSet<string> m_noFill = new HashSet<string>(
            (Environment.GetEnvironmentVariable(NO_FILL_VARIABLE) ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries));

        /// <summary>
        /// The stand-in serves no ads, so there is nothing to set up for the app.
        /// </summary>
        public static void Initialize(string appId)
        {
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        /// <summary>
        /// A width of the whole screen.
        /// </summary>
        public const int FullWidth = -1;

        public AdSize(int width, int height)
        {
            Height = height;
        }

        /// <summary>
        /// In density-independent points.
        /// </summary>
        public int Height { get; private set; }
    }

    public enum AdPosition
    {
        Top
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }

    /// <summary>
    /// The events and loading shared by banners and interstitials.
    /// </summary>
    public abstract class AdBase
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        protected AdBase(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public string adUnitId { get; private set; }

        protected bool isLoaded { get; private set; }

        private bool isDestroyed { get; set; }

        private bool isUsed { get; set; }

        public void LoadAd(AdRequest request)
        {
            Engine.nextFrame(() =>
            {
                // An interstitial serves one ad: once shown, the object loads no other.
                if (isDestroyed || isUsed)
                {
                    return;
                }
                if (MobileAds.m_noFill.Remove(adUnitId))
                {
                    raise(OnAdFailedToLoad, new AdFailedToLoadEventArgs { Message = "No fill" });
                    return;
                }
                isLoaded = true;
                raise(OnAdLoaded, EventArgs.Empty);
            });
        }

        public void Destroy()
        {
            isDestroyed = true;
            isLoaded = false;
        }

        protected void open()
        {
            isUsed = true;
            raise(OnAdOpening, EventArgs.Empty);
        }

        protected void close()
        {
            isLoaded = false;
            raise(OnAdClosed, EventArgs.Empty);
        }

        private void raise<T>(EventHandler<T> handler, T args)
        {
            if (handler != null)
            {
                handler(this, args);
            }
        }
    }

    public class BannerView : AdBase
    {
        private AdSize m_adSize;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) : base(adUnitId)
        {
            m_adSize = adSize;
        }

        /// <summary>
        /// The banner on screen, if any.
        /// </summary>
        public static BannerView shown { get; private set; }

        public void Show() { shown = this; }

        public void Hide()
        {
            if (shown == this)
            {
                shown = null;
            }
        }

        public float GetHeightInPixels()
        {
            return m_adSize.Height * Screen.dpi / 160;
        }
    }

    public class InterstitialAd : AdBase
    {
        public InterstitialAd(string adUnitId) : base(adUnitId)
        {
        }

        /// <summary>
        /// The units whose interstitials were shown, in order.
        /// </summary>
        public static List<string> shows = new List<string>();

        public void Show()
        {
            if (!isLoaded)
            {
                return;
            }
            shows.Add(adUnitId);
            open();
            Engine.nextFrame(close);
        }
    }
}
