/*
 * Wraps Google Mobile Ads for three formats: a rewarded video, a bottom banner and an
 * interstitial. init must run first: it sets the reward kind to Level and wires the rewarded-video
 * handlers. ShowRewardBasedVideo records which reward to grant before showing, so
 * HandleRewardBasedVideoRewarded can add level points or switch on a one-session GameController
 * flag and raise the matching event. Two flags, failedToLoadRewardInterstitial and
 * showedLoadedReward, track the rewarded video's load state and choose the message shown when no
 * ad is ready. Banner and interstitial are created by LoadBanner and LoadInterstitial, and a new
 * interstitial is loaded each time one closes.
 */
using GoogleMobileAds.Api;
using System;
using UnityEngine;

public class GMA : MonoBehaviour
{
    /// <summary>
    /// Selects what a rewarded video grants: Level adds unlock points to the saved global state,
    /// and each other value turns on one GameController flag and raises its own event.
    /// </summary>
    public enum AdRewardType
    {
        Level,
        CS,
        TS,
        RS,
        SS,
        AS
    }

    private InterstitialAd interstitial;
    private BannerView bannerView;
    /// <summary>
    /// Holds the shared RewardBasedVideoAd.Instance. InitRewardInterstitial adds its handlers with
    /// +=, so every init call adds another set of handlers.
    /// </summary>
    private RewardBasedVideoAd rewardBasedVideo;
    public event System.Action OnRewardLevelPointReceived;
    public event System.Action OnRewardCSReceived;
    public event System.Action OnRewardRSReceived;
    public event System.Action OnRewardTSReceived;
    public event System.Action OnRewardSSReceived;
    public event System.Action OnRewardASReceived;
    public event System.Action OnShowVideoAdFailed;
    /// <summary>
    /// Set by ShowRewardBasedVideo before the video opens and read when the reward arrives; init
    /// resets it to Level.
    /// </summary>
    public AdRewardType adRewardType { get; private set; }

    /// <summary>
    /// Set when a load fails. It is cleared by a successful load, or by the next
    /// ShowRewardBasedVideo call, which then retries the load.
    /// </summary>
    private bool failedToLoadRewardInterstitial = false;
    /// <summary>
    /// True after a loaded video was shown, or when init skips preloading; false once a new load is
    /// requested or finishes. If it is true while nothing is loaded, no load is pending, so
    /// ShowRewardBasedVideo starts one.
    /// </summary>
    private bool showedLoadedReward = false;

    String adUnitBannerId = "android_banner_id";
    String adUnitInterstitialId = "android_interstitial_id";
    String adUnitRewardedInterstitialId = "YOUR_REWARDED_AD_UNIT_ID";

    public void init()
    {                
        adRewardType = AdRewardType.Level;                      
        InitRewardInterstitial();
    }

    private void InitRewardInterstitial()
    {
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        
        // When the saved LUnB flag is set, no video is preloaded. showedLoadedReward is set
        // instead, so the first ShowRewardBasedVideo call requests a load rather than reporting
        // that one is still loading.
        if (!GameController.instance.global.LUnB)
            LoadRewardBasedVideo();
        else showedLoadedReward = true;
    }

