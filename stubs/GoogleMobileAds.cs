// A plain stand-in for the Google Mobile Ads plug-in, an ad service that can't be had here: no ad is
// fetched or shown; a shown ad writes one line and raises the events a finished ad raises.
using System;

namespace GoogleMobileAds.Api {
    public static class MobileAds {
        public static void Initialize (string appId) { }
    }

    public class AdRequest {
        public class Builder {
            public AdRequest Build () => new AdRequest();
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs { }

    public class Reward : EventArgs { }

    public class RewardBasedVideoAd {
        private bool loaded;
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
        public event EventHandler<EventArgs> OnAdLoaded, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;

        /// <summary>
        /// Loads at once and raises OnAdLoaded before returning; the plug-in fetches ads over the
        /// network and reports later.
        /// </summary>
        public void LoadAd (AdRequest request, string adUnitId) {
            this.loaded = true;
            this.OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded () => this.loaded;

        /// <summary>
        /// Runs no ad: reward and close follow at once.
        /// </summary>
        public void Show () {
            if (!this.loaded) {
                return;
            }
            this.loaded = false;
            Console.WriteLine("A rewarded video was shown and watched to the end");
            this.OnAdRewarded?.Invoke(this, new Reward());
            this.OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class InterstitialAd {
        private bool loaded;
        public event EventHandler<EventArgs> OnAdOpening, OnAdClosed;

        public InterstitialAd (string adUnitId) { }

        public void LoadAd (AdRequest request) => this.loaded = true;
        public bool IsLoaded () => this.loaded;
        public void Destroy () => this.loaded = false;

        public void Show () {
            if (!this.loaded) {
                return;
            }
            this.loaded = false;
            Console.WriteLine("An interstitial was shown");
            this.OnAdOpening?.Invoke(this, EventArgs.Empty);
            this.OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
