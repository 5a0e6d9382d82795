// Stand-in for Google Mobile Ads: an interstitial loads at once, and showing it prints a line and closes it as the player would.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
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

    public class InterstitialAd
    {
        private readonly string _adUnitId;
        private bool _loaded;

        public event EventHandler<EventArgs> AdClosed;

        public InterstitialAd(string adUnitId)
        {
            _adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            _loaded = true;
        }

        public bool IsLoaded()
        {
            return _loaded;
        }

        public void Show()
        {
            if (_loaded)
            {
                _loaded = false;
                Debug.Log("Ad " + _adUnitId + " shown and closed");
                AdClosed?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Destroy()
        {
            _loaded = false;
        }
    }
}
