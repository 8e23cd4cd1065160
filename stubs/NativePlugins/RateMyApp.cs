// Stands in for Cross Platform Native Plugins (VoxelBusters.NativePlugins): the Rate My App dialog, its delegate and its settings.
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
        public IRateMyAppDelegate Delegate { get; set; }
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
        public string Message { get; set; } = "If you enjoy using this app, would you mind taking a moment to rate it? It won't take more than a minute. Thanks for your support!";
    }
}
