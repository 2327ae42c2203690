// Stand-in for the Google Mobile Ads plug-in (an ad service, not rebuilt): it prints what it is asked.
// A request loads at once; a shown interstitial is closed on a later frame, raising AdClosed.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            /// <summary>
            /// The device id is dropped here. The plug-in's builder adds it to the request's test
            /// devices.
            /// </summary>
            public Builder AddTestDevice(string deviceId)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class BannerView
    {
        private readonly string adUnitId;

        /// <summary>
        /// Size and position are ignored here. The plug-in uses them to size and place the banner.
        /// </summary>
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            Debug.Log("[ads] banner loaded and shown: " + adUnitId);
        }

        public void Show()
        {
            Debug.Log("[ads] banner shown");
        }

        public void Hide()
        {
            Debug.Log("[ads] banner hidden");
        }
    }

    public class InterstitialAd
    {
        private readonly string adUnitId;
        private bool loaded;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public event EventHandler<EventArgs> AdClosed;

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            Debug.Log("[ads] interstitial loaded: " + adUnitId);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                Debug.Log("[ads] interstitial not loaded: " + adUnitId);
                return;
            }
            loaded = false;
            Debug.Log("[ads] interstitial shown: " + adUnitId);
            Host.Later(() =>
            {
                Debug.Log("[ads] interstitial closed: " + adUnitId);
                AdClosed?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Destroy()
        {
            loaded = false;
            Debug.Log("[ads] interstitial destroyed: " + adUnitId);
        }
    }
}
