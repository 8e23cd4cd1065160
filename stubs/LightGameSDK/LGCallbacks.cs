// Stand-in for the Light Game SDK's main-thread callback delivery: a hidden object that answers one queued step per frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ByteDance.Union
{
    internal sealed class LGCallbacks : MonoBehaviour
    {
        struct Step
        {
            public int frame;
            public Action action;
        }

        static readonly Queue<Step> steps = new Queue<Step>();
        static int frame;
        static LGCallbacks runner;

        static LGCallbacks()
        {
            Engine.Resetting += () =>
            {
                steps.Clear();
                frame = 0;
                runner = null;
            };
        }

        internal static void Post(Action action)
        {
            if (runner == null)
            {
                var go = new GameObject("[LightGameSDK]");
                runner = go.AddComponent<LGCallbacks>();
                DontDestroyOnLoad(go);
            }
            steps.Enqueue(new Step { frame = frame, action = action });
        }

        internal static void Chain(params Action[] actions)
        {
            Post(() => Run(actions, 0));
        }

        static void Run(Action[] actions, int index)
        {
            actions[index]?.Invoke();
            if (index + 1 < actions.Length)
            {
                Post(() => Run(actions, index + 1));
            }
        }

        void Update()
        {
            while (steps.Count > 0 && steps.Peek().frame < frame)
            {
                steps.Dequeue().action();
            }
        }

        void LateUpdate()
        {
            frame++;
        }
    }
}
