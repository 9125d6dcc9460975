using System;
using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Bottom banner, rewarded video and the exit prompt. SDK events may arrive off the main thread, so
/// their handlers only set flags that Tick acts on.
/// </summary>
public class AdController : MonoBehaviour
{
    public enum ZONE_TYPE { REWARD };

    private static AdController _instance;
    public static AdController instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType<AdController>();
                _instance.Init();
            }
            return _instance;
        }
    }

    // Placeholders: the real ids are not part of the scripts.
    private const string appId = "ADMOB_APP_ID";
    private const string bannerId = "ADMOB_BANNER_ID";
    private const string rewardId = "ADMOB_REWARD_ID";

    public PopupExit popupExit;

    private BannerView banner;
    private RewardBasedVideoAd video;
    private Action onRewarded;
    private bool isBannerLoaded;
    private bool isRewarded;
    private bool isLoading;
    private bool isFailed;
    private float retryTime;

    private void Init()
    {
        MobileAds.Initialize(appId);

        banner = new BannerView(bannerId, AdSize.Banner, AdPosition.Bottom);
        banner.OnAdLoaded += (sender, args) => isBannerLoaded = true;
        banner.LoadAd(new AdRequest.Builder().Build());

        video = RewardBasedVideoAd.Instance;
        video.OnAdLoaded += (sender, args) => isLoading = false;
        video.OnAdFailedToLoad += (sender, args) => { isFailed = true; isLoading = false; };
        video.OnAdRewarded += (sender, args) => isRewarded = true;
    }

    public void Tick()
    {
        if (isBannerLoaded)
        {
            isBannerLoaded = false;
            UIController.instance.menuController.SetBannerBoard((int)banner.GetHeightInPixels());
        }

        if (isRewarded)
        {
            isRewarded = false;
            // A watched video is what the PLAYER_REWARD quest counts (the gem box is its "reward quest").
            DataManager.instance.quest.Get(Enums.Quest.PLAYER_REWARD).Doing();
            if (onRewarded != null) onRewarded();
        }

        // A failed load is retried after 30 seconds; otherwise a used video is replaced at once.
        if (isFailed)
        {
            isFailed = false;
            retryTime = Time.time + 30.0f;
        }
        if (!isLoading && Time.time >= retryTime && !video.IsLoaded())
        {
            isLoading = true;
            video.LoadAd(new AdRequest.Builder().Build(), rewardId);
        }
    }

    /// <summary>
    /// Without a loaded video nothing plays and no reward comes.
    /// </summary>
    public void ShowVideo(ZONE_TYPE zone, Action callback)
    {
        if (video.IsLoaded())
        {
            onRewarded = callback;
            video.Show();
        }
    }

    public void ShowExitAd()
    {
        popupExit.gameObject.SetActive(true);
    }
}
