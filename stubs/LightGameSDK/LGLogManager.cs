// Stand-in for the Light Game SDK's log manager (ByteDance.Union.LGLogManager): events (each printed), device ids and reporting settings.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ByteDance.Union
{
    public sealed record LGLogEvent(string Name, string Json);

    public static class LGLogManager
    {
        static readonly Dictionary<string, string> customNetParams = new Dictionary<string, string>();
        static string did;
        static string iid;
        static string ssid;
        static string openUdid;
        static string udid;
        static string clientUdid;

        public static readonly List<LGLogEvent> Events = new List<LGLogEvent>();
        public static string UserUniqueID { get; private set; }
        public static string AbSrvVersion { get; private set; }
        public static bool AutoActiveState { get; private set; } = true;
        public static bool Activated { get; private set; }

        static LGLogManager()
        {
            Engine.Resetting += () =>
            {
                customNetParams.Clear();
                did = null;
                Events.Clear();
                UserUniqueID = null;
                AbSrvVersion = null;
                AutoActiveState = true;
                Activated = false;
            };
        }

        static void MakeIds()
        {
            if (did != null)
            {
                return;
            }
            did = Guid.NewGuid().ToString("N");
            iid = Guid.NewGuid().ToString("N");
            ssid = Guid.NewGuid().ToString();
            openUdid = Guid.NewGuid().ToString("N");
            udid = Guid.NewGuid().ToString("N");
            clientUdid = Guid.NewGuid().ToString();
        }

        public static string GetDid()
        {
            MakeIds();
            return did;
        }

        public static string GetIid()
        {
            MakeIds();
            return iid;
        }

        public static string GetSsid()
        {
            MakeIds();
            return ssid;
        }

        public static string GetOpenUdid()
        {
            MakeIds();
            return openUdid;
        }

        public static string GetUdid()
        {
            MakeIds();
            return udid;
        }

        public static string GetClientUdid()
        {
            MakeIds();
            return clientUdid;
        }

        public static string GetAbConfig()
        {
            return "{}";
        }

        public static string GetUserUniqueID()
        {
            return UserUniqueID;
        }

        public static string GetAbConfigVersion()
        {
            return AbSrvVersion;
        }

        public static bool GetAutoActiveState()
        {
            return AutoActiveState;
        }

        public static void SetUserUniqueID(string userId)
        {
            UserUniqueID = userId;
        }

        public static void SetCustomNetParams(string key, string value)
        {
            customNetParams[key] = value;
        }

        public static void SetAbSrvVersion(string version)
        {
            AbSrvVersion = version;
        }

        public static void SetAutoActiveState(bool state)
        {
            AutoActiveState = state;
        }

        public static void ManualActivate()
        {
            Activated = true;
        }

        /// <summary>
        /// The header is ignored here, whereas the SDK adds it to the requests it sends.
        /// </summary>
        public static void SetHeaderInfo(Dictionary<string, string> header)
        {
        }

        /// <summary>
        /// Events are only kept in Events and printed to the Unity log, not uploaded as the SDK
        /// does.
        /// </summary>
        public static void OnEventV3(string eventName, string json)
        {
            Events.Add(new LGLogEvent(eventName, json));
            Debug.Log("Light Game log: " + eventName + " " + json);
        }

        public static void OnInternalEventV3(string eventName, string json, string appId, string appName, string productType)
        {
            OnEventV3(eventName, json);
        }

        public static void OnMiscEvent(string logType, string json)
        {
            OnEventV3(logType, json);
        }

        public static string AppendNetParams(string url, bool isApi, ILGAppParam appParam)
        {
            var query = new List<string>();
            foreach (var pair in customNetParams)
            {
                query.Add(Uri.EscapeDataString(pair.Key) + "=" + Uri.EscapeDataString(pair.Value));
            }
            foreach (var source in new[] { appParam.GetAppSSIDs(), appParam.GetExtraParams() })
            {
                foreach (var pair in source)
                {
                    query.Add(Uri.EscapeDataString(pair.Key) + "=" + Uri.EscapeDataString(pair.Value));
                }
            }
            return query.Count == 0 ? url : url + (url.Contains("?") ? "&" : "?") + string.Join("&", query);
        }

        public static void AddDataChangeCallback(ILGLogDataChangeCallback callback)
        {
            MakeIds();
            string d = did;
            string i = iid;
            string s = ssid;
            LGCallbacks.Post(() => callback.OnIdLoaded(d, i, s));
        }
    }

    public interface ILGAppParam
    {
        Dictionary<string, string> GetAppSSIDs();
        Dictionary<string, string> GetExtraParams();
    }

    public interface ILGLogDataChangeCallback
    {
        void OnIdLoaded(string did, string iid, string ssid);
    }
}
