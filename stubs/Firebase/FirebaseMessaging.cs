// Stands in for Firebase Cloud Messaging (Firebase.Messaging): a push token issued to each TokenReceived handler on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Firebase.Messaging
{
    public sealed class TokenReceivedEventArgs : EventArgs
    {
        internal TokenReceivedEventArgs(string token)
        {
            Token = token;
        }

        public string Token { get; }
    }

    public static class FirebaseMessaging
    {
        static readonly string token = Guid.NewGuid().ToString("N");
        static readonly List<(EventHandler<TokenReceivedEventArgs> handler, int frame)> waiting = new List<(EventHandler<TokenReceivedEventArgs>, int)>();
        static TokenCourier courier;

        static FirebaseMessaging()
        {
            Engine.Resetting += () => waiting.Clear();
        }

        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add
            {
                waiting.Add((value, Time.frameCount));
                if (courier == null)
                {
                    var go = new GameObject("[Firebase]");
                    Object.DontDestroyOnLoad(go);
                    courier = go.AddComponent<TokenCourier>();
                }
            }
            remove
            {
                waiting.RemoveAll(w => w.handler == value);
            }
        }

        internal static void Deliver()
        {
            var due = waiting.FindAll(w => w.frame < Time.frameCount);
            // Each handler is called once and then dropped. With Firebase, a handler stays
            // subscribed and is called again whenever the token is refreshed.
            waiting.RemoveAll(w => w.frame < Time.frameCount);
            foreach (var w in due)
            {
                w.handler(null, new TokenReceivedEventArgs(token));
            }
        }
    }

    sealed class TokenCourier : MonoBehaviour
    {
        void Update()
        {
            FirebaseMessaging.Deliver();
        }
    }
}
