/*
 * Settings menu panel: FadeIn snapshots the current quality, FOV and effect toggles and loads them
 * into the controls, then Update copies the controls into GlobalControl every frame while the
 * panel is visible. Quality buttons apply immediately. Cancel restores the snapshot and stops the
 * per-frame copying until the next FadeIn.
 */
using UnityEngine;
using UnityEngine.UI;

public class gameSettings : MenuGroup {

    public Text qualText;
    public Text fovText;
    public GlobalControl GlobalControl;
    /// <summary>
    /// Starts true so Update writes nothing before the first FadeIn.
    /// </summary>
    bool canceling = true;

    public Slider fovSlider;
    public Toggle fovToggle;
    public Toggle screenToggle;

    float initialFov;
    bool initialFovToggle;
    bool initialScreenToggle;
    int initialQuality;

    void Update() {
        if (panel.alpha > 0 && canceling == false) {
            fovText.text = "FOV: <i>" + fovSlider.value + "</i>";
            GlobalControl.fov = fovSlider.value;
            GlobalControl.fovEffects = fovToggle.isOn;
            GlobalControl.screenEffects = screenToggle.isOn;
        }
    }

    void GetInfo() {
        qualText.text = "Quality: <i>" + QualitySettings.names[QualitySettings.GetQualityLevel()] + "</i>";
        initialFov = GlobalControl.fov;
        initialFovToggle = GlobalControl.fovEffects;
        initialScreenToggle = GlobalControl.screenEffects;
        fovSlider.value = GlobalControl.fov;
        fovToggle.isOn = GlobalControl.fovEffects;
        screenToggle.isOn = GlobalControl.screenEffects;
        initialQuality = QualitySettings.GetQualityLevel();
    }

    public void QualityUp() {
        QualitySettings.IncreaseLevel(true);
        qualText.text = "Quality: <i>" + QualitySettings.names[QualitySettings.GetQualityLevel()] + "</i>";
    }

    public void QualityDown() {
        QualitySettings.DecreaseLevel(true);
        qualText.text = "Quality: <i>" + QualitySettings.names[QualitySettings.GetQualityLevel()] + "</i>";
    }

    /// <summary>
    /// GetInfo must run before canceling is cleared, or Update could push stale control values over
    /// GlobalControl.
    /// </summary>
    public override void FadeIn() {
        GetInfo();
        canceling = false;
        base.FadeIn();
    }

    /// <summary>
    /// Setting canceling stops Update from immediately re-applying the still-changed slider and
    /// toggles.
    /// </summary>
    public void Cancel() {
        GlobalControl.fov = initialFov;
        GlobalControl.fovEffects = initialFovToggle;
        GlobalControl.screenEffects = initialScreenToggle;
        QualitySettings.SetQualityLevel(initialQuality);
        canceling = true;
    }
}
