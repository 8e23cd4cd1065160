// Stand-in for the Light Game SDK (ByteDance.Union): set-up, Douyin share, screen recording, AI video editor share and float window.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace ByteDance.Union
{
    public sealed class LightGameConfig
    {
        LightGameConfig(string appId)
        {
            AppID = appId;
        }

        public string AppID { get; }

        public sealed class Builder
        {
            string appId;

            public Builder AppID(string value)
            {
                appId = value;
                return this;
            }

            /// <summary>
            /// AppName and Channel drop their values here, and Build keeps only the app id, whereas
            /// the SDK's builder carries them into the config.
            /// </summary>
            public Builder AppName(string value)
            {
                return this;
            }

            public Builder Channel(string value)
            {
                return this;
            }

            public LightGameConfig Build()
            {
                return new LightGameConfig(appId);
            }
        }
    }

    public sealed class LightGameSDK
    {
        enum RecordState
        {
            Idle,
            Recording,
            Paused
        }

        static RecordState recordState;
        static LGAdManager adManager;

        public static LightGameConfig Config { get; private set; }
        public static bool PermissionRequested { get; private set; }
        public static bool Recording => recordState != RecordState.Idle;
        public static bool FloatWindowShown { get; private set; }
        public static int FloatWindowX { get; private set; }
        public static int FloatWindowY { get; private set; }
        public static readonly List<LGDouyinShareDTO> Shares = new List<LGDouyinShareDTO>();

        static LightGameSDK()
        {
            Engine.Resetting += () =>
            {
                recordState = RecordState.Idle;
                adManager = null;
                Config = null;
                PermissionRequested = false;
                FloatWindowShown = false;
                FloatWindowX = 0;
                FloatWindowY = 0;
                Shares.Clear();
            };
        }

        public void Init(LightGameConfig config)
        {
            Config = config;
        }

        public void RequestPermissionIfNecessary()
        {
            PermissionRequested = true;
        }

        public LGAdManager GetADManager()
        {
            if (adManager == null)
            {
                adManager = new LGAdManager();
            }
            return adManager;
        }

        public static AndroidJavaObject GetActivity()
        {
            return new AndroidJavaObject(com.unity3d.player.UnityPlayerActivity.current);
        }

        /// <summary>
        /// Only the position and a shown flag are stored; no window appears, unlike the SDK.
        /// </summary>
        public void ShowFloatWindow(int x, int y, string extra)
        {
            FloatWindowShown = true;
            FloatWindowX = x;
            FloatWindowY = y;
        }

        public void DestoryFloatWindow(string extra)
        {
            FloatWindowShown = false;
        }

        /// <summary>
        /// Only records the request and checks that every file exists, answering on a later frame;
        /// the SDK's own call hands the files to Douyin.
        /// </summary>
        public void DouYinShare(LGDouyinShareDTO dto, ILGDouYinShareCallback callback)
        {
            Shares.Add(dto);
            string error = FileError(dto.FilePaths);
            var result = new LGDouYinShareResult(error == null ? 0 : LGErrno.FileNotFound, error ?? "");
            LGCallbacks.Post(() =>
            {
                if (error == null)
                {
                    callback.OnSuc(result);
                }
                else
                {
                    callback.OnFail(result);
                }
            });
        }

        /// <summary>
        /// No editing happens here: the input is copied beside itself with an _ai suffix and
        /// reported at 100 percent, where the SDK sends the video to Douyin's editor.
        /// </summary>
        public void AIEditorVideoShare(LGAIVideoEditorShareDTO dto, ILGAIVideoEditorShareCallback callback)
        {
            string input = dto.InputVideoPath;
            string error = FileError(new[] { input });
            if (error != null)
            {
                var failure = new LGAIVideoEditorShareResult(LGErrno.FileNotFound, error, null);
                LGCallbacks.Post(() => callback.OnFail(failure));
                return;
            }
            string edited = Path.Combine(Path.GetDirectoryName(input), Path.GetFileNameWithoutExtension(input) + "_ai" + Path.GetExtension(input));
            File.Copy(input, edited, true);
            var result = new LGAIVideoEditorShareResult(0, "", edited);
            LGCallbacks.Chain(() => callback.OnEditingProgress(100), () => callback.OnSuc(result));
        }

        /// <summary>
        /// Only steps a state machine over Idle, Recording and Paused and captures nothing; STOP
        /// writes an empty .mp4, where the SDK records the screen.
        /// </summary>
        public void ScreenRecordOperate(LGScreenRecordDTO dto, ILGScreenRecordCallback callback)
        {
            string error = null;
            string path = null;
            switch (dto.Operate)
            {
                case LGScreenRecordOperate.START:
                    recordState = RecordState.Recording;
                    break;
                case LGScreenRecordOperate.PAUSE:
                    if (recordState != RecordState.Recording)
                    {
                        error = "no running recording to pause";
                    }
                    else
                    {
                        recordState = RecordState.Paused;
                    }
                    break;
                case LGScreenRecordOperate.RESUME:
                    if (recordState != RecordState.Paused)
                    {
                        error = "no paused recording to resume";
                    }
                    else
                    {
                        recordState = RecordState.Recording;
                    }
                    break;
                case LGScreenRecordOperate.STOP:
                    if (recordState == RecordState.Idle)
                    {
                        error = "no running recording to stop";
                    }
                    else
                    {
                        recordState = RecordState.Idle;
                        path = WriteRecording();
                    }
                    break;
            }
            var result = new LGScreenRecordResult(error == null ? 0 : LGErrno.InvalidState, error ?? "", path);
            LGCallbacks.Post(() =>
            {
                if (error == null)
                {
                    callback.OnSuc(result);
                }
                else
                {
                    callback.OnFail(result);
                }
            });
        }

        static string WriteRecording()
        {
            string folder = Application.persistentDataPath;
            Directory.CreateDirectory(folder);
            string path;
            int n = 1;
            do
            {
                path = Path.Combine(folder, "record_" + n++ + ".mp4");
            }
            while (File.Exists(path));
            File.WriteAllBytes(path, new byte[0]);
            return path;
        }

        static string FileError(IEnumerable<string> paths)
        {
            bool any = false;
            foreach (var p in paths)
            {
                any = true;
                if (string.IsNullOrEmpty(p) || !File.Exists(p))
                {
                    return "file not found: " + p;
                }
            }
            return any ? null : "no file to share";
        }
    }

    static class LGErrno
    {
        internal const int FileNotFound = -1001;
        internal const int InvalidState = -1002;
        internal const int EmptyCodeId = -1003;
    }

    public enum LGScreenRecordOperate
    {
        START,
        PAUSE,
        RESUME,
        STOP
    }

    public sealed class LGScreenRecordDTO
    {
        public LGScreenRecordOperate Operate { get; set; }
    }

    public sealed class LGDouyinShareDTO
    {
        public const string BaseDirName = "DouyinShare";

        readonly List<string> filePaths = new List<string>();

        public enum Type
        {
            PICTURE,
            VIDEO
        }

        public IReadOnlyList<string> FilePaths => filePaths;

        public static string GetBaseDir()
        {
            string dir = Path.Combine(Application.persistentDataPath, BaseDirName);
            return Directory.Exists(dir) ? dir + Path.DirectorySeparatorChar : null;
        }

        public void SetShareType(Type type)
        {
        }

        public void AddFilePath(string path)
        {
            filePaths.Add(path);
        }

        public void SetBackClass(string className)
        {
        }

        public void SetDyMicroAPPInfo(DyMicroAPPInfo info)
        {
        }

        public sealed class DyMicroAPPInfo
        {
            public void SetAppTitle(string value)
            {
            }

            public void SetDescription(string value)
            {
            }

            public void SetAppId(string value)
            {
            }

            public void SetAppUrl(string value)
            {
            }
        }
    }

    public sealed class LGAIVideoEditorShareDTO
    {
        internal string InputVideoPath { get; private set; }

        public void SetBackClass(string className)
        {
        }

        public void SetInputVideoPath(string path)
        {
            InputVideoPath = path;
        }

        public void SetDyMicroAPPInfo(LGDouyinShareDTO.DyMicroAPPInfo info)
        {
        }
    }

    public sealed class LGDouYinShareResult
    {
        internal LGDouYinShareResult(int errno, string errMsg)
        {
            Errno = errno;
            ErrMsg = errMsg;
        }

        public int Errno { get; }
        public string ErrMsg { get; }
        public bool StayInDouYin { get; }
    }

    public sealed class LGScreenRecordResult
    {
        internal LGScreenRecordResult(int errno, string errMsg, string recordFilePath)
        {
            Errno = errno;
            ErrMsg = errMsg;
            RecordFilePath = recordFilePath;
        }

        public int Errno { get; }
        public string ErrMsg { get; }
        public string RecordFilePath { get; }
    }

    public sealed class LGAIVideoEditorShareResult
    {
        internal LGAIVideoEditorShareResult(int errno, string errMsg, string aiEditedVideoPath)
        {
            Errno = errno;
            ErrMsg = errMsg;
            AiEditedVideoPath = aiEditedVideoPath;
        }

        public int Errno { get; }
        public string ErrMsg { get; }
        public bool StayInDouYin { get; }
        public string AiEditedVideoPath { get; }
    }

    public interface ILGDouYinShareCallback
    {
        void OnSuc(LGDouYinShareResult shareResult);
        void OnFail(LGDouYinShareResult shareResult);
    }

    public interface ILGScreenRecordCallback
    {
        void OnSuc(LGScreenRecordResult recordResult);
        void OnFail(LGScreenRecordResult recordResult);
    }

    public interface ILGAIVideoEditorShareCallback
    {
        void OnEditingProgress(int progress);
        void OnSuc(LGAIVideoEditorShareResult shareResult);
        void OnFail(LGAIVideoEditorShareResult shareResult);
    }
}
