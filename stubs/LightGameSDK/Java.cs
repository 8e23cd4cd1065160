// Stand-in for the Java side the Light Game SDK reaches through JNI: the Unity activity, its component name, a Java list and the native ad manager.
using System.Collections.Generic;
using UnityEngine;

namespace com.unity3d.player
{
    public sealed class UnityPlayerActivity
    {
        internal static readonly UnityPlayerActivity current = new UnityPlayerActivity();

        public android.content.ComponentName getComponentName()
        {
            // The class name is always this stub type's full name. On Android, it names the
            // activity that is actually running, which may be a subclass.
            return new android.content.ComponentName(GetType().FullName);
        }
    }
}

namespace android.content
{
    public sealed class ComponentName
    {
        readonly string className;

        public ComponentName(string className)
        {
            this.className = className;
        }

        public string getClassName()
        {
            return className;
        }
    }
}

namespace java.util
{
    public sealed class ArrayList
    {
        readonly List<object> items = new List<object>();

        public bool add(object item)
        {
            items.Add(item);
            return true;
        }

        public int size()
        {
            return items.Count;
        }

        public object get(int index)
        {
            // An index out of range throws .NET's ArgumentOutOfRangeException here, not Java's
            // IndexOutOfBoundsException.
            return items[index];
        }
    }
}

namespace com.bytedance.android
{
    public sealed class NativeAd
    {
        public NativeAd(string codeId, int width, int height)
        {
            CodeId = codeId;
            Width = width;
            Height = height;
        }

        public string CodeId { get; }
        public int Width { get; }
        public int Height { get; }
    }

    public sealed class NativeAdManager
    {
        static NativeAdManager instance;

        static NativeAdManager()
        {
            Engine.Resetting += () => instance = null;
        }

        public static NativeAdManager getNativeAdManager()
        {
            if (instance == null)
            {
                instance = new NativeAdManager();
            }
            return instance;
        }

        public void showNativeBannerAd(com.unity3d.player.UnityPlayerActivity activity, NativeAd ad)
        {
            Debug.Log("Native banner shown: " + ad.CodeId + " " + ad.Width + "x" + ad.Height);
        }
    }
}
