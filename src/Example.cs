/*
 * Drives a demo screen for the LightGameSDK wrapper. Start configures the SDK, and the public
 * methods load and show ads, share files, record the screen and exercise the log manager. Most
 * calls hand the SDK a fresh callback object that holds this component and reports results in the
 * information text and the Unity log. Ads follow a load-then-show order: load callbacks store the
 * ad in a field, and the show methods refuse to run until that field is set. A successful
 * screen-recording result is handed straight to a video share of the recorded file.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using ByteDance.Union;

public sealed class Example : MonoBehaviour
{
    /// <summary>
    /// Assigned in the inspector but overwritten in Start by a scene lookup; nearly every callback
    /// writes its status here, so it has to be found before any SDK result comes back.
    /// </summary>
    [SerializeField]
    private Text information;
    /// <summary>
    /// Cached native ad manager Java object; GetNativeAdManager fills it once and
    /// ShowNativeNannerAd reuses it.
    /// </summary>
    private AndroidJavaObject mNativeAdManager;
    private InputField inputX;
    private InputField inputY;
    /// <summary>
    /// Host activity, fetched only inside GetNativeAdManager and later passed to the Java
    /// showNativeBannerAd call.
    /// </summary>
    private AndroidJavaObject activity;
    /// <summary>
    /// Holds at most one loaded full-screen ad; null means nothing is loaded, which lets
    /// LoadFullScreenVideoAd run and makes ShowFullScreenVideoAd refuse.
    /// </summary>
    private LGFullScreenVideoAd lgFullScreenVideoAd;
    private LGNativeAd lgNativeBannerAd;
    /// <summary>
    /// First element of the Java list delivered by OnNativeAdLoad; once set, nothing in this class
    /// clears it, so it also blocks further banner loads.
    /// </summary>
    private AndroidJavaObject lgNativeBannerAdObj;
    /// <summary>
    /// Holds at most one loaded reward ad; null allows LoadRewardAd to proceed and makes
    /// ShowRewardAd report that nothing is loaded.
    /// </summary>
    private LGRewardVideoAd lgRewardVideoAd;
    /// <summary>
    /// Backing field for the LightGameSDK property; null until the property is first read.
    /// </summary>
    LightGameSDK LGSDK = null;
    /// <summary>
    /// Kept in a field so the callback registered in AddDataChangeCallback has a managed reference
    /// for as long as this component exists.
    /// </summary>
    private LGDataChangeCallback dataChangeCallback;

    // Use this for initialization
    private void Start()
    {
        // Replaces the inspector value with the scene object at this path; if the object is
        // missing, Find returns null and GetComponent throws, so Init never runs.
        information = GameObject.Find("Canvas/Information").GetComponent<Text>();
        Init();
    }

    // Update is called once per frame
    void Update()
    {
        // On Android the hardware back button arrives as KeyCode.Escape; it is only logged, so
        // pressing back does not leave the scene.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log("点击物理返回键");
        }
    }

    private void Init()
    {
        Debug.Log("Init Light Game SDK");
        string appId = "YOUR_APP_ID";
        string channel = "channel_light_game";
        // Runs from Start, before any button method can be used, so the SDK is configured with
        // this app ID, app name and channel before ads, sharing or logging calls.
        LightGameSDK.Init(new LightGameConfig.Builder().AppID(appId).AppName("APP测试媒体").Channel(channel).Build());
        LightGameSDK.RequestPermissionIfNecessary();//call this method to ask for necessary permissions.
    }

    /// <summary>
    /// Lazily creates one LightGameSDK instance on the first read and returns that same instance
    /// afterwards; the setter swaps it, and every later call in this class then goes through the
    /// new one.
    /// </summary>
    public LightGameSDK LightGameSDK
    {
        get
        {
            if (LGSDK == null)
            {
                LGSDK = new LightGameSDK();
            }
            return LGSDK;
        }
        set
        {
            LGSDK = value;
        }
    }

    //显示floatWindow-------------------start
    public void ShowFloatWindow()
    {
        inputX = GameObject.Find("Canvas/InputFieldX").GetComponent<InputField>();
        inputY = GameObject.Find("Canvas/InputFieldY").GetComponent<InputField>();
        int x;
        int y;
        // TryParse sets the out value to 0 when parsing fails, so empty or non-numeric text such
        // as "abc" places the window at 0 on that axis instead of throwing.
        int.TryParse(inputX.text, out x);
        int.TryParse(inputY.text, out y);
        Debug.Log("x坐标---" + x);
        Debug.Log("y坐标---" + y);
        LightGameSDK.ShowFloatWindow(x,y,"");
    }

    public void DestoryFloatWindow()
    {
        LightGameSDK.DestoryFloatWindow("");
    }
    //显示floatWindow-------------------end

    //分享到抖音相关------------------start
    public void DyPictureShare()
    {
        DyShare(LGDouyinShareDTO.Type.PICTURE);
    }

    public void DyVideoShare()
    {
        DyShare(LGDouyinShareDTO.Type.VIDEO);
    }

    public void ScreenRecordStart()
    {
        ScreenRecord(LGScreenRecordOperate.START);
    }

    public void ScreenRecordPause()
    {
        ScreenRecord(LGScreenRecordOperate.PAUSE);
    }

    public void ScreenRecordResume()
    {
        ScreenRecord(LGScreenRecordOperate.RESUME);
    }

    public void ScreenRecordStop()
    {
        ScreenRecord(LGScreenRecordOperate.STOP);
    }

    /// <summary>
    /// Builds one share request. It checks the storage base directory, adds one video file or three
    /// picture files from it, then attaches the return activity class and the mini-app info before
    /// handing the request and a fresh callback to the SDK.
    /// </summary>
    private void DyShare(LGDouyinShareDTO.Type type)
    { 
        LGDouyinShareDTO lGDouyinShareDTO = new LGDouyinShareDTO();
        string baseDir = LGDouyinShareDTO.GetBaseDir();
        // A null or empty base directory ends the share early with a message, and no request
        // reaches the SDK.
        if (string.IsNullOrEmpty(baseDir))
        {
            information.text = "sd card is not ready";
            return;
        }
        if (type == LGDouyinShareDTO.Type.VIDEO)
        {
            lGDouyinShareDTO.SetShareType(LGDouyinShareDTO.Type.VIDEO);
            // File names are appended with no separator, so a usable path depends on the base
            // directory ending in one, e.g. "/data/dir/" + "byte_dance.mp4".
            lGDouyinShareDTO.AddFilePath(baseDir + "byte_dance.mp4");
        }
        else if(type == LGDouyinShareDTO.Type.PICTURE)
        {
            lGDouyinShareDTO.SetShareType(LGDouyinShareDTO.Type.PICTURE);
            lGDouyinShareDTO.AddFilePath(baseDir + "byte_dance1.jpg");
            lGDouyinShareDTO.AddFilePath(baseDir + "byte_dance2.jpg");
            lGDouyinShareDTO.AddFilePath(baseDir + "byte_dance3.jpg");
        }
        // The back class is the fully qualified Java class name of the current activity, read
        // through GetActivityClassPath.
        lGDouyinShareDTO.SetBackClass(GetActivityClassPath(LightGameSDK.GetActivity()));
        lGDouyinShareDTO.SetDyMicroAPPInfo(BuildDyMicroAPPInfo());
        LightGameSDK.DouYinShare(lGDouyinShareDTO, new DouYinShareCallback(this));
    }

    /// <summary>
    /// All four recording buttons go through here and differ only in the operate value; each call
    /// gets its own callback, which holds this SDK instance for the follow-up share.
    /// </summary>
    private void ScreenRecord(LGScreenRecordOperate operate)
    {
        LGScreenRecordDTO dto = new LGScreenRecordDTO();
        dto.Operate = operate;
        LightGameSDK.ScreenRecordOperate(dto, new ScreenRecordCallback(this, LightGameSDK));
    }

    /// <summary>
    /// Reports share outcomes to the Unity log; OnSaveAlbum logs each saved path on its own line.
    /// </summary>
    private class DouYinShareCallback : ILGDouYinShareCallback
    {
        private Example example;
        public DouYinShareCallback(Example example)
        {
            this.example = example;
        }

        public void OnFail(LGDouYinShareResult shareResult)
        {

            Debug.Log("example douyinshare OnFail" + shareResult.Errno+",errmsg:"+ shareResult.ErrMsg);
        }

        public void OnSuc(LGDouYinShareResult shareResult)
        {   
            Debug.Log("example douyinshare OnSuc StayInDouYin:" + shareResult.Errno+",errmsg:"+ shareResult.ErrMsg+",StayInDouYin:"+shareResult.StayInDouYin);
        }

        public void OnSaveAlbum(List<string> filePathList)
        {
            Debug.Log("example douyinshare OnSaveAlbum");
            foreach (string filePath in filePathList)
            {
                Debug.Log("example douyinshare OnSaveAlbum item:"+filePath);
            }
        }
    }
    
    /// <summary>
    /// Receives the result of whichever operation was requested; every OnSuc, whatever the
    /// operation, is turned into a video share of RecordFilePath.
    /// </summary>
    private class ScreenRecordCallback : ILGScreenRecordCallback
    {
        private Example example;
        private LightGameSDK lGSDK;

        public ScreenRecordCallback(Example example, LightGameSDK lGSDK)
        {
            this.example = example;
            this.lGSDK = lGSDK;
        }

        public void OnFail(LGScreenRecordResult recordResult)
        {
            Debug.Log("example screen record OnFail : "+ recordResult.Errno + ",errmsg:" + recordResult.ErrMsg);
        }

        public void OnSuc(LGScreenRecordResult recordResult)
        {
            Debug.Log("example screen record OnSuc RecordFilePath:" + recordResult.RecordFilePath + recordResult.Errno + ",errmsg:" + recordResult.ErrMsg);
            // Chains straight into a video share: the recorded file path is the only file, with
            // the same back class and mini-app info that DyShare uses, and the held SDK instance
            // sends the request.
            LGDouyinShareDTO lGDouyinShareDTO = new LGDouyinShareDTO();
            lGDouyinShareDTO.SetShareType(LGDouyinShareDTO.Type.VIDEO);
            lGDouyinShareDTO.AddFilePath(recordResult.RecordFilePath);
            lGDouyinShareDTO.SetBackClass(example.GetActivityClassPath(LightGameSDK.GetActivity()));
            lGDouyinShareDTO.SetDyMicroAPPInfo(example.BuildDyMicroAPPInfo());
            lGSDK.DouYinShare(lGDouyinShareDTO, new DouYinShareCallback(example));
        }

        public void OnEditingProgress(int progress)
        {
        }

        public void AutoStopRecod(LGScreenRecordResult recordResult)
        {
        }
    }

    //分享到抖音相关------------------end

    //AI视频编辑------------------start
    private void AIEditorVideoShare()
    {
        // Builds an AI-editor request from one input video in the share base directory and reuses
        // the back-class and mini-app info helpers; progress and results arrive in
        // AIVideoEditorShareCallback.
        LGAIVideoEditorShareDTO aDto = new LGAIVideoEditorShareDTO();
        aDto.SetBackClass(GetActivityClassPath(LightGameSDK.GetActivity()));
        // The interpolated path appends the file name directly to GetBaseDir, as DyShare does.
        aDto.SetInputVideoPath($"{LGDouyinShareDTO.GetBaseDir()}byte_dance_mrzh.mp4");
        aDto.SetDyMicroAPPInfo(BuildDyMicroAPPInfo());
        LightGameSDK.AIEditorVideoShare(aDto, new AIVideoEditorShareCallback(this));
    }

    private class AIVideoEditorShareCallback : ILGAIVideoEditorShareCallback
    {
        private Example example;

        public AIVideoEditorShareCallback(Example example)
        {
            this.example = example;
        }

        public void OnEditingProgress(int progress) {
            Debug.LogFormat("example OnEditingProgress = {0}",progress);
            // Each progress report overwrites the status text, so only the latest value shows,
            // e.g. 40 gives "editing progress is40".
            example.information.text = "editing progress is"+progress; 
        }

        public void OnFail(LGAIVideoEditorShareResult shareResult) {
            Debug.Log("example AI editor OnFail" + shareResult.Errno + ",errmsg:" + shareResult.ErrMsg);
        }

        public void OnSuc(LGAIVideoEditorShareResult shareResult) {
            Debug.Log("example AI editor OnSuc" + shareResult.Errno + ",errmsg:" + shareResult.ErrMsg+",StayInDouYin："+shareResult.StayInDouYin+",AiEditedVideoPath:"+shareResult.AiEditedVideoPath);
        }
    }

    //AI视频编辑------------------end

    private string GetActivityClassPath(AndroidJavaObject activityObj)
    {
        //从activity获取一个JavaObject对象
        return activityObj.Call<AndroidJavaObject>("getComponentName").Call<string>("getClassName");
    }

    /// <summary>
    /// Creates a new mini-app info object on every call, so each share request gets its own copy
    /// with the same title, description, ID and URL.
    /// </summary>
    private LGDouyinShareDTO.DyMicroAPPInfo BuildDyMicroAPPInfo()
    {
        LGDouyinShareDTO.DyMicroAPPInfo dyMicroAPPInfo = new LGDouyinShareDTO.DyMicroAPPInfo();
        dyMicroAPPInfo.SetAppTitle("示例小程序标题");
        dyMicroAPPInfo.SetDescription("示例小程序描述");
        dyMicroAPPInfo.SetAppId("YOUR_MICRO_APP_ID");
        dyMicroAPPInfo.SetAppUrl("sslocal://microapp?app_id=YOUR_MICRO_APP_ID");
        return dyMicroAPPInfo;
    }

    //nativeBannerAd相关------------start
    public AndroidJavaObject GetNativeAdManager()
    {
        // Returns the cached manager once it is set, so the Java static factory is not called
        // again.
        if (mNativeAdManager != null)
        {
            return mNativeAdManager;
        }
        // The activity is fetched here, not in ShowNativeNannerAd, which relies on this method
        // having run so it can pass a non-null activity to Java.
        if (activity == null)
        {
            activity = LightGameSDK.GetActivity();
        }
        // Calls the static getNativeAdManager on the Java class through JNI and caches the
        // returned object.
        AndroidJavaClass jc = new AndroidJavaClass("com.bytedance.android.NativeAdManager");
        mNativeAdManager = jc.CallStatic<AndroidJavaObject>("getNativeAdManager");
        return mNativeAdManager;
    }
    
    public void LoadNativeNannerAd()
    {
        // Refuses a second load while a banner object is held; since nothing clears it, after the
        // first successful load only the show method does anything.
        if (lgNativeBannerAdObj != null)
        {
            Debug.LogError("广告已经加载");
            information.text = "广告已经加载";
            return;
        }
        LGNativeBannerAdDTO dto = new LGNativeBannerAdDTO();
        dto.SetCodeID("901121423");
        dto.SetExpectedImageSize(new LGBaseConfigAdDTO.ExpectedImageSize(600, 257));
        // The result comes back through LGNativeBannerAdCallback, which stores the banner object;
        // this method stores nothing itself.
        LightGameSDK.GetADManager().LoadNativeAd(dto, new LGNativeBannerAdCallback(this));
    }

    private class LGNativeBannerAdCallback : ILGNativeBannerAdCallback
    {
        private Example example;
        public LGNativeBannerAdCallback(Example example)
        {
            this.example = example;
        }
	/// <summary>
        /// 广告加载错误回调
        /// <summary>
        /// <param name="code">广告位ID</param>
        /// </param name="message">一般为成功失败</param>
        public void OnError(int code, string message)
        {
            Debug.LogError("OnNativeAdError: " + message);
            example.information.text = "OnNativeAdError: " + message;
        }

        /// <summary>
        /// NativeAdController生命周期监听回调
        /// <summary>
        /// <param name="list">js据对象</param>
        /// </param name="ad">广告实体</param>
        public void OnNativeAdLoad(AndroidJavaObject list, LGNativeAd ad)
        {
            // Only the first entry of the Java list is kept; an empty list leaves the field null,
            // so ShowNativeNannerAd still reports that nothing is loaded even though the status
            // reads OnNativeAdLoad.
            if (list.Call<int>("size") > 0)
            {
                example.lgNativeBannerAdObj = list.Call<AndroidJavaObject>("get", 0);
            }
            Debug.Log("OnNativeAdLoad");
            example.information.text = "OnNativeAdLoad";
        }
    }

    public void ShowNativeNannerAd()
    {
        if (lgNativeBannerAdObj == null)
        {
            Debug.LogError("请先加载广告");
            information.text = "请先加载广告";
            return;
        }
        // The manager is obtained on demand; GetNativeAdManager also fills activity on its first
        // call, and the Java call below needs that activity.
        if (mNativeAdManager == null)
        {
            mNativeAdManager = GetNativeAdManager();
        }
        // Arguments go to the Java instance method as an object array; the banner object stays
        // held afterwards, so the same banner can be shown again.
        mNativeAdManager.Call("showNativeBannerAd", new object[] { activity, lgNativeBannerAdObj });
    }
    
    //nativeBannerAd相关------------end

    //激励广告相关---------------start
    public void LoadRewardAdH()
    {
        // The two reward entry points differ only in the orientation number and the code ID they
        // hand to LoadRewardAd.
        LoadRewardAd(2,"901121430");
    }
    
    public void LoadRewardAdV()
    {
        LoadRewardAd(1,"901121365");
    }

    /// <summary>
    /// Builds a reward-video request with a fixed user, reward name and amount, extra data, image
    /// size and the given orientation; the loaded ad is stored later by LGRewardVideoAdCallback,
    /// not here.
    /// </summary>
    private void LoadRewardAd(int orientation,string codeID)
    {
        // Only one reward ad is held at a time; ShowRewardAd or DisposeAds clears the field, which
        // allows loading again.
        if (lgRewardVideoAd != null)
        {
            Debug.LogError("广告已经加载");
            information.text = "广告已经加载";
            return;
        }
        LGAdManager adManager = LightGameSDK.GetADManager();
        LGRewardVideoAdDTO dto = new LGRewardVideoAdDTO();
        dto.SetCodeID(codeID);
        dto.SetUserID("user123");
        dto.SetRewardName("金币");
        dto.SetRewardAmount(5);
        dto.SetExtra("media_extra");
        dto.SetExpectedImageSize(new LGBaseConfigAdDTO.ExpectedImageSize(1080, 1920));
        dto.SetVideoPlayOrientation(orientation);
        adManager.LoadRewardVideoAd(dto, new LGRewardVideoAdCallback(this));
    }

    public void ShowRewardAd()
    {
        if (lgRewardVideoAd == null)
        {
            Debug.LogError("请先加载广告");
            information.text = "请先加载广告";
            return;
        }
        // Clearing the reference right after showing means each loaded ad is shown once and lets
        // the next LoadRewardAd pass its guard.
        lgRewardVideoAd.ShowRewardVideoAd();
        lgRewardVideoAd = null;
    }
    //激励广告相关---------------end

    //全屏广告相关-------------start
    public void LoadFullScreenVideoAdH()
    {
        // The two full-screen entry points differ only in the orientation number and the code ID
        // passed on.
        LoadFullScreenVideoAd(2,"901121184");
    }

    public void LoadFullScreenVideoAdV()
    {
        LoadFullScreenVideoAd(1,"901121375");
    }

    /// <summary>
    /// Same load flow as LoadRewardAd without the reward settings; the ad reaches
    /// lgFullScreenVideoAd through LGFullScreenVideoAdCallback.
    /// </summary>
    private void LoadFullScreenVideoAd(int orientation,string codeID)
    {
        if (lgFullScreenVideoAd != null)
        {
            Debug.LogError("广告已经加载");
            information.text = "广告已经加载";
            return;
        }
        LGAdManager adManager = LightGameSDK.GetADManager();
        LGFullScreenVideoAdDTO dto = new LGFullScreenVideoAdDTO();
        dto.SetCodeID(codeID);
        dto.SetExpectedImageSize(new LGBaseConfigAdDTO.ExpectedImageSize(1080, 1920));
        dto.SetVideoPlayOrientation(orientation);
        adManager.LoadFullScreenVideoAd(dto, new LGFullScreenVideoAdCallback(this));
    }

    public void ShowFullScreenVideoAd()
    {
        if (lgFullScreenVideoAd == null)
        {
            Debug.LogError("请先加载广告");
            information.text = "请先加载广告";
            return;
        }
        // Show then forget: once the field is null, the next LoadFullScreenVideoAd is allowed.
        lgFullScreenVideoAd.ShowFullScreenVideoAd();
        lgFullScreenVideoAd = null;
    }
    //全屏广告相关-------------end

    //释放广告相关------------------start
    public void DisposeAds()
    {
        // Disposes and clears only ads that were loaded but not yet shown; the show methods have
        // already dropped shown ads, and the native banner object is left alone.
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
    //释放广告相关------------------end
    
    //页面之间跳转按钮事件相关------------start
    public void JumpToEventPage()
    {
        // Loads the scene at build index 1, so the order of scenes in the build settings decides
        // the target.
        SceneManager.LoadScene(1);
    }
    //页面之间跳转按钮事件相关------------end

    //内部方法------------------监听广告回调------------start
    private class LGRewardVideoAdCallback : ILGRewardVideoAdCallback
    {
        private Example example;

        public LGRewardVideoAdCallback(Example example)
        {
            this.example = example;
        }

	 /// <summary>
         /// 广告加载错误回调
         /// <summary>
         /// <param name="code">广告位ID</param>
         /// </param name="message">一般为成功失败</param>
        public void OnError(int code, string message)
        {
            Debug.LogError("OnRewardError: " + message);
            example.information.text = "OnRewardError: " + message;
        }

        public void OnRewardVideoAdLoad(LGRewardVideoAd ad)
        {
            Debug.Log("OnRewardVideoAdLoad");
            example.information.text = "OnRewardVideoAdLoad";
	    /// <summary>
            /// 设置监听广告生命周期的回调
            /// <summary>
            ad.SetInteractionCallback(new LGRewardAdInteractionCallback(example));
            /// <summary>
            /// 设置监听下载状态的回调
            /// <summary>
            ad.SetDownloadCallback(new LGAppDownloadCallback(example));
            // The interaction and download callbacks are attached before the ad is stored, so they
            // are in place by the time ShowRewardAd can find it.
            example.lgRewardVideoAd = ad;
            Debug.Log("type:" + example.lgRewardVideoAd.GetInteractionType());
        }
    }

    private class LGFullScreenVideoAdCallback : ILGFullScreenVideoAdCallback
    {
        private Example example;

        public LGFullScreenVideoAdCallback(Example example)
        {
            this.example = example;
        }
	/// <summary>
        /// 广告加载错误回调
        /// <summary>
        /// <param name="code">广告位ID</param>
        /// </param name="message">一般为成功失败</param>
        public void OnError(int code, string message)
        {
            Debug.LogError("OnFullScreenError: " + message);
            example.information.text = "OnFullScreenError: " + message;
        }

        public void OnFullScreenVideoAdLoad(LGFullScreenVideoAd ad)
        {
            Debug.Log("OnFullScreenAdLoad");
            example.information.text = "OnFullScreenAdLoad";
            ad.SetInteractionCallback(new LGFullScreenAdInteractionCallback(example));
            ad.SetDownloadCallback(new LGAppDownloadCallback(example));
            // As with the reward ad, the callbacks go on first and the ad is stored last, which is
            // the step that unlocks ShowFullScreenVideoAd.
            example.lgFullScreenVideoAd = ad;
            Debug.Log("type:" + example.lgFullScreenVideoAd.GetInteractionType());
        }
    }

    /// <summary>
    /// Each lifecycle event logs its name and replaces the status text; none of them touches the
    /// held ad field.
    /// </summary>
    private class LGFullScreenAdInteractionCallback : ILGFullScreenVideoAdInteractionCallback
    {
        private Example example;

        public LGFullScreenAdInteractionCallback(Example example)
        {
            this.example = example;
        }
	/// <summary>
        /// 全屏广告生命周期监听回调--广告曝光
        /// <summary>
        public void OnAdShow()
        {
            Debug.Log("fullScreenVideoAd show");
            example.information.text = "fullScreenVideoAd show";
        }
        /// <summary>
        /// 全屏广告生命周期监听回调--广告被点击
        /// <summary>
        public void OnAdVideoBarClick()
        {
            Debug.Log("fullScreenVideoAd bar click");
            example.information.text = "fullScreenVideoAd bar click";
        }
        /// <summary>
        /// 全屏广告生命周期监听回调--广告被关闭
        /// <summary>
        public void OnAdClose()
        {
            Debug.Log("fullScreenVideoAd close");
            example.information.text = "fullScreenVideoAd close";
        }
        /// <summary>
        /// 全屏广告生命周期监听回调--广告播放完毕
        /// <summary>
        public void OnVideoComplete()
        {
            Debug.Log("fullScreenVideoAd complete");
            example.information.text = "fullScreenVideoAd complete";
        }
        /// <summary>
        /// 全屏广告生命周期监听回调--广告出现错误
        /// <summary>
        public void OnVideoError()
        {
            Debug.Log("fullScreenVideoAd OnVideoError");
            example.information.text = "fullScreenVideoAd OnVideoError";
        }
        /// <summary>
        /// 全屏广告生命周期监听回调--广告被跳过
        /// <summary>
        public void OnSkippedVideo()
        {
            Debug.Log("fullScreenVideoAd OnSkippedVideo");
            example.information.text = "fullScreenVideoAd skipped";
        }
    }

    private class LGRewardAdInteractionCallback : ILGRewardAdInteractionCallback
    {
        private Example example;

        public LGRewardAdInteractionCallback(Example example)
        {
            this.example = example;
        }
        
	 /// <summary>
         /// 激励广告生命周期监听回调--广告曝光
         /// <summary>
         public void OnAdShow()
         {
             Debug.Log("rewardVideoAd show");
             example.information.text = "rewardVideoAd show";
         }
         /// <summary>
         /// 激励广告生命周期监听回调--广告被点击
         /// <summary>
         public void OnAdVideoBarClick()
         {
             Debug.Log("rewardVideoAd bar click");
             example.information.text = "rewardVideoAd bar click";
         }
         /// <summary>
         /// 激励广告生命周期监听回调--广告被关闭
         /// <summary>
         public void OnAdClose()
         {
             Debug.Log("rewardVideoAd close");
             example.information.text = "rewardVideoAd close";
         }
         /// <summary>
         /// 激励广告生命周期监听回调--广告播放完毕
         /// <summary>
         public void OnVideoComplete()
         {
             Debug.Log("rewardVideoAd complete");
             example.information.text = "rewardVideoAd complete";
         }
         /// <summary>
         /// 激励广告生命周期监听回调--广告出现错误
         /// <summary>
         public void OnVideoError()
         {
             Debug.LogError("rewardVideoAd error");
             example.information.text = "rewardVideoAd error";
         }
         /// <summary>
         /// 监听激励结果
         /// <summary>
         /// <param name="rewardVerify">是否奖励</param>
         /// </param name="rewardAmount">激发奖励的数量</param>
         /// </param name="rewardName">激发奖励的名称</param>
         public void OnRewardVerify(bool rewardVerify, int rewardAmount, string rewardName)
         {
             Debug.Log("verify:" + rewardVerify + " amount:" + rewardAmount + " name:" + rewardName);
             // The text joins the three values, e.g. true, 5 and "gold" give "verify:True amount:5
             // name:gold", because a bool prints as True.
             example.information.text = "verify:" + rewardVerify + " amount:" + rewardAmount + " name:" + rewardName;
         }
    }

    /// <summary>
    /// Shared by both video ad types; the byte counts and names are ignored, and each state shows a
    /// fixed message except OnIdle, which only logs.
    /// </summary>
    private class LGAppDownloadCallback : ILGAppDownloadCallback
    {
        private Example example;

        public LGAppDownloadCallback(Example example)
        {
            this.example = example;
        }

        /// <summary>
        /// 下载状态：下载前
        /// <summary>
        public void OnIdle()
        {
            Debug.Log("OnIdle");
        }

        /// <summary>
        /// 下载状态：下载中。totalBytes:app总大小，currBytes：已经下载完成的大小，fileName：下载的文件名称，appName：app名称
        /// <summary>
        public void OnDownloadActive(long totalBytes, long currBytes, string fileName, string appName)
        {
            Debug.Log("下载中，点击下载区域暂停");
            example.information.text = "下载中，点击下载区域暂停";
        }

        /// <summary>
        /// 下载状态：下载暂停。totalBytes:app总大小，currBytes：已经下载完成的大小，fileName：下载的文件名称，appName：app名称
        /// <summary>
        public void OnDownloadPaused(long totalBytes, long currBytes, string fileName, string appName)
        {
            Debug.Log("下载暂停，点击下载区域继续");
            example.information.text = "下载暂停，点击下载区域继续";
        }

        /// <summary>
        /// 下载状态：下载失败。totalBytes:app总大小，currBytes：已经下载完成的大小，fileName：下载的文件名称，appName：app名称
        /// <summary>
        public void OnDownloadFailed(long totalBytes, long currBytes, string fileName, string appName)
        {
            Debug.LogError("下载失败，点击下载区域重新下载");
            example.information.text = "下载失败，点击下载区域重新下载";
        }

        /// <summary>
        /// 下载状态：下载完成。totalBytes:app总大小，fileName：下载的文件名称，appName：app名称
        /// <summary>
        public void OnDownloadFinished(long totalBytes, string fileName, string appName)
        {
            Debug.Log("下载完成，点击下载区域重新下载");
            example.information.text = "下载完成，点击下载区域重新下载";
        }

        /// <summary>
        /// 下载状态：下载安装。fileName：下载的文件名称，appName：app名称
        /// <summary>
        public void OnInstalled(string fileName, string appName)
        {
            Debug.Log("安装完成，点击下载区域打开");
            example.information.text = "安装完成，点击下载区域打开";
        }
    }

    /// <summary>
    /// Native ad lifecycle events, each logging and updating the status text.
    /// </summary>
    private class NativeAdInteractionCallback : ILGNativeAdInteractionCallback
    {
        private Example example;

        public NativeAdInteractionCallback(Example example)
        {
            this.example = example;
        }

	/// <summary>
        /// native广告生命周期监听回调--广告曝光
        /// <summary>
        public void OnAdShow()
        {
            Debug.Log("NativeAd show");
            example.information.text = "NativeAd show";
        }
        /// <summary>
        /// native广告生命周期监听回调--广告被点击
        /// <summary>
        public void OnAdClicked()
        {
            Debug.Log("NativeAd click");
            example.information.text = "NativeAd click";
        }
        /// <summary>
        /// native广告生命周期监听回调--广告被关闭
        /// <summary>
        public void OnAdDismiss()
        {
            Debug.Log("NativeAd close");
            example.information.text = "NativeAd close";
        }

    }
    
    private class LGDislikeInteractionCallback : ILGDislikeInteractionCallback
    {
        private Example example;
        public LGDislikeInteractionCallback(Example example)
        {
            this.example = example;
        }

        /// <summary>
        /// 监听不喜欢详情
        /// <summary>
        /// <param name="index">不喜欢原因的下标</param>
        /// </param name="reason">不喜欢的原因</param>
        public void OnSelected(int index, string reason)
        {
            // Logs the chosen index and reason, e.g. 2 and "bad" give
            // "OnNativeAdDislike---ID:2...Reason:bad"; OnCancel does nothing.
            Debug.LogFormat("OnNativeAdDislike---ID:{0}...Reason:{1}",index,reason);
        }
        
        public void OnCancel() { }
    }
    
    //内部方法------------------监听广告回调------------end

    //日志相关----------start
    private void AddDataChangeCallback()
    {
        // Creates a callback and registers it with the log manager; the field keeps a reference to
        // the last one created.
        dataChangeCallback = new LGDataChangeCallback(this);
        LGLogManager.AddDataChangeCallback(dataChangeCallback);
    }
    /// <summary>
    /// Supplies two one-entry dictionaries, built fresh on every call, for AppendNetParams in
    /// TestLogManager.
    /// </summary>
    private class LGAppParam : ILGAppParam
    {
        public Dictionary<string, string> GetAppSSIDs()
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("lg_param_ssid_key", "lg_param_value");
            return param;
        }

        public Dictionary<string, string> GetExtraParams()
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("lg_param_exra_key", "lg_param_value");
            return param;
        }
    }

    public void TestLogManager()
    {
        // All getters are logged before any setter below runs, so the output shows the state from
        // before this call's changes.
        Debug.Log("GetDid:" + LGLogManager.GetDid());
        Debug.Log("GetIid:" + LGLogManager.GetIid());
        Debug.Log("GetOpenUdid:" + LGLogManager.GetOpenUdid());
        Debug.Log("GetSsid:" + LGLogManager.GetSsid());
        Debug.Log("GetUdid:" + LGLogManager.GetUdid());
        Debug.Log("GetAbConfig:" + LGLogManager.GetAbConfig());
        Debug.Log("GetClientUdid:" + LGLogManager.GetClientUdid());
        Debug.Log("GetUserUniqueID:" + LGLogManager.GetUserUniqueID());
        Debug.Log("GetAbConfigVersion:" + LGLogManager.GetAbConfigVersion());
        Debug.Log("GetAutoActiveState:" + LGLogManager.GetAutoActiveState());

        LGLogManager.SetUserUniqueID("userid_12345");
        LGLogManager.SetCustomNetParams("testkey", "testvelua");
        LGLogManager.SetAbSrvVersion("abversion_130");
        
        //上报自定义事件
        LGLogManager.OnEventV3("event_key","{\"key\":\"value\"}");
        // Event parameters are JSON objects written as escaped C# strings; each one here is
        // {"key":"value"}.
        LGLogManager.OnInternalEventV3("OnInternalEventV3_key",
            "{\"key\":\"value\"}",
            "second_appid",
            "second_appname",
            "product_type");
        LGLogManager.OnMiscEvent("OnMiscEvent_type", "{\"key\":\"value\"}");
        
        //手动激活相关
        LGLogManager.SetAutoActiveState(true);
        LGLogManager.ManualActivate();
        
        //上报自定义网络参数
        LGLogManager.AppendNetParams("wwww.baidu.com", true, new LGAppParam());
        // The header value is itself a JSON string, stored under one key before the dictionary is
        // passed to SetHeaderInfo.
        Dictionary<string, string> header = new Dictionary<string, string>();
        header.Add("headerkey", "{\"key\": \"value\"}");
        LGLogManager.SetHeaderInfo(header);
    }
    
    /// <summary>
    /// Logs every log-manager data change; the config callbacks carry JSON text, and OnIdChanged
    /// prints the old and new IDs in pairs.
    /// </summary>
    private class LGDataChangeCallback : ILGLogDataChangeCallback
    {
        private Example example;
        public LGDataChangeCallback(Example example)
        {
            this.example = example;
        }

        /// <summary>
        /// abconfig 发生变更
        /// </summary>
        /// <param name="jsonStr">变更后的abconfig config</param>
        /// <param name="s">变更原因</param>
        public void onAbConfigChanged(string jsonStr, string s) {
            Debug.Log("onAbConfigChanged,jsonStr" + jsonStr + ",:" + s);
        }
        /// <summary>
        /// 其他config发生变更
        /// </summary>
        /// <param name="jsonStr">变更后的config</param>
        public void onConfigChanged(string jsonStr) {
            Debug.Log("onConfigChanged,jsonStr" + jsonStr);
        }
        /// <summary>
        /// 设备ID字段发生变更
        /// </summary>
        /// <param name="oldDid">旧的Did</param>
        /// <param name="newDid">新的Did</param>
        /// <param name="oldIid">旧的Iid</param>
        /// <param name="newIid">新的Iid</param>
        /// <param name="oldSsid">旧的Ssid</param>
        /// <param name="newSsid">新的Ssid</param>
        public void OnIdChanged(string oldDid, string newDid, string oldIid, string newIid, string oldSsid, string newSsid) {
            Debug.Log("OnIdChanged,oldDid:" + oldDid + ",:" + newDid + ",:" + oldIid + ",:" + newIid + ",:" + oldSsid + ",:" + newSsid);
        }
        /// <summary>
        /// 上报初始拉取的设备ID字段
        /// </summary>
        /// <param name="did">Did</param>
        /// <param name="iid">Iid</param>
        /// <param name="ssid">Ssid</param>
        public void OnIdLoaded(string did, string iid, string ssid) {
            Debug.Log("OnIdLoaded,did" + did + ",:" + iid + ":" + ssid);
        }
    }
    //日志相关----------end


}
