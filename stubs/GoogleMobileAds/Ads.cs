// Stand-in for Google Mobile Ads: banners and interstitials load at once and are only printed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds
{
    /// <summary>The ad network the views ask: it fills every request.</summary>
    internal static class AdNetwork
    {
        internal static bool Fill(Api.AdRequest request) { return request != null; }
        internal static void Display(string what) { Engine.Print(what); }
    }
}

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Top, Bottom }

    public class AdRequest
    {
        public const string TestDeviceSimulator = "SIMULATOR";
        public List<string> TestDevices { get; private set; }

        public class Builder
        {
            private readonly List<string> _devices = new List<string>();

            public Builder AddTestDevice(string deviceId)
            {
                _devices.Add(deviceId);
                return this;
            }

            public AdRequest Build() { return new AdRequest { TestDevices = new List<string>(_devices) }; }
        }
    }

    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        private bool _loaded;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        public void LoadAd(AdRequest request)
        {
            _loaded = AdNetwork.Fill(request);
            if (_loaded) OnAdLoaded?.Invoke(this, EventArgs.Empty);
            else OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
        }

        public void Show() { if (_loaded) AdNetwork.Display("banner shown"); }
        public void Hide() { if (_loaded) AdNetwork.Display("banner hidden"); }
        public void Destroy() { _loaded = false; }
    }

    public class InterstitialAd
    {
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;
        private bool _loaded;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request)
        {
            _loaded = AdNetwork.Fill(request);
            if (!_loaded) OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
        }

        public bool IsLoaded() { return _loaded; }

        /// <summary>Shows the ad and, as the viewer closes it, raises OnAdClosed.</summary>
        public void Show()
        {
            if (!_loaded) return;
            _loaded = false;
            AdNetwork.Display("interstitial shown");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy() { _loaded = false; }
    }
}
