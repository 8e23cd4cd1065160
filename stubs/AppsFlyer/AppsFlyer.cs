// Stands in for the AppsFlyer Unity SDK (AppsFlyer): prints each call and keeps what it is sent so that tests can read it.
using System.Collections.Generic;
using System.Linq;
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
        Debug.Log("AppsFlyer: dev key " + key);
    }

    public static void init(string devKey, string callbackObject)
    {
        InitKey = devKey;
        CallbackObject = callbackObject;
        Debug.Log("AppsFlyer: init " + devKey + ", callbacks to " + callbackObject);
    }

    public static void loadConversionData(string callbackObject)
    {
        ConversionDataObject = callbackObject;
        Debug.Log("AppsFlyer: conversion data to " + callbackObject);
    }

    public static void updateServerUninstallToken(string token)
    {
        UninstallToken = token;
        Debug.Log("AppsFlyer: uninstall token " + token);
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        Events.Add((eventName, new Dictionary<string, string>(eventValues)));
        Debug.Log("AppsFlyer: event " + eventName + " " + string.Join(", ", eventValues.Select(v => v.Key + "=" + v.Value)));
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
