using System;
using UnityEngine;
using VoxelBusters.Utility;
using VoxelBusters.NativePlugins;

public class RateMyAppAdvanced : MonoBehaviour, IRateMyAppDelegate
{
    private void Awake()
    {
        // Registered in Awake so the delegate is set before any dialog can appear.
        NPBinding.Utility.RateMyApp.Delegate = this;
    }

    /// <summary>
    /// Method used to set whether rate my app UI can be shown or not. This method is called just before showing the dialog. All the configurations are already applied at this point.
    /// </summary>
    public bool CanShowRateMyAppDialog()
    {
        // Always allowed, so only the plugin's own configured conditions decide when it shows.
        return true;
    }

    /// <summary>
    /// Callback method that is invoked just before the RateMyApp UI is shown. Can be used to update localisations.
    /// </summary> 
    public void OnBeforeShowingRateMyAppDialog()
    {
        // Set before every showing, so it replaces any configured message text.
        NPSettings.Utility.RateMyApp.Message   = "My own localised message";
    }
}