    private void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        if(GameController.instance.isDebug)
            Toast.ShowAppend("HandleRewardBasedVideoOpened", 10f);
    }

    private void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        // A ready ad clears both flags, so the fallbacks in ShowRewardBasedVideo do not react to
        // an earlier failure.
        failedToLoadRewardInterstitial = false;
        showedLoadedReward = false;
        if (GameController.instance.isDebug)
            Toast.ShowAppend("HandleRewardBasedVideoLoaded args", 10f);
    }

    private void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        failedToLoadRewardInterstitial = true;
        if (GameController.instance.isDebug)
            Toast.ShowAppend("Reward video Failed to load: " + args.Message, 10f);
        GameController.instance.gaLogEvent("RewardVideo", "FailedLoading", args.Message, 1);
    }

    private void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        // The reported amount is rounded and raised to at least 2, so 1.0 gives 2 and 5.2 gives 5;
        // only the Level reward uses this number.
        int amountC = Mathf.RoundToInt((float)args.Amount);
        if (amountC < 2)
            amountC = 2;
        if (GameController.instance.isDebug)
        {
            Toast.ShowAppend("HandleRewardBasedVideoRewarded", 10f);
            Toast.ShowAppend("Reward type: " + args.Type + " amount: " + args.Amount.ToString() + " amountC: " + amountC, 10f);
        }

        if (adRewardType == AdRewardType.Level)
        {
            // Level points are added to the saved global state and written at once with
            // Global.Save, before listeners are told.
            GameController.instance.global.canUnL += amountC;
            Toast.ShowAppend(L.successfulUnlock, 3f);
            Global.Save(GameController.instance.global, true, true);

            if (amountC > 0 && GameController.instance.global.canUnL > 0 && OnRewardLevelPointReceived != null)
                OnRewardLevelPointReceived();
        }
        else
         if (adRewardType == AdRewardType.CS || adRewardType == AdRewardType.RS || adRewardType == AdRewardType.TS || adRewardType == AdRewardType.SS || adRewardType == AdRewardType.AS)
        {
            // Each session reward sets its GameController flag before raising its event, so
            // listeners already see the unlocked state; nothing is saved on this path.
            if (adRewardType == AdRewardType.CS)
            {
                GameController.instance.trCSActive = true;
                if (OnRewardCSReceived != null)
                    OnRewardCSReceived();
                Debug.Log("trCSActive = true");                
                Toast.ShowAppend(L.cosmicUnlockedForOneSession, 3f);
            }      
            else
            if (adRewardType == AdRewardType.TS)
            {
                GameController.instance.trTSActive = true;
                if (OnRewardTSReceived != null)
                    OnRewardTSReceived();
                Debug.Log("trTSActive = true");
                Toast.ShowAppend(L.telekineticUnlockedForOneSession, 3f);
            }
            else
            if (adRewardType == AdRewardType.RS)
            {
                GameController.instance.trRSActive = true;
                if (OnRewardRSReceived != null)
                    OnRewardRSReceived();
                Debug.Log("trRSActive = true");
                Toast.ShowAppend(L.rainbowUnlockedForOneSession, 3f);
            }
            else
            if (adRewardType == AdRewardType.SS)
            {
                GameController.instance.trSSActive = true;
                if (OnRewardSSReceived != null)
                    OnRewardSSReceived();
                Debug.Log("trSSActive = true");
                Toast.ShowAppend(L.steamUnlockedForOneSession, 3f);
            }
            else
            if (adRewardType == AdRewardType.AS)
            {
                GameController.instance.trASActive = true;
                if (OnRewardASReceived != null)
                    OnRewardASReceived();
                Debug.Log("trASActive = true");
                Toast.ShowAppend(L.angelUnlockedForOneSession, 3f);
            }
        }
        else
        {
            Debug.Log("Wrong reward: " + adRewardType);
            Toast.ShowAppend("Wrong reward: " + adRewardType, 3f);
        }
    }
    
    

    private void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        if (GameController.instance.isDebug)
            Toast.ShowAppend("HandleRewardBasedVideoClosed", 10f);
        // Requests the next video as soon as one closes, which also resets showedLoadedReward.
        LoadRewardBasedVideo();
    }

    private void LoadRewardBasedVideo()
    {
        AdRequest request = new AdRequest.Builder().Build();
        rewardBasedVideo.LoadAd(request, adUnitRewardedInterstitialId);
        // Cleared after each load request, so a later show attempt during the pending load reports
        // that the video is still loading.
        showedLoadedReward = false;
    }

    /// <summary>
    /// Returns true only when a loaded video was shown; the reward itself arrives later through
    /// HandleRewardBasedVideoRewarded. With nothing loaded there are three cases. After a failed
    /// load it retries and raises OnShowVideoAdFailed. After a shown video with no new load it
    /// requests one and shows a failure toast. Otherwise a load is pending and it says so.
    /// </summary>
    public bool ShowRewardBasedVideo(AdRewardType rewardType)
    {
        // Recorded even when no video can be shown, so adRewardType always holds the last
        // requested kind.
        adRewardType = rewardType;
        
        if (rewardBasedVideo.IsLoaded())
        {
            try
            {
                rewardBasedVideo.Show();
                GameController.instance.gaLogEvent("RewardVideo", "Show loaded", "", 1);
                showedLoadedReward = true;
            }
            catch (Exception ex)
            {
                Toast.ShowAppend("Exception while showing reward video, e = " + ex.ToString(), 10f, isException: true);
                LoadRewardBasedVideo();
                if (OnShowVideoAdFailed != null)
                    OnShowVideoAdFailed();
                // No video was shown, so no reward will come.
                return false;
            }
            return true;
        }
        
        if (failedToLoadRewardInterstitial)
        {
            failedToLoadRewardInterstitial = false;
            LoadRewardBasedVideo();
            Toast.ShowAppend(L.failedToLoad, 3f);
            if (OnShowVideoAdFailed != null)
                OnShowVideoAdFailed();
        } else 
        if (showedLoadedReward==true)
        {
            //нету загруженного и трамвай застрял
            LoadRewardBasedVideo();
            Toast.ShowAppend(L.failedToLoad, 3f);
        }
        else
        {
            Toast.ShowAppend(L.stillLoading, 3f);
            GameController.instance.gaLogEvent("RewardVideo", "Cannot show - still loading", "", 1);
        }
        
        return false;
    }


    public void LoadBanner()
    {        
        bannerView = new BannerView(adUnitBannerId, AdSize.SmartBanner, AdPosition.Bottom);
        bannerView.OnAdClosed += HandleBannerAdClosed;
        AdRequest request = new AdRequest.Builder().Build();
        bannerView.LoadAd(request);
        // Hidden right after the load request, so the banner appears only when a caller asks for
        // it.
        SetBannerVisibility(false);
    }


    private void HandleBannerAdClosed(object sender, EventArgs args)
    {
        SetBannerVisibility(false);
    }

    /// <summary>
    /// Does nothing until LoadBanner has created the banner.
    /// </summary>
    public void SetBannerVisibility( bool visibility)
    {
        if (bannerView != null)
        {
            if (visibility) bannerView.Show();
            else bannerView.Hide();
        }
    }

    public void LoadInterstitial()
    {
        // A new InterstitialAd is built on every call, replacing the previous reference.
        interstitial = new InterstitialAd(adUnitInterstitialId);
        interstitial.OnAdClosed += HandleInterstitialAdClosed;
        
        AdRequest request = new AdRequest.Builder().Build();        
        interstitial.LoadAd(request);
    }

    /// <summary>
    /// Preloads the next interstitial on a new object (each one shows once) so ShowInterstitial can
    /// show it later.
    /// </summary>
    private void HandleInterstitialAdClosed(object sender, EventArgs args)
    {        
        LoadInterstitial();

        // The banner is hidden after any interstitial closes, whatever its state was before.
        SetBannerVisibility(false);
    }

    /// <summary>
    /// Returns false when no interstitial has been created yet or it has not finished loading;
    /// nothing is queued to show later.
    /// </summary>
    public bool ShowInterstitial()
    {
        if (interstitial != null)
        {
            if (interstitial.IsLoaded())
            {
                interstitial.Show();
                return true;
            }
        }
        return false;
    }
}
