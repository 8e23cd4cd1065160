/*
 * Persistent component that starts AppsFlyer with the developer key, requests conversion data, and
 * passes each Firebase Messaging token it receives to AppsFlyer's uninstall tracking.
 */
using UnityEngine;
using Firebase.Messaging;

public class appsFlyerScript : MonoBehaviour
{
    public static appsFlyerScript instance;

    public string devKey;
    public string iosID;
    public string androidID;

    private bool tokenSent;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this.gameObject)
        {
            Destroy(this.gameObject);
        }
        DontDestroyOnLoad(this.gameObject);
    }

    void Start()
    {
        /* Mandatory - set your AppsFlyer’s Developer key. */
        AppsFlyer.setAppsFlyerKey(devKey);

        AppsFlyer.init(devKey, "AppsFlyerTrackerCallbacks");
        AppsFlyer.loadConversionData("StartUp");

        // Subscribed once in Start and never removed; each token that arrives is forwarded as is.
        Firebase.Messaging.FirebaseMessaging.TokenReceived += OnTokenReceived;
    }

    void Update()
    {

    }

    public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        AppsFlyer.updateServerUninstallToken(token.Token);
    }
}
