/*
 * Persistent singleton that forwards events to one of two backends. The device language decides
 * which: the ByteDance log manager (TikTok) on Chinese systems and AppsFlyer on all others. Each
 * call names its intended platform, and an event tagged for the backend not in use is dropped.
 */
using System.Collections.Generic;
using UnityEngine;
using ByteDance.Union;

public class analytics : MonoBehaviour
{
    public static analytics instance;
    public bool analyticAllowed;
	public bool isChineseVersion;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        analyticAllowed = true;

        if (Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional)
        {
            // will use TikTok to track event
            isChineseVersion = true;
        }
    }

    /// <summary>
    /// Sends only when the tag matches the language choice; for example, an "appsflyer" event on a
    /// Chinese device goes nowhere. The TikTok path sends the dictionary as a JSON string.
    /// </summary>
    public void trackEvent(string eventName, Dictionary<string, string> eventInfo, string platform)
    {
		if (analyticAllowed)
        {
            // will use TikTok to track event
            if (isChineseVersion == true && platform == "tiktok")
            {
				LGLogManager.OnEventV3(eventName, MiniJSON.Json.Serialize(eventInfo));
            }
			else if (isChineseVersion == false && platform == "appsflyer")
            {
				AppsFlyer.trackRichEvent(eventName, eventInfo);
            }
		}
    }
}
