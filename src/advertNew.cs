/*
 * Persistent singleton that runs ads through the ByteDance Light Game SDK, along with screen
 * recording and Douyin video sharing. Start initialises the SDK, logs a login event and, two
 * seconds later, requests one rewarded and one full-screen video. Each load callback stores its ad
 * in a public field. The show methods play that ad and clear the field, so the reload fired by the
 * close callback can pass the load guard. A rewarded payout needs OnVideoComplete to set
 * giveReward before the close, and rewardedVideoFor chooses which GlobalControl method pays it;
 * timer and gameOverCount gate interstitials and are reset whenever an ad closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using ByteDance.Union; //引入SDK

using System;

using UnityEngine.SceneManagement;
using UnityEngine.iOS;

public class advertNew : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake. The nested callbacks mostly reach the ad state through
    /// this field rather than through their stored advert reference, so both must point at the
    /// surviving object.
    /// </summary>
    public static advertNew instance;

    public string rewardedID_iOS;
    public string interstitialID_iOS;

    public string rewardedID_Android;
    public string interstitialID_Android;

    public string appID_Android;
    public string channelName_Android;

    /// <summary>
    /// Placement name saved by showRewardedVideo and read in the rewarded OnAdClose to pick the
    /// reward, so it must hold the right value when the ad closes.
    /// </summary>
    public string rewardedVideoFor;

    /// <summary>
    /// Must be assigned before any load or show runs: analytics payloads read curLvl from it, and
    /// Update uses it to reveal the rewarded-ad buttons.
    /// </summary>
    public GlobalControl gcScript;

    /// <summary>
    /// Seconds since the last ad close, counted up in Update until it reaches maxTimer;
    /// showInterstitial compares it against maxTimer.
    /// </summary>
    public float timer;
    public float maxTimer;
    /// <summary>
    /// Reset to 0 by gameState("hide"); showInterstitial treats 3 or more as enough to play an
    /// interstitial regardless of timer.
    /// </summary>
    public int gameOverCount;

    /// <summary>
    /// Raised by OnVideoComplete and cleared in OnAdClose, so closing a rewarded ad before its
    /// video finishes grants nothing.
    /// </summary>
    private bool giveReward;


    private void Awake()
    {
        // Duplicates destroy themselves and return, so only the surviving instance reaches
        // DontDestroyOnLoad and the counter reset below.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);

        // Resets the persisted play counter to 0 each time the surviving instance wakes.
        ES2.Save(0, "gamePlayCount");
    }

    void Start()
    {
        // Init must run first, because the ad loaders and the share and record calls all go
        // through the SDK it configures.
        Init();
        Dictionary<string, string> _data = new Dictionary<string, string>();
        // Uses level 1 when no level has been saved yet.
        _data.Add("lev", (ES2.Exists("level") == true ? ES2.Load<int>("level") : 1).ToString());
        analytics.instance.trackEvent("gt_log_in", _data, "tiktok");

        // Delays the first ad requests by two seconds; Invoke looks the method up by this name, so
        // renaming loadAds breaks it silently.
        Invoke("loadAds", 2f);
    }

    void Update()
    {
        // Fires once the first loaded rewarded ad is held; setting rewardedAdReady stops the
        // buttons being re-enabled every frame.
        if (gcScript && gcScript.rewardedAdReady == false && lgRewardVideoAd != null)
        {
            gcScript.rewardedAdReady = true;
            foreach(GameObject btn in gcScript.rewardedAdBtns)
            {
                btn.SetActive(true);
            }
        }

        // timer can pass maxTimer by up to one frame's deltaTime before it stops growing.
        if (timer < maxTimer)
        {
            timer += Time.deltaTime;
        }
    }

    public void loadAds()
    {
        // Once the noads key exists, rewarded ads are no longer requested, but the interstitial
        // request below still goes out; showInterstitial checks noads again before playing.
        if (!ES2.Exists("noads"))
        {
            LoadRewardAdV();
        }
        LoadFullScreenVideoAdV();
    }
    public void showRewardedVideo(string reward)
    {
        // Set before the readiness check, so it changes even when no ad is held and nothing plays.
        rewardedVideoFor = reward;

        if (lgRewardVideoAd != null)
        {
            Dictionary<string, string> _data = new Dictionary<string, string>();
            _data.Add("lev", gcScript.curLvl.ToString());
            _data.Add("ad_type", "reward video");
            _data.Add("ad_position", reward);
            // Maps the placement to an analytics reason; an unknown placement sends the event
            // without ad_reason.
            switch (reward)
            {
                case "reward":
                    _data.Add("ad_reason", "Game Over Screen");
                    break;
                case "trial":
                    _data.Add("ad_reason", "Shop Screen");
                    break;
                case "menuSkinTrial":
                    _data.Add("ad_reason", "Main Menu Screen");
                    break;
                case "coinBooster":
                    _data.Add("ad_reason", "Main Menu Screen");
                    break;
                case "staminaBooster":
                    _data.Add("ad_reason", "Main Menu Screen");
                    break;
                default:
                    break;
            }
            analytics.instance.trackEvent("gt_ad_show", _data, "tiktok");

            // ShowRewardAd clears lgRewardVideoAd, which is what lets the close callback's reload
            // through the guard in LoadRewardAd.
            ShowRewardAd();
        }
    }
    public void showInterstitial()
    {
        if (!ES2.Exists("noads"))
        {
            if (lgFullScreenVideoAd != null)
            {
                // Needs either the full cooldown or three game overs. For example, with maxTimer
                // 60 and timer 45, the ad plays only if gameOverCount is 3 or more.
                if (timer >= maxTimer || gameOverCount >= 3)
                {
                    Dictionary<string, string> _data = new Dictionary<string, string>();
                    _data.Add("lev", gcScript.curLvl.ToString());
                    _data.Add("ad_type", "interstitial video");
                    _data.Add("ad_reason", "gameover");
                    analytics.instance.trackEvent("gt_ad_show", _data, "tiktok");

                    ShowFullScreenVideoAd();
                }
            }
        }
    }
    public void gameState(string state)
    {
        // "show" changes nothing. "hide" restarts the interstitial cooldown, and both ad close
        // callbacks send it.
        switch (state)
        {
            case "show":
                break;
            case "hide":
                timer = 0;
                gameOverCount = 0;
                break;
            default:
                break;
        }
    }

    private void Init()
    {
        Debug.Log("Init Light Game SDK");

        string appID = appID_Android;
        string channel = channelName_Android;  // 这个就是每个渠道做一个包，channel 不一样，包也不一样

        // Configures the SDK with the Android app ID and channel, then asks for any runtime
        // permissions it needs.
        LightGameSDK.Init(new LightGameConfig.Builder()
        .AppID(appID)
        .AppName(Application.productName)
        .Channel(channel)
        .Build());

        LightGameSDK.RequestPermissionIfNecessary();

    }

    #region 获取LGSDK
    private ByteDance.Union.LightGameSDK LGSDK;

    /// <summary>
    /// Creates the SDK wrapper on first access and reuses it; assigning the setter replaces it for
    /// every later call.
    /// </summary>
    public ByteDance.Union.LightGameSDK LightGameSDK
    {
        get
        {
            if (LGSDK == null)
            {
                LGSDK = new ByteDance.Union.LightGameSDK();
            }
            return LGSDK;
        }
        set { LGSDK = value; }
    }
    #endregion

    #region 抖音分享


    public void DyVideoShare()
    {
        // Shares the file at recordingPath, so a record operation must have succeeded first.
        DyShare(LGDouyinShareDTO.Type.VIDEO);
    }

    //构建DyMicroAPPInfo对象
    private LGDouyinShareDTO.DyMicroAPPInfo BuildDyMicroAPPInfo()
    {
        // Fills a fixed mini-program title, description and app ID, plus a URL built around the
        // same ID value.
        LGDouyinShareDTO.DyMicroAPPInfo dyMicroAPPInfo = new LGDouyinShareDTO.DyMicroAPPInfo();
        dyMicroAPPInfo.SetAppTitle("当当网小程序标题");
        dyMicroAPPInfo.SetDescription("当当网小程序描述");
        dyMicroAPPInfo.SetAppId("YOUR_MICROAPP_ID");
        dyMicroAPPInfo.SetAppUrl("sslocal://microapp?app_id=YOUR_MICROAPP_ID");

        return dyMicroAPPInfo;
    }


    #endregion

    #region 录屏
    /// <summary>
    /// Written by ScreenRecordCallback.OnSuc and read by DyShare; it stays null until a record
    /// operation succeeds.
    /// </summary>
    private string recordingPath;

    public void ScreenRecordStart()
    {
        // Success and failure are reported to a new ScreenRecordCallback.
        ScreenRecord(LGScreenRecordOperate.START);
    }


    public void ScreenRecordStop()
    {
        ScreenRecord(LGScreenRecordOperate.STOP);
    }

    /// <summary>
    /// Builds the share request from three parts: the recorded file, the current Android activity
    /// class so the share result returns to this app, and the mini-program info. The outcome
    /// arrives in DouYinShareCallback.
    /// </summary>
    private void DyShare(LGDouyinShareDTO.Type type)
    {
        LGDouyinShareDTO douyinShareDTO = new LGDouyinShareDTO();
        douyinShareDTO.SetShareType(LGDouyinShareDTO.Type.VIDEO);
        //分享类型是视频时需要添加视频文件路径
        douyinShareDTO.AddFilePath(advertNew.instance.recordingPath);
        //设置分享回调注意要将LGDouyinShareDTO的backClass设置回透传包名
        douyinShareDTO.SetBackClass(
            GetActivityClassPath(LightGameSDK.GetActivity())
        );
        //如果需要发布当当网小程序微头条时需要传入参数
        douyinShareDTO.SetDyMicroAPPInfo(BuildDyMicroAPPInfo());
        LightGameSDK.DouYinShare(douyinShareDTO, new DouYinShareCallback(this));
    }

    /// <summary>
    /// Start and stop go through the same callback class. A success from either stores the reported
    /// file path.
    /// </summary>
    private void ScreenRecord(LGScreenRecordOperate operate)
    {
        LGScreenRecordDTO recordDTO = new LGScreenRecordDTO();
        recordDTO.Operate = operate;
        LightGameSDK.ScreenRecordOperate(recordDTO, new ScreenRecordCallback(this, LightGameSDK));
    }

    /// <summary>
    /// Asks Android for the activity's ComponentName and returns its class name; it only works
    /// where an Android activity object exists.
    /// </summary>
    private string GetActivityClassPath(AndroidJavaObject activityObj)
    {
        return activityObj.Call<AndroidJavaObject>("getComponentName").Call<string>("getClassName");
    }

/// <summary>
/// A successful share grants the share reward through GlobalControl; failures and album saves are
/// only logged.
/// </summary>
class DouYinShareCallback : ILGDouYinShareCallback
{
    private advertNew advert;

    public DouYinShareCallback(advertNew advert)
    {
        this.advert = advert;
    }

    public void OnFail(LGDouYinShareResult shareResult)
    {
        Debug.Log("example douyinshare OnFail" + shareResult.Errno + ",errmsg:" + shareResult.ErrMsg);
    }

    public void OnSuc(LGDouYinShareResult shareResult)
    {
        advertNew.instance.gcScript.giveShareReward();
        Debug.Log("example douyinshare OnSuc StayInDouYin:" + shareResult.Errno + ",errmsg:" + shareResult.ErrMsg + ",StayInDouYin:" + shareResult.StayInDouYin);
    }

    public void OnSaveAlbum(List<String> filePathList)
    {
        Debug.Log("example douyinshare OnSaveAlbum");
        foreach (String filePath in filePathList)
        {
            Debug.Log("example douyinshare OnSaveAlbum item:" + filePath);
        }
    }
}

/// <summary>
/// Reports record results back through the advertNew singleton rather than through the advert field
/// it stores.
/// </summary>
class ScreenRecordCallback : ILGScreenRecordCallback
{
    private advertNew advert;
    private LightGameSDK lGSDK;

    public ScreenRecordCallback(advertNew advert, LightGameSDK lGSDK)
    {
        this.advert = advert;
        this.lGSDK = lGSDK;
    }

    public void OnFail(LGScreenRecordResult recordResult)
    {
        // Only a failure resets GlobalControl.recording; a success leaves the flag as it is.
        advertNew.instance.gcScript.recording = false;
        Debug.Log("example screen record OnFail : " + recordResult.Errno + ",errmsg:" + recordResult.ErrMsg);
    }

    public void OnSuc(LGScreenRecordResult recordResult)
    {
        Debug.Log("example screen record OnSuc RecordFilePath:" +
                recordResult.RecordFilePath + recordResult.Errno + ",errmsg:" + recordResult.ErrMsg);
        // Each successful operation overwrites the path with whatever the SDK reports, so DyShare
        // uses the latest one.
        advertNew.instance.recordingPath = recordResult.RecordFilePath;
    }

    public void OnEditingProgress(int progress)
    {
    }

    public void AutoStopRecod(LGScreenRecordResult recordResult)
    {
    }
}
    #endregion

    #region 穿山甲SDK初始化
    /// <summary>
    /// Looks up the Java-side native ad manager once and caches it; the first call also caches the
    /// current activity.
    /// </summary>
    public AndroidJavaObject GetNativeAdManager()
    {
        if (mNativeAdManager != null)
        {
            return mNativeAdManager;
        }
        if (activity == null)
        {
            activity = LightGameSDK.GetActivity();
        }
        AndroidJavaClass jc = new AndroidJavaClass("com.bytedance.android.NativeAdManager");
        mNativeAdManager = jc.CallStatic<AndroidJavaObject>("getNativeAdManager");
        return mNativeAdManager;
    }

    private AndroidJavaObject mNativeAdManager;
    private AndroidJavaObject activity;

    /// <summary>
    /// Each call returns new single-entry dictionaries holding fixed keys and values.
    /// </summary>
    private class LGAppParam : ILGAppParam
    {
        public Dictionary<string, string> GetAppSSIDs()
        {
            Dictionary<string, string> ssids = new Dictionary<string, string>();
            ssids.Add("lg_param_ssid_key", "lg_param_value");
            return ssids;
        }

        public Dictionary<string, string> GetExtraParams()
        {
            Dictionary<string, string> extraParams = new Dictionary<string, string>();
            extraParams.Add("lg_param_exra_key", "lg_param_value");
            return extraParams;
        }
    }
    #endregion

    //激励视频广告 start
    #region 激励视频广告
    public LGRewardVideoAd lgRewardVideoAd = null;

    /// <summary>
    /// Entry point used by Start, by the close and error callbacks and by the Invoke retry. Unless
    /// noads is saved, it logs a request and loads in orientation 1 with the Android rewarded ID.
    /// </summary>
    public void LoadRewardAdV()
    {
        if (!ES2.Exists("noads"))
        {
            Dictionary<string, string> _data = new Dictionary<string, string>();
            _data.Add("lev", gcScript.curLvl.ToString());
            _data.Add("ad_type", "Rewarded video");
            analytics.instance.trackEvent("gt_ad_request", _data, "tiktok");
            
            LoadRewardAd(1, rewardedID_Android);
        }
    }

    private void LoadRewardAd(int orientation, string codeID)
    {
        //原生渲染必须设置codeId，expectedImageSize，isAutoPlay
        if (lgRewardVideoAd != null)
        {
            Debug.LogError("广告已经加载");
            return;
        }

        LGAdManager adManager = LightGameSDK.GetADManager();
        LGRewardVideoAdDTO rewardVideoAdDto = new LGRewardVideoAdDTO();
        rewardVideoAdDto.SetCodeID(codeID);
        // Fixed user, reward name, reward amount 5 and extra data are sent with every request.
        rewardVideoAdDto.SetUserID("user123");
        rewardVideoAdDto.SetRewardName("金币");
        rewardVideoAdDto.SetRewardAmount(5);
        rewardVideoAdDto.SetExtra("media_extra");

        rewardVideoAdDto.SetExpectedImageSize(new LGBaseConfigAdDTO.ExpectedImageSize(1080, 1920));

        rewardVideoAdDto.SetVideoPlayOrientation(orientation);
        adManager.LoadRewardVideoAd(rewardVideoAdDto, new LGRewardVideoAdCallback(this));
    }

    //激励视频广告事件监听
    class LGRewardVideoAdCallback : ILGRewardVideoAdCallback
    {
        private advertNew advert;

        public LGRewardVideoAdCallback(advertNew advert)
        {
            this.advert = advert;
        }

        /// <summary>
        /// Retries after 2 seconds; every further failure schedules another retry, with no limit.
        /// </summary>
        public void OnError(int code, string message)
        {
            Debug.LogError("OnRewardError: " + message);
            advert.Invoke("LoadRewardAdV", 2f);
        }

        public void OnRewardVideoAdLoad(LGRewardVideoAd ad)
        {
            Dictionary<string, string> _data = new Dictionary<string, string>();
            _data.Add("lev", advertNew.instance.gcScript.curLvl.ToString());
            _data.Add("ad_type", "Rewarded video");
            analytics.instance.trackEvent("gt_ad_send", _data, "tiktok");

            Debug.Log("OnRewardVideoAdLoad");
            // Callbacks are attached before the ad is published in the field, which Update then
            // notices in order to show the buttons.
            ad.SetInteractionCallback(new LGRewardAdInteractionCallback(advert));
            ad.SetDownloadCallback(new LGAppDownloadCallback(advert));
            advert.lgRewardVideoAd = ad;

            Debug.Log("type:" + advert.lgRewardVideoAd.GetInteractionType());
        }
    }

    class LGRewardAdInteractionCallback : ILGRewardAdInteractionCallback
    {
        private advertNew advert;

        public LGRewardAdInteractionCallback(advertNew advert)
        {
            this.advert = advert;
        }

        /// <summary>
        /// gameState("show") leaves the timer and counter unchanged.
        /// </summary>
        public void OnAdShow()
        {
            Debug.Log("rewardVideoAd show");
            advertNew.instance.gameState("show");
        }

        public void OnAdVideoBarClick()
        {
            Debug.Log("rewardVideoAd bar click");
        }

        public void OnAdClose()
        {
            Debug.Log("rewardVideoAd close");
            advertNew.instance.gameState("hide");
            // The next rewarded ad is requested on every close, also after a skip, and on a video
            // error. ShowRewardAd has already cleared the field, so the load guard lets it through.
            advertNew.instance.LoadRewardAdV();
			
            // Pays out only when OnVideoComplete ran. The flag is cleared first, so a second close
            // cannot pay twice.
            if (advertNew.instance.giveReward)
            {
                advertNew.instance.giveReward = false;

                // Persistent count of paid rewarded views. For example, going from 9 to 10 sends
                // the tenth-view event; later counts never equal 10 again, so it fires once.
                int watchCount = ES2.Exists("rewardedAdWatched") == true ? ES2.Load<int>("rewardedAdWatched") : 0;
                watchCount = watchCount + 1;
                ES2.Save(watchCount, "rewardedAdWatched");
                
                if (watchCount == 10)
                {
                    Dictionary<string, string> eventValue1 = new Dictionary<string, string>
                        {
                            { "tenth_ad_view", "true" }
                        };
                    analytics.instance.trackEvent("tenth_ad_view_uv", eventValue1, "appsflyer");
                }

                // Routes the reward by the placement saved in showRewardedVideo; an unknown value
                // grants nothing.
                switch (advertNew.instance.rewardedVideoFor)
                {
                    case "reward":
                        // On first launch this logs an extra event; giveGameoverMoney(2) runs
                        // either way.
                        if (advertNew.instance.gcScript.firstLaunch)
                        {
                            Dictionary<string, string> eventValue1 = new Dictionary<string, string>
                                {
                                    { "first_double_button_click", "true" }
                                };
                            analytics.instance.trackEvent("first_double_button_click_uv", eventValue1, "appsflyer");
                        }
                        advertNew.instance.gcScript.giveGameoverMoney(2);
                        break;
                    case "trial":
                        advertNew.instance.gcScript.toggleTrial();
                        break;
                    case "menuSkinTrial":
                        advertNew.instance.gcScript.enableSkinTrialPanel();
                        break;
                    case "coinBooster":
                        advertNew.instance.gcScript.activateCoinBooster();
                        break;
                    case "staminaBooster":
                        advertNew.instance.gcScript.activateStaminaBooster();
                        break;
                    default:
                        break;
                }
            }
        }

        public void OnVideoComplete()
        {
            Debug.Log("rewardVideoAd complete");
            // Marks the reward as earned; the payout itself waits for OnAdClose.
            advertNew.instance.giveReward = true;
        }

        public void OnVideoError()
        {
            Debug.LogError("rewardVideoAd error");
            // Requests a fresh ad; ShowRewardAd has already cleared the field, so the guard lets
            // the load through.
            advertNew.instance.LoadRewardAdV();
        }

        public void OnRewardVerify(bool rewardVerify, int rewardAmount, String rewardName)
        {
            // Only logs; the payout does not depend on this verification result.
            Debug.Log("verify:" + rewardVerify + " amount:" + rewardAmount +
                    " name:" + rewardName);
        }
    }

    public void ShowRewardAd()
    {
        if (lgRewardVideoAd == null)
        {
            Debug.LogError("请先加载广告");
            return;
        }
        // The reference is dropped straight after showing, so the same ad cannot be shown twice
        // and the next load is allowed.
        lgRewardVideoAd.ShowRewardVideoAd();
        lgRewardVideoAd = null;
    }
    #endregion

    #region 全屏视频广告
    /// <summary>
    /// Holds at most one loaded interstitial: while it is non-null, further loads return early, and
    /// while it is null, showInterstitial does nothing.
    /// </summary>
    public LGFullScreenVideoAd lgFullScreenVideoAd = null;

    public void LoadFullScreenVideoAdV()
    {
        // This loader does not check noads. The request event is logged on every call, even when a
        // held ad makes the load return early.
        Dictionary<string, string> _data = new Dictionary<string, string>();
        _data.Add("lev", gcScript.curLvl.ToString());
        _data.Add("ad_type", "Interstitial video");
        analytics.instance.trackEvent("gt_ad_request", _data, "tiktok");

        LoadFullScreenVideoAd(1, interstitialID_Android);
    }

    private void LoadFullScreenVideoAd(int orientation, string codeID)
    {
        // Guard that keeps only one interstitial cached.
        if (lgFullScreenVideoAd != null)
        {
            Debug.LogError("广告已经加载");
            return;
        }
        LGAdManager adManager = LightGameSDK.GetADManager();
        LGFullScreenVideoAdDTO fullScreenVideoAdDto = new LGFullScreenVideoAdDTO();
        fullScreenVideoAdDto.SetCodeID(codeID);
	fullScreenVideoAdDto.SetExpectedImageSize(new LGBaseConfigAdDTO.ExpectedImageSize(1080, 1920));
        fullScreenVideoAdDto.SetVideoPlayOrientation(orientation);
        adManager.LoadFullScreenVideoAd(fullScreenVideoAdDto, new LGFullScreenVideoAdCallback(this));
    }


    //全屏视频广告事件监听
    class LGFullScreenVideoAdCallback : ILGFullScreenVideoAdCallback
    {
        private advertNew advert;

        public LGFullScreenVideoAdCallback(advertNew advert)
        {
            this.advert = advert;
        }

        public void OnError(int code, string message)
        {
            Debug.LogError("OnFullScreenError: " + message);
            // Retries after 2 seconds, with no limit on how often.
            advert.Invoke("LoadFullScreenVideoAdV", 2f);
        }

        public void OnFullScreenVideoAdLoad(LGFullScreenVideoAd ad)
        {
            Dictionary<string, string> _data = new Dictionary<string, string>();
            _data.Add("lev", advertNew.instance.gcScript.curLvl.ToString());
            _data.Add("ad_type", "Interstitial video");
            analytics.instance.trackEvent("gt_ad_send", _data, "tiktok");

            Debug.Log("OnFullScreenAdLoad");
            // Callbacks are attached before the ad is published to the field that showInterstitial
            // checks.
            ad.SetInteractionCallback(new LGFullScreenAdInteractionCallback(advert));
            ad.SetDownloadCallback(new LGAppDownloadCallback(advert));
            advert.lgFullScreenVideoAd = ad;

            Debug.Log("type:" + advert.lgFullScreenVideoAd.GetInteractionType());
        }
    }

    class LGFullScreenAdInteractionCallback : ILGFullScreenVideoAdInteractionCallback
    {
        private advertNew advert;

        public LGFullScreenAdInteractionCallback(advertNew advert)
        {
            this.advert = advert;
        }

        public void OnAdShow()
        {
            Debug.Log("fullScreenVideoAd show");
            advertNew.instance.gameState("show");
        }

        public void OnAdVideoBarClick()
        {
            Debug.Log("fullScreenVideoAd bar click");
        }

        public void OnAdClose()
        {
            Debug.Log("fullScreenVideoAd close");
            // Restarts the cooldown, then requests the next interstitial immediately.
            advertNew.instance.gameState("hide");
            advertNew.instance.LoadFullScreenVideoAdV();
        }

        public void OnVideoComplete()
        {
            Debug.Log("fullScreenVideoAd complete");
        }

        public void OnVideoError()
        {
            Debug.Log("fullScreenVideoAd OnVideoError");
            // ShowFullScreenVideoAd has already cleared the field, so this reload goes through.
            advertNew.instance.LoadFullScreenVideoAdV();
        }

        public void OnSkippedVideo()
        {
            // Skipping only logs; the reset and reload still happen in OnAdClose.
            Debug.Log("fullScreenVideoAd OnSkippedVideo");
        }
    }

    public void ShowFullScreenVideoAd()
    {
        if (lgFullScreenVideoAd == null)
        {
            Debug.LogError("请先加载广告");
            return;
        }
        // Clearing the field after showing allows the next load and stops a repeat show.
        lgFullScreenVideoAd.ShowFullScreenVideoAd();
        lgFullScreenVideoAd = null;
    }
    #endregion
    //激励视频广告 end

    //回收广告
    public void DisposeAds()
    {
        // Disposes any held ads and nulls the fields, so later load calls proceed.
        if (lgRewardVideoAd != null)
        {
            lgRewardVideoAd.Dispose();
            lgRewardVideoAd = null;
        }
        if (lgFullScreenVideoAd != null)
        {
            lgFullScreenVideoAd.Dispose();
            lgFullScreenVideoAd = null;
        }
    }

    #region 穿山甲原生广告相关回调类
    /// <summary>
    /// Shared by both ad types for app-download ads; every state is only logged.
    /// </summary>
    class LGAppDownloadCallback : ILGAppDownloadCallback
    {
        private advertNew advert;

        public LGAppDownloadCallback(advertNew advert)
        {
            this.advert = advert;
        }

        public void OnIdle()
        {
            Debug.Log("OnIdle");
        }

        public void OnDownloadActive(long totalBytes, long currBytes, String fileName, String appName)
        {
            Debug.Log("下载中，点击下载区域暂停");
        }

        public void OnDownloadPaused(long totalBytes, long currBytes, String fileName, String appName)
        {
            Debug.Log("下载暂停，点击下载区域继续");
        }

        public void OnDownloadFailed(long totalBytes, long currBytes, String fileName, String appName)
        {
            Debug.LogError("下载失败，点击下载区域重新下载");
        }

        public void OnDownloadFinished(long totalBytes, String fileName, String appName)
        {
            Debug.Log("下载完成，点击下载区域重新下载");
        }

        public void OnInstalled(String fileName, String appName)
        {
            Debug.Log("安装完成，点击下载区域打开");
        }
    }
    #endregion
}
