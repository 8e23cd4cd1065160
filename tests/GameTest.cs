/*
 * Base for the game tests: each test instance gets its own save folder under the temp path, starts
 * a Session over it with Launch, drives it with text commands through Run and finds scene objects
 * by name with the static helpers. Seed writes ES2 values into that folder so the next launch
 * reads them. Dispose resets the engine and deletes the folder, and only then fails the test if
 * any exception reached the handler. Parallel runs are turned off because Engine is used through
 * static members.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Host;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public abstract class GameTest : IDisposable
    {
        protected readonly string SaveDir = Path.Combine(Path.GetTempPath(), "catapult-tests", Guid.NewGuid().ToString("N"));
        protected readonly List<Exception> Errors = new List<Exception>();
        protected readonly StringWriter Output = new StringWriter();
        protected Session Session;

        protected void Launch(int scene = 1, bool dev = false, int seed = 1)
        {
            Engine.ExceptionHandler = Errors.Add;
            // Calling Launch again builds a new Session over the same folder, so a relaunch keeps
            // the saved data.
            Session = new Session(SaveDir, scene, seed, dev, Output);
        }

        protected void Seed<T>(string path, T value)
        {
            Directory.CreateDirectory(SaveDir);
            Application.persistentDataPath = SaveDir;
            ES2.Save(value, path);
        }

        protected static void Near(double expected, double actual, double tolerance = 0.01)
        {
            Assert.InRange(actual, expected - tolerance, expected + tolerance);
        }

        protected void Run(params string[] lines)
        {
            foreach (var line in lines)
            {
                Session.Execute(line);
            }
        }

        protected static GameObject Obj(string name) => Engine.FindAny(name);
        protected static T Get<T>(string name) => Engine.FindAny(name).GetComponent<T>();
        protected static string Text(string name) => Obj(name).GetComponent<TextMeshProUGUI>()?.text ?? Get<Text>(name).text;
        protected static bool Active(string name) => Obj(name).activeInHierarchy;
        protected static GlobalControl Gc => Get<GlobalControl>("GlobalControl");

        public void Dispose()
        {
            Engine.Reset();
            if (Directory.Exists(SaveDir))
            {
                Directory.Delete(SaveDir, true);
            }
            Assert.Empty(Errors);
        }
    }
}
