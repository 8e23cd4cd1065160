// Stands in for Cross Platform Native Plugins (VoxelBusters.NativePlugins): the Rate My App dialog, asked once a delegate is set, its delegate and its settings.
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

        public IRateMyAppDelegate Delegate
        {
            get => listener;
            set
            {
                listener = value;
                new GameObject("[RateMyApp]").AddComponent<LaunchPrompt>();
            }
        }

        public bool DialogShown { get; private set; }
        public string ShownMessage { get; private set; }

        public void AskForReviewNow()
        {
            if (Delegate != null && !Delegate.CanShowRateMyAppDialog())
            {
                return;
            }
            Delegate?.OnBeforeShowingRateMyAppDialog();
            DialogShown = true;
            ShownMessage = NPSettings.Utility.RateMyApp.Message;
            Debug.Log("Rate My App: " + ShownMessage);
        }
    }

    sealed class LaunchPrompt : MonoBehaviour
    {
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
