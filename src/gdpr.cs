/*
 * Runs a consent panel for ad and analytic tracking. Start loads both choices, defaulting to true
 * when unsaved, and shows the matching child of each toggle. The toggle methods flip a flag and
 * its two children together, and setGDPR saves both flags and hides the panel. Each toggle
 * Transform needs child 0, shown when enabled, and child 1, shown when disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class gdpr : MonoBehaviour
{
    /// <summary>
    /// These defaults are replaced in Start by saved values when those exist.
    /// </summary>
    public bool adTracking = true;
    public bool analyticTracking = true;

    /// <summary>
    /// Only index 2 is used, by showGdprSettings, so the array needs at least three entries.
    /// </summary>
    public GameObject[] panels;
    public Transform mainToggle;
    public Button playBtn;
    public Transform adToggle;
    public Transform analyticToggle;

    void Start()
    {
        // if not set, true
        adTracking = ES2.Exists("gdpr?tag=adTracking") ? ES2.Load<bool>("gdpr?tag=adTracking") : true;

        // Exactly one of the two children is active, matching the loaded flag.
        if (adTracking)
        {
            adToggle.GetChild(0).gameObject.SetActive(true);
            adToggle.GetChild(1).gameObject.SetActive(false);

        }
        else
        {
            adToggle.GetChild(0).gameObject.SetActive(false);
            adToggle.GetChild(1).gameObject.SetActive(true);

        }

        // if not set, true
        analyticTracking = ES2.Exists("gdpr?tag=analyticTracking") ? ES2.Load<bool>("gdpr?tag=analyticTracking") : true;

        if (analyticTracking)
        {
            analyticToggle.GetChild(0).gameObject.SetActive(true);
            analyticToggle.GetChild(1).gameObject.SetActive(false);

        }
        else
        {
            analyticToggle.GetChild(0).gameObject.SetActive(false);
            analyticToggle.GetChild(1).gameObject.SetActive(true);

        }


    }

    public void togglePlayBtn()
    {
        // The button's interactable state is the only record of this choice. It is not saved, and
        // the mainToggle children mirror it.
        if (playBtn.interactable)
        {
            playBtn.interactable = false;
            mainToggle.GetChild(0).gameObject.SetActive(false);
            mainToggle.GetChild(1).gameObject.SetActive(true);
        }
        else
        {
            playBtn.interactable = true;
            mainToggle.GetChild(0).gameObject.SetActive(true);
            mainToggle.GetChild(1).gameObject.SetActive(false);
        }
    }

    public void setGDPR()
    {
        // Choices are written only here, so toggling alone changes memory but not the save.
        ES2.Save(adTracking, "gdpr?tag=adTracking");
        ES2.Save(analyticTracking, "gdpr?tag=analyticTracking");

        // Hiding the object closes the panel; showGdprSettings reactivates it.
        gameObject.SetActive(false);
    }

    public void toggleAdTracking()
    {
        // The visible child, not the adTracking field, decides the new state, so the two must be
        // kept in step.
        if (adToggle.GetChild(0).gameObject.activeSelf)
        {
            adTracking = false;
            adToggle.GetChild(0).gameObject.SetActive(false);
            adToggle.GetChild(1).gameObject.SetActive(true);
        }
        else
        {
            adTracking = true;
            adToggle.GetChild(0).gameObject.SetActive(true);
            adToggle.GetChild(1).gameObject.SetActive(false);
        }
    }

    public void toggleAnalyticTracking()
    {
        // This works like toggleAdTracking, with the analytic toggle and flag.
        if (analyticToggle.GetChild(0).gameObject.activeSelf)
        {
            analyticTracking = false;
            analyticToggle.GetChild(0).gameObject.SetActive(false);
            analyticToggle.GetChild(1).gameObject.SetActive(true);
        }
        else
        {
            analyticTracking = true;
            analyticToggle.GetChild(0).gameObject.SetActive(true);
            analyticToggle.GetChild(1).gameObject.SetActive(false);
        }
    }

    public void showPrivacyPolicy()
    {
        Application.OpenURL("https://www.studio.example/privacy");
    }

    public void showGdprSettings()
    {
        // Start does not run again on reactivation, so the toggles keep their current display
        // instead of reloading saved values.
        panels[2].SetActive(true);
        gameObject.SetActive(true);
    }
}
