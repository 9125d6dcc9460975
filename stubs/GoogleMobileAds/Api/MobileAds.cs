// Stand-in for the Google Mobile Ads Unity SDK (headless): no network and nothing is shown. A load
// succeeds at once (OnAdLoaded); RewardBasedVideoAd.Show plays nothing and raises OnAdRewarded.
// Stand-in only: MobileAds.FailLoads makes video loads fail (OnAdFailedToLoad) and keeps banners from loading.
namespace GoogleMobileAds.Api
{
    using System;

    public class MobileAds
    {
        public static bool FailLoads;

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

    public class Reward : EventArgs
    {
    }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;

        private bool loaded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            if (MobileAds.FailLoads)
            {
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
                return;
            }
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            OnAdRewarded?.Invoke(this, new Reward());
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);

        public int Height { get; }

        public AdSize(int width, int height)
        {
            Height = height;
        }
    }

    public enum AdPosition { Bottom }

    // No device: one pixel per density-independent pixel.
    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;

        private readonly AdSize size;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            size = adSize;
        }

        public void LoadAd(AdRequest request)
        {
            if (!MobileAds.FailLoads) OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public float GetHeightInPixels()
        {
            return size.Height;
        }
    }
}
