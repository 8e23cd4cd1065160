// Stands in for the AppsFlyer Unity SDK (AppsFlyer): keeps what it is sent so that tests can read it.
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer
{
    static AppsFlyer()
    {
        Engine.Resetting += Clear;
    }

    public static string Key { get; private set; }
    public static string InitKey { get; private set; }
    public static string CallbackObject { get; private set; }
    public static string ConversionDataObject { get; private set; }
    public static string UninstallToken { get; private set; }
    public static List<(string Name, Dictionary<string, string> Values)> Events { get; } = new List<(string, Dictionary<string, string>)>();

    public static void setAppsFlyerKey(string key)
    {
        Key = key;
    }

    public static void init(string devKey, string callbackObject)
    {
        InitKey = devKey;
        CallbackObject = callbackObject;
    }

    public static void loadConversionData(string callbackObject)
    {
        ConversionDataObject = callbackObject;
    }

    public static void updateServerUninstallToken(string token)
    {
        UninstallToken = token;
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        Events.Add((eventName, new Dictionary<string, string>(eventValues)));
    }

    static void Clear()
    {
        Key = null;
        InitKey = null;
        CallbackObject = null;
        ConversionDataObject = null;
        UninstallToken = null;
        Events.Clear();
    }
}
