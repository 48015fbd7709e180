// Stand-in for the Google Mobile Ads plug-in: interstitials that load at once, and show by opening then closing.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public enum Gender { Unknown, Male, Female }

    public class AdFailedToLoadEventArgs : EventArgs { public string Message { get; set; } }

    public class AdRequest
    {
        public List<string> Keywords { get; } = new List<string>();
        public Gender? Gender { get; private set; }
        public DateTime? Birthday { get; private set; }

        public class Builder
        {
            readonly AdRequest _request = new AdRequest();
            public Builder AddKeyword(string keyword) { _request.Keywords.Add(keyword); return this; }
            public Builder SetGender(Gender gender) { _request.Gender = gender; return this; }
            public Builder SetBirthday(DateTime birthday) { _request.Birthday = birthday; return this; }
            public AdRequest Build() => _request;
        }
    }

    public class InterstitialAd
    {
        readonly string _adUnitId;
        bool _loaded, _destroyed;

        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public InterstitialAd(string adUnitId) { _adUnitId = adUnitId; }

        public void LoadAd(AdRequest request)
        {
            // Any non-null request for a non-empty unit id loads, whereas the real SDK asks the ad
            // network and can fail with no fill.
            if (_destroyed || request == null || string.IsNullOrEmpty(_adUnitId))
            {
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = _destroyed ? "Ad destroyed" : "Invalid request" });
                return;
            }
            _loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() => _loaded && !_destroyed;

        public void Show()
        {
            if (!IsLoaded()) return;
            _loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy() { _destroyed = true; _loaded = false; }
    }
}
