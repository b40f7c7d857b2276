// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api): a plain ad service with no
// network. Each ad keeps whether it is loaded and shown; a shown interstitial is closed at once,
// as a user would, and a shown rewarded video rewards and then closes.
using System;

namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Center,
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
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

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public static class MobileAds
    {
        public static string AppId { get; private set; }

        public static void Initialize(string appId)
        {
            AppId = appId;
        }
    }

    public class BannerView
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            AdUnitId = adUnitId;
            Position = position;
        }

        public string AdUnitId { get; private set; }
        public AdPosition Position { get; private set; }
        public bool IsLoaded { get; private set; }
        public bool IsShown { get; private set; }

        public void LoadAd(AdRequest request)
        {
            IsLoaded = true;
            IsShown = true;
        }

        public void Show()
        {
            IsShown = true;
        }

        public void Hide()
        {
            IsShown = false;
        }
    }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId)
        {
            AdUnitId = adUnitId;
        }

        public string AdUnitId { get; private set; }
        public bool IsLoaded { get; private set; }
        public int ShowCount { get; private set; }

        public void LoadAd(AdRequest request)
        {
            // Loading succeeds at once and raises no loaded or failed event, whereas the plug-in
            // loads over the network and reports through OnAdLoaded or OnAdFailedToLoad.
            IsLoaded = true;
        }

        public void Show()
        {
            if (!IsLoaded)
            {
                return;
            }
            ShowCount++;
            IsLoaded = false;
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            IsLoaded = false;
            OnAdClosed = null;
        }
    }

    public class RewardBasedVideoAd
    {
        public static readonly RewardBasedVideoAd Instance = new RewardBasedVideoAd();

        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        public string AdUnitId { get; private set; }
        public bool IsLoaded { get; private set; }
        public int LoadCount { get; private set; }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            AdUnitId = adUnitId;
            IsLoaded = true;
            LoadCount++;
        }

        public void Show()
        {
            if (!IsLoaded)
            {
                return;
            }
            IsLoaded = false;
            // The reward is always 10 of type coins in this stub, whereas the plug-in passes the
            // reward set for the ad unit.
            OnAdRewarded?.Invoke(this, new Reward { Type = "coins", Amount = 10 });
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
