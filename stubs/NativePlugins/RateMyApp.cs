// Stands in for Cross Platform Native Plugins (VoxelBusters.NativePlugins): the Rate My App dialog, asked once a launch after a delegate is set, its delegate and its settings.
using UnityEngine;
using VoxelBusters.Utility;

namespace VoxelBusters.NativePlugins
{
    public interface IRateMyAppDelegate
    {
        bool CanShowRateMyAppDialog();

        void OnBeforeShowingRateMyAppDialog();
    }

    public static class NPBinding
    {
        public static Utility Utility => Utility.Instance;
    }

    public sealed class Utility : SingletonPattern<Utility>
    {
        public RateMyApp RateMyApp { get; } = new RateMyApp();
    }

    public sealed class RateMyApp
    {
        IRateMyAppDelegate listener;
        bool prompted;

        public IRateMyAppDelegate Delegate
        {
            get => listener;
            set
            {
                listener = value;
                if (!prompted)
                {
                    prompted = true;
                    new GameObject("[RateMyApp]").AddComponent<LaunchPrompt>();
                }
            }
        }

        public void AskForReviewNow()
        {
            if (Delegate != null && !Delegate.CanShowRateMyAppDialog())
            {
                return;
            }
            Delegate?.OnBeforeShowingRateMyAppDialog();
            // Only logs the configured message; the plugin's call shows the native rating dialog.
            Debug.Log("Rate My App: " + NPSettings.Utility.RateMyApp.Message);
        }
    }

    sealed class LaunchPrompt : MonoBehaviour
    {
        void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        void Start()
        {
            NPBinding.Utility.RateMyApp.AskForReviewNow();
            Destroy(gameObject);
        }
    }

    public static class NPSettings
    {
        public static UtilitySettings Utility => UtilitySettings.Instance;
    }

    public sealed class UtilitySettings : SingletonPattern<UtilitySettings>
    {
        public RateMyAppSettings RateMyApp { get; } = new RateMyAppSettings();
    }

    public sealed class RateMyAppSettings
    {
        public string Message { get; set; } = "";
    }
}
