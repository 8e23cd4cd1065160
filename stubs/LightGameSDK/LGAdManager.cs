// Stand-in for the Light Game SDK's ad service (ByteDance.Union): rewarded, full-screen and native banner ads.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ByteDance.Union
{
    public sealed class LGAdManager
    {
        const int LandingPage = 3;

        public static readonly List<LGBaseConfigAdDTO> Requests = new List<LGBaseConfigAdDTO>();
        public static readonly List<LGBaseConfigAdDTO> Shown = new List<LGBaseConfigAdDTO>();

        static LGAdManager()
        {
            Engine.Resetting += () =>
            {
                Requests.Clear();
                Shown.Clear();
            };
        }

        internal LGAdManager()
        {
        }

        public void LoadRewardVideoAd(LGRewardVideoAdDTO dto, ILGRewardVideoAdCallback callback)
        {
            Load(dto, callback.OnError, () => callback.OnRewardVideoAdLoad(new LGRewardVideoAd(dto)));
        }

        public void LoadFullScreenVideoAd(LGFullScreenVideoAdDTO dto, ILGFullScreenVideoAdCallback callback)
        {
            Load(dto, callback.OnError, () => callback.OnFullScreenVideoAdLoad(new LGFullScreenVideoAd(dto)));
        }

        public void LoadNativeAd(LGNativeBannerAdDTO dto, ILGNativeBannerAdCallback callback)
        {
            Load(dto, callback.OnError, () =>
            {
                var ad = new com.bytedance.android.NativeAd(dto.CodeID, dto.ImageWidth, dto.ImageHeight);
                var list = new java.util.ArrayList();
                list.add(ad);
                callback.OnNativeAdLoad(new AndroidJavaObject(list), new LGNativeAd());
            });
        }

        static void Load(LGBaseConfigAdDTO dto, Action<int, string> onError, Action onLoad)
        {
            Requests.Add(dto);
            // Loading fails only when the code id is null or empty; otherwise it always succeeds
            // on a posted callback. The real ad service can also fail when there is no fill or a
            // network error.
            if (string.IsNullOrEmpty(dto.CodeID))
            {
                LGCallbacks.Post(() => onError(LGErrno.EmptyCodeId, "code id is empty"));
            }
            else
            {
                LGCallbacks.Post(onLoad);
            }
        }

        internal static bool Show(LGBaseConfigAdDTO dto, ref bool used, Action onVideoError)
        {
            if (used)
            {
                if (onVideoError != null)
                {
                    LGCallbacks.Post(onVideoError);
                }
                return false;
            }
            used = true;
            Shown.Add(dto);
            return true;
        }

        /// <summary>
        /// Every ad reports this fixed value. The SDK reports the interaction type of the ad it
        /// actually loaded, which varies from ad to ad.
        /// </summary>
        internal static int InteractionType => LandingPage;
    }

    public class LGBaseConfigAdDTO
    {
        public string CodeID { get; private set; }
        internal int ImageWidth { get; private set; }
        internal int ImageHeight { get; private set; }

        public void SetCodeID(string codeId)
        {
            CodeID = codeId;
        }

        public void SetExpectedImageSize(ExpectedImageSize size)
        {
            ImageWidth = size.width;
            ImageHeight = size.height;
        }

        public sealed class ExpectedImageSize
        {
            internal readonly int width;
            internal readonly int height;

            public ExpectedImageSize(int width, int height)
            {
                this.width = width;
                this.height = height;
            }
        }
    }

    public sealed class LGRewardVideoAdDTO : LGBaseConfigAdDTO
    {
        internal string RewardName { get; private set; }
        internal int RewardAmount { get; private set; }

        /// <summary>
        /// The user id is discarded here, like the other setters with empty bodies below, so
        /// nothing they set reaches a load or show callback.
        /// </summary>
        public void SetUserID(string userId)
        {
        }

        public void SetRewardName(string name)
        {
            RewardName = name;
        }

        public void SetRewardAmount(int amount)
        {
            RewardAmount = amount;
        }

        public void SetExtra(string extra)
        {
        }

        public void SetVideoPlayOrientation(int orientation)
        {
        }
    }

    public sealed class LGFullScreenVideoAdDTO : LGBaseConfigAdDTO
    {
        public void SetVideoPlayOrientation(int orientation)
        {
        }
    }

    public sealed class LGNativeBannerAdDTO : LGBaseConfigAdDTO
    {
    }

    public sealed class LGRewardVideoAd
    {
        readonly LGRewardVideoAdDTO dto;
        ILGRewardAdInteractionCallback interaction;
        bool used;

        internal LGRewardVideoAd(LGRewardVideoAdDTO dto)
        {
            this.dto = dto;
        }

        public void SetInteractionCallback(ILGRewardAdInteractionCallback callback)
        {
            interaction = callback;
        }

        public void SetDownloadCallback(ILGAppDownloadCallback callback)
        {
        }

        public int GetInteractionType()
        {
            return LGAdManager.InteractionType;
        }

        public void ShowRewardVideoAd()
        {
            var c = interaction;
            if (LGAdManager.Show(dto, ref used, c == null ? null : c.OnVideoError) && c != null)
            {
                // The reward is always verified as true, with the amount and name set on the
                // request. The SDK passes on a verification result, which can be false.
                LGCallbacks.Chain(c.OnAdShow, c.OnVideoComplete, () => c.OnRewardVerify(true, dto.RewardAmount, dto.RewardName), c.OnAdClose);
            }
        }

        public void Dispose()
        {
            used = true;
        }
    }

    public sealed class LGFullScreenVideoAd
    {
        readonly LGFullScreenVideoAdDTO dto;
        ILGFullScreenVideoAdInteractionCallback interaction;
        bool used;

        internal LGFullScreenVideoAd(LGFullScreenVideoAdDTO dto)
        {
            this.dto = dto;
        }

        public void SetInteractionCallback(ILGFullScreenVideoAdInteractionCallback callback)
        {
            interaction = callback;
        }

        public void SetDownloadCallback(ILGAppDownloadCallback callback)
        {
        }

        public int GetInteractionType()
        {
            return LGAdManager.InteractionType;
        }

        public void ShowFullScreenVideoAd()
        {
            var c = interaction;
            if (LGAdManager.Show(dto, ref used, c == null ? null : c.OnVideoError) && c != null)
            {
                LGCallbacks.Chain(c.OnAdShow, c.OnVideoComplete, c.OnAdClose);
            }
        }

        public void Dispose()
        {
            used = true;
        }
    }

    public sealed class LGNativeAd
    {
        internal LGNativeAd()
        {
        }
    }

    public interface ILGRewardVideoAdCallback
    {
        void OnError(int code, string message);
        void OnRewardVideoAdLoad(LGRewardVideoAd ad);
    }

    public interface ILGFullScreenVideoAdCallback
    {
        void OnError(int code, string message);
        void OnFullScreenVideoAdLoad(LGFullScreenVideoAd ad);
    }

    public interface ILGNativeBannerAdCallback
    {
        void OnError(int code, string message);
        void OnNativeAdLoad(AndroidJavaObject list, LGNativeAd ad);
    }

    public interface ILGRewardAdInteractionCallback
    {
        void OnAdShow();
        void OnAdClose();
        void OnVideoComplete();
        void OnVideoError();
        void OnRewardVerify(bool rewardVerify, int rewardAmount, string rewardName);
    }

    public interface ILGFullScreenVideoAdInteractionCallback
    {
        void OnAdShow();
        void OnAdClose();
        void OnVideoComplete();
        void OnVideoError();
    }

    public interface ILGAppDownloadCallback
    {
    }

    public interface ILGNativeAdInteractionCallback
    {
    }

    public interface ILGDislikeInteractionCallback
    {
    }
}
