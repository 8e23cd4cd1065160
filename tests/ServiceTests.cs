/*
 * Integration tests that drive the game through scripted command strings passed to Run, then check
 * what LGAdManager, LGLogManager, AppsFlyer and LightGameSDK recorded and which keys were saved
 * through ES2. Each test launches a scene, moves time forward with "wait" steps, and sends
 * messages to GlobalControl or Example. Seed writes saved values before the launch that reads
 * them. The helpers at the top wrap common steps: launching in a language, playing a run to game
 * over, capturing output written during some commands, and reading logged event fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using ByteDance.Union;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using Xunit;

namespace Tests
{
    public class ServiceTests : GameTest
    {
        /// <summary>
        /// Launches scene 1, sets the language, then waits the given number of seconds (three by
        /// default) so start-up work such as ad loading has time to finish.
        /// </summary>
        void LaunchIn(string language, int seconds = 3)
        {
            Launch(1);
            Run("lang " + language, "wait " + seconds);
        }

        /// <summary>
        /// Holds the mouse for half a second, then waits 30 seconds, and asserts that the game-over
        /// panel is showing. Callers use this to reach the end of a run.
        /// </summary>
        void PlayToGameOver()
        {
            Run("mouse down", "wait 0.5", "mouse up", "wait 30");
            Assert.True(Gc.gameoverPanel.activeSelf);
        }

        /// <summary>
        /// Notes the output length before running, so the substring holds only text written by
        /// these commands. For example, if 120 characters were written before, the result starts at
        /// index 120.
        /// </summary>
        string Logged(params string[] lines)
        {
            int start = Output.GetStringBuilder().Length;
            Run(lines);
            return Output.ToString().Substring(start);
        }

        /// <summary>
        /// Returns the fields of the index-th event (zero-based) with this name. ElementAt throws
        /// when fewer events match. The JSON is read as string values, so numbers compare as
        /// strings such as "1".
        /// </summary>
        static Dictionary<string, string> Lg(string name, int index = 0)
        {
            var e = LGLogManager.Events.Where(x => x.Name == name).ElementAt(index);
            return JsonSerializer.Deserialize<Dictionary<string, string>>(e.Json);
        }

        static int Af(string name) => AppsFlyer.Events.Count(e => e.Name == name);

        static string[] Codes(List<LGBaseConfigAdDTO> list) => list.Select(d => d.CodeID).ToArray();

        [Fact]
        public void J17_Ads()
        {
            Launch(1);
            // At 1.9 seconds nothing has been requested yet. By 2.4 seconds both ads are requested
            // in a fixed order and the double-reward button shows.
            Run("wait 1.9");
            Assert.Empty(LGAdManager.Requests);
            Assert.False(Active("DoubleRewardButton"));
            Run("wait 0.5");
            Assert.Equal(new[] { "reward-code", "interstitial-code" }, Codes(LGAdManager.Requests));
            Assert.True(Active("DoubleRewardButton"));
            Assert.True(Active("TrialButton"));

            Run("send GlobalControl StartGame", "wait 1");
            PlayToGameOver();
            Assert.Empty(LGAdManager.Shown);
            double money = Gc.money;
            // The doubled reward is distance times the per-distance reward times 2. With distance
            // 100 and reward 0.5, 100 is expected to be saved on top of the current money.
            double expected = Gc.distance * Gc._gameStats.reward * 2;
            Assert.True(expected > 0);
            Run("send GlobalControl showRewardedAd reward", "wait 0.2");
            Assert.Equal(new[] { "reward-code" }, Codes(LGAdManager.Shown));
            // Compared to 3 decimal places, because the sum is a double.
            Assert.Equal(money + expected, ES2.Load<double>("money"), 3);
            // Showing the rewarded ad leads to a new request for the same code.
            Assert.Equal("reward-code", LGAdManager.Requests.Last().CodeID);
            Assert.NotNull(advertNew.instance.lgRewardVideoAd);
            // After a second a new GlobalControl is in place, and the ad service must point at it
            // rather than at the old one.
            var old = Gc;
            Run("wait 1");
            Assert.NotSame(old, Gc);
            Assert.Same(Gc, advertNew.instance.gcScript);
            Assert.True(Active("DoubleRewardButton"));
        }

        [Fact]
        public void AdsLoadAgainAfterAFailedLoadASkipOrAVideoError()
        {
            Launch(1);
            var ads = advertNew.instance;
            // Empty IDs make both start-up loads leave no ad.
            ads.rewardedID_Android = ads.interstitialID_Android = "";
            Run("wait 2.5");
            Assert.Null(ads.lgRewardVideoAd);
            Assert.Null(ads.lgFullScreenVideoAd);
            ads.rewardedID_Android = "reward-code";
            ads.interstitialID_Android = "interstitial-code";
            // Once the IDs are restored, both ads appear again within 2 seconds, so a failed load
            // is retried.
            Run("wait 2");
            Assert.NotNull(ads.lgRewardVideoAd);
            Assert.NotNull(ads.lgFullScreenVideoAd);

            // Reflection reads the ad's private "interaction" callback so that a show and a close
            // can be simulated directly.
            var player = (ILGRewardAdInteractionCallback)typeof(LGRewardVideoAd).GetField("interaction", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ads.lgRewardVideoAd);
            // Clearing the reference first lets the next assertion prove that closing the ad loads
            // a fresh one.
            ads.lgRewardVideoAd = null;
            player.OnAdShow();
            player.OnAdClose();
            Run("wait 0.1");
            Assert.NotNull(ads.lgRewardVideoAd);

            // Showing a disposed ad displays nothing, but it must still trigger new loads for both
            // ad types.
            ads.lgRewardVideoAd.Dispose();
            ads.ShowRewardAd();
            ads.lgFullScreenVideoAd.Dispose();
            ads.ShowFullScreenVideoAd();
            Run("wait 0.1");
            Assert.NotNull(ads.lgRewardVideoAd);
            Assert.NotNull(ads.lgFullScreenVideoAd);
            Assert.Empty(LGAdManager.Shown);
        }

        [Fact]
        public void AdRewardsFollowTheKey()
        {
            LaunchIn("ChineseSimplified", 1);
            // At one second the ad is not loaded yet, so nothing is shown and no booster is
            // granted.
            Run("send GlobalControl showRewardedAd coinBooster", "wait 0.2");
            Assert.Empty(LGAdManager.Shown);
            Assert.False(ES2.Exists("coinBooster"));
            Run("wait 1.5");

            // An unknown key still shows the ad and counts the view. It grants no reward, opens
            // the skin-trial panel and logs no ad_reason.
            Run("send GlobalControl showRewardedAd bogus", "wait 0.2");
            Assert.Single(LGAdManager.Shown);
            Assert.Equal(1, ES2.Load<int>("rewardedAdWatched"));
            Assert.False(ES2.Exists("coinBooster") || ES2.Exists("staminaBooster") || ES2.Exists("trial"));
            Assert.True(Obj("SkinTrialAdPanel").activeSelf);
            Assert.False(Lg("gt_ad_show").ContainsKey("ad_reason"));

            Run("send GlobalControl showRewardedAd coinBooster", "wait 0.2");
            Assert.True(ES2.Exists("coinBooster"));
            Assert.False(ES2.Exists("staminaBooster"));
            Run("send GlobalControl showRewardedAd staminaBooster", "wait 0.2");
            Assert.True(ES2.Exists("staminaBooster"));
            Run("send GlobalControl showRewardedAd menuSkinTrial", "wait 0.2");
            Assert.False(Obj("SkinTrialAdPanel").activeSelf);
            Assert.False(ES2.Exists("trial"));
            Run("send GlobalControl showRewardedAd trial", "wait 0.2");
            Assert.Equal(3, ES2.Load<int>("trial?tag=trialLeft"));
            Assert.True(Active("ShopPanel"));

            Assert.Equal(5, LGAdManager.Shown.Count);
            Assert.Equal(5, ES2.Load<int>("rewardedAdWatched"));
            // Event 0 belongs to the unknown key. Events 1 to 4 are coinBooster, staminaBooster,
            // menuSkinTrial and trial, in that order.
            var reasons = Enumerable.Range(1, 4).Select(i => Lg("gt_ad_show", i)["ad_reason"]);
            Assert.Equal(new[] { "Main Menu Screen", "Main Menu Screen", "Main Menu Screen", "Shop Screen" }, reasons);
            Assert.Equal("trial", Lg("gt_ad_show", 4)["ad_position"]);
        }

        [Fact]
        public void InterstitialGates()
        {
            // At level 4, the first two game overs show nothing. The third shows the interstitial,
            // resets the game-over count and the timer, and requests a new interstitial.
            Seed("level", 4);
            Launch(1);
            Run("wait 2.5", "send GlobalControl gameOver", "send GlobalControl gameOver", "wait 0.2");
            Assert.Empty(LGAdManager.Shown);
            Run("send GlobalControl gameOver", "wait 0.2");
            Assert.Equal(new[] { "interstitial-code" }, Codes(LGAdManager.Shown));
            Assert.Equal(0, advertNew.instance.gameOverCount);
            Assert.True(advertNew.instance.timer < 1);
            Assert.Equal(2, LGAdManager.Requests.Count(d => d.CodeID == "interstitial-code"));

            // One game over 59 seconds after the show does not show an ad. A second game over just
            // past 60 seconds does.
            Run("wait 59", "send GlobalControl gameOver", "wait 0.2");
            Assert.Single(LGAdManager.Shown);
            Run("wait 1.5", "send GlobalControl gameOver", "wait 0.2");
            Assert.Equal(2, LGAdManager.Shown.Count);

            // With recording started before the third of these game overs, no ad shows. The
            // following game over shows one.
            Run("send GlobalControl gameOver", "send GlobalControl gameOver", "send GlobalControl startRecording", "send GlobalControl gameOver", "wait 0.2");
            Assert.Equal(2, LGAdManager.Shown.Count);
            Run("send GlobalControl gameOver", "wait 0.2");
            Assert.Equal(3, LGAdManager.Shown.Count);

            // At level 3, three game overs show no interstitial.
            Seed("level", 3);
            Launch(1);
            Run("wait 2.5", "send GlobalControl gameOver", "send GlobalControl gameOver", "send GlobalControl gameOver", "wait 0.2");
            Assert.Empty(LGAdManager.Shown);

            Seed("level", 4);
            // With noads saved, only the interstitial is requested, the double-reward button stays
            // hidden, and nothing is shown.
            Seed("noads", true);
            Launch(1);
            Run("wait 2.5", "send GlobalControl gameOver", "send GlobalControl gameOver", "send GlobalControl gameOver", "wait 0.2");
            Assert.Equal(new[] { "interstitial-code" }, Codes(LGAdManager.Requests));
            Assert.False(Active("DoubleRewardButton"));
            Assert.Empty(LGAdManager.Shown);
        }

        [Fact]
        public void J18_RecordAndShare()
        {
            Launch(1);
            // Starting a recording hides the record button and keeps the game panel showing. Game
            // over stops the recording and offers the panda as the share reward.
            Run("wait 2.5", "send GlobalControl startRecording", "wait 0.2");
            Assert.True(LightGameSDK.Recording);
            Assert.False(Obj("RecordButton").activeSelf);
            Assert.True(Active("GamePanel"));
            PlayToGameOver();
            Assert.False(LightGameSDK.Recording);
            Assert.True(Active("SharePanel"));
            Assert.True(Active("SharePanda"));
            Assert.False(Active("ShareMoney"));

            Run("send GlobalControl share", "wait 0.2");
            // Exactly one share with exactly one file, and that file must exist on disk.
            var path = Assert.Single(Assert.Single(LightGameSDK.Shares).FilePaths);
            Assert.True(File.Exists(path));
            Assert.True(ES2.Exists("freePanda"));
            // The share reward equips mask 14, completes mission_14 and opens the unlock panel.
            Assert.Equal(14, ES2.Load<int>("equippedMask"));
            Assert.Equal("completed", ES2.Load<string>("mission_14"));
            Assert.True(Active("UnlockPanel"));
            Assert.False(Active("SharePanel"));
        }

        [Fact]
        public void ShareRewardsAfterThePanda()
        {
            // With the panda already owned, a share without a recording fails with OnFail and pays
            // nothing, so money stays at 1000.
            Seed("freePanda", true);
            Seed("equippedMask", 3);
            Launch(1);
            Run("wait 2.5");
            string log = Logged("send GlobalControl share", "wait 0.2");
            Assert.Contains("douyinshare OnFail", log);
            Assert.Equal(1000.0, Gc.money);

            Run("send GlobalControl startRecording", "wait 0.2");
            PlayToGameOver();
            Assert.True(Active("ShareMoney"));
            Assert.False(Active("SharePanda"));
            // The share reward is not doubled: distance times reward. The label shows it
            // abbreviated after "+$".
            double reward = Gc.distance * Gc._gameStats.reward;
            Assert.Equal("+$" + abbrevationUtility.convert(reward), Text("ShareMoney/Amount"));
            Run("send GlobalControl share", "wait 0.2");
            Assert.Equal(1000 + reward, ES2.Load<double>("money"), 3);
            // The seeded mask stays equipped and no unlock panel opens.
            Assert.Equal(3, ES2.Load<int>("equippedMask"));
            Assert.False(Active("UnlockPanel"));
        }

        [Fact]
        public void J19_Analytics()
        {
            // Nine views are seeded and one more is watched in Chinese. Still no tenth-view event
            // is sent to either AppsFlyer or the LG log.
            Seed("rewardedAdWatched", 9);
            LaunchIn("ChineseSimplified");
            Run("send GlobalControl showRewardedAd coinBooster", "send GlobalControl StartGame", "wait 0.1");
            Assert.Equal("1", Lg("gt_start_play")["lev"]);
            // Event 0 is the rewarded request. Index 1 is the interstitial, which matches the
            // request order at start-up.
            Assert.Equal("Interstitial video", Lg("gt_ad_request", 1)["ad_type"]);
            Assert.Empty(AppsFlyer.Events);
            Assert.DoesNotContain(LGLogManager.Events, e => e.Name == "tenth_ad_view_uv");
        }

        [Fact]
        public void TenthRewardedViewIsReportedOnce()
        {
            // Starting from 8 views, the second watch reaches 10 and sends the event. The third
            // reaches 11 and adds nothing.
            Seed("rewardedAdWatched", 8);
            LaunchIn("English");
            Run("send GlobalControl showRewardedAd coinBooster", "wait 0.2");
            Assert.Equal(0, Af("tenth_ad_view_uv"));
            Run("send GlobalControl showRewardedAd coinBooster", "wait 0.2");
            Assert.Equal("true", Assert.Single(AppsFlyer.Events, e => e.Name == "tenth_ad_view_uv").Values["tenth_ad_view"]);
            Run("send GlobalControl showRewardedAd coinBooster", "wait 0.2");
            Assert.Equal(1, Af("tenth_ad_view_uv"));
            Assert.Equal(11, ES2.Load<int>("rewardedAdWatched"));
            // In English, events go only to AppsFlyer, and none carry the "gt_" prefix that the LG
            // log events use.
            Assert.Empty(LGLogManager.Events);
            Assert.DoesNotContain(AppsFlyer.Events, e => e.Name.StartsWith("gt_"));
        }

        [Fact]
        public void DistanceMilestonesOnce()
        {
            Launch(1);
            Run("wait 0.5");
            // Saving a high score of 12000 and reloading makes the first load report only 3000m.
            ES2.Save(12000f, "highScore");
            Run("load 1", "wait 0.2");
            Assert.Equal(1, Af("3000m_uv"));
            Assert.Equal("true", AppsFlyer.Events.Single(e => e.Name == "3000m_uv").Values["3000m"]);
            Assert.Equal(0, Af("10000m_uv"));
            // Two more reloads report 10000m once and never repeat 3000m. The tracking key is
            // saved with a per-milestone tag.
            Run("load 1", "wait 0.2", "load 1", "wait 0.2");
            Assert.Equal(1, Af("3000m_uv"));
            Assert.Equal(1, Af("10000m_uv"));
            Assert.True(ES2.Exists("distanceTracking?tag=10000m"));

            // A high score of 2000 reaches no milestone, so nothing is reported or saved.
            Seed("highScore", 2000f);
            ES2.Delete("distanceTracking");
            Launch(1);
            Run("wait 0.2", "load 1", "wait 0.2");
            Assert.Empty(AppsFlyer.Events);
            Assert.False(ES2.Exists("distanceTracking"));
        }

        [Fact]
        public void J20_AttributionStartUp()
        {
            Launch(1);
            Run("wait 0.1");
            Assert.Equal("dev-key", AppsFlyer.Key);
            Assert.Equal("dev-key", AppsFlyer.InitKey);
            // The callback object named to AppsFlyer must carry the appsFlyerScript component.
            // Conversion data is routed to "StartUp".
            Assert.NotNull(Obj(AppsFlyer.CallbackObject).GetComponent<appsFlyerScript>());
            Assert.Equal("StartUp", AppsFlyer.ConversionDataObject);
            Assert.False(string.IsNullOrEmpty(AppsFlyer.UninstallToken));
        }

        [Fact]
        public void ServicesSurviveSceneReload()
        {
            Launch(1);
            Run("wait 2.5");
            var ads = advertNew.instance;
            var stats = analytics.instance;
            var flyer = appsFlyerScript.instance;
            // Reloading the scene keeps the same service instances. The Unity bool conversion
            // checks that none of them was destroyed.
            Run("send GlobalControl gameOver", "load 1", "wait 0.2");
            Assert.Same(ads, advertNew.instance);
            Assert.Same(stats, analytics.instance);
            Assert.Same(flyer, appsFlyerScript.instance);
            Assert.True(ads && stats && flyer);
            // No new ad requests after the reload. The ad service rebinds to the new
            // GlobalControl, and the game over was counted once.
            Assert.Equal(2, LGAdManager.Requests.Count);
            Assert.Same(Gc, ads.gcScript);
            Assert.True(Active("DoubleRewardButton"));
            Assert.Equal(1, ES2.Load<int>("gamePlayCount"));
            Run("send GlobalControl showRewardedAd coinBooster", "wait 0.2");
            Assert.True(ES2.Exists("coinBooster"));
        }

        [Fact]
        public void J26_SdkDemoScreen()
        {
            Launch(2);
            Run("wait 0.1");
            Assert.Equal("YOUR_APP_ID", LightGameSDK.Config.AppID);
            Assert.True(LightGameSDK.PermissionRequested);

            // "abc" does not parse, so the float window is placed at Y 0.
            Get<InputField>("InputFieldX").text = "120";
            Get<InputField>("InputFieldY").text = "abc";
            Run("send Example ShowFloatWindow");
            Assert.True(LightGameSDK.FloatWindowShown);
            Assert.Equal(120, LightGameSDK.FloatWindowX);
            Assert.Equal(0, LightGameSDK.FloatWindowY);
            Run("send Example DestoryFloatWindow");
            Assert.False(LightGameSDK.FloatWindowShown);
            Run("send Example DyPictureShare");
            Assert.Equal("sd card is not ready", Text("Information"));

            // The native banner must be loaded before it can show. A second load reports that the
            // ad is already loaded.
            Run("send Example ShowNativeNannerAd");
            Assert.Equal("请先加载广告", Text("Information"));
            Run("send Example LoadNativeNannerAd", "wait 0.1");
            Assert.Equal("OnNativeAdLoad", Text("Information"));
            Run("send Example LoadNativeNannerAd");
            Assert.Equal("广告已经加载", Text("Information"));
            Assert.Contains("Native banner shown: 901121423 600x", Logged("send Example ShowNativeNannerAd"));

            Run("send Example LoadRewardAdH", "wait 0.1");
            Assert.Equal("OnRewardVideoAdLoad", Text("Information"));
            Run("send Example ShowRewardAd", "wait 0.2");
            Assert.Equal("rewardVideoAd close", Text("Information"));
            Run("send Example LoadFullScreenVideoAdV", "wait 0.1", "send Example ShowFullScreenVideoAd", "wait 0.2");
            Assert.Equal("fullScreenVideoAd close", Text("Information"));
            // Only the two demo ads that were loaded and then shown appear, in show order.
            Assert.Equal(new[] { "901121430", "901121375" }, Codes(LGAdManager.Shown));

            Run("send Example TestLogManager");
            Assert.Equal("userid_12345", LGLogManager.UserUniqueID);
            Assert.Contains(LGLogManager.Events, e => e.Name == "event_key");
            Assert.True(LGLogManager.Activated);

            // This button switches to scene 1, where GlobalControl exists.
            Run("send Example JumpToEventPage", "wait 0.1");
            Assert.Equal(1, Engine.ActiveScene);
            Assert.NotNull(Obj("GlobalControl"));
        }

        [Fact]
        public void DemoAdLoadGuards()
        {
            Launch(2);
            // Showing either ad before loading gives the load-first message.
            Run("wait 0.1", "send Example ShowRewardAd");
            Assert.Equal("请先加载广告", Text("Information"));
            Run("send Example ShowFullScreenVideoAd");
            Assert.Equal("请先加载广告", Text("Information"));

            // A second load while an ad is loaded makes no new request, so only two codes are
            // recorded.
            Run("send Example LoadRewardAdV", "send Example LoadFullScreenVideoAdH", "wait 0.1", "send Example LoadRewardAdV");
            Assert.Equal("广告已经加载", Text("Information"));
            Assert.Equal(new[] { "901121365", "901121184" }, Codes(LGAdManager.Requests));
            // After DisposeAds both shows fail with the load-first message, and loading again
            // makes a third request.
            Run("send Example DisposeAds", "send Example ShowRewardAd");
            Assert.Equal("请先加载广告", Text("Information"));
            Run("send Example ShowFullScreenVideoAd", "wait 0.2");
            Assert.Equal("请先加载广告", Text("Information"));
            Assert.Empty(LGAdManager.Shown);
            Run("send Example LoadRewardAdV", "wait 0.1");
            Assert.Equal(3, LGAdManager.Requests.Count);
            Assert.Equal("OnRewardVideoAdLoad", Text("Information"));
        }

        [Fact]
        public void J27_RateMyApp()
        {
            Launch(1);
            // After a scene reload the dialog can be shown, and the localised message is written
            // exactly once as a whole line.
            Run("wait 0.1", "load 1", "wait 0.1");
            Assert.True(Get<RateMyAppAdvanced>("RateMyApp").CanShowRateMyAppDialog());
            Assert.Single(Output.ToString().Split('\n'), l => l == "Rate My App: My own localised message");
        }
    }
}
