/*
 * Boots a fresh engine on a data folder, loads the main scene, then steps frames for a given span
 * of virtual time. Start resets the shared watch list and registers watches, each a label with a
 * reader. Check compares every reader with its last value and prints only changes. It runs after
 * each stepped frame, on each log message, and on each scene load or unload.
 */
using System;
using System.Collections.Generic;
using MusicRacer.Logic;
using MusicRacer.Managers;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MusicRacer.Host
{
    /// <summary>
    /// Starts the game as the phone would: a fresh engine on a data folder, the main scene, then the
    /// player loop. Prints, with the virtual time, each change of what a player would see happen.
    /// </summary>
    public static class Game
    {
        /// <summary>
        /// The last value sits in a one-element array because foreach hands out copies of the
        /// tuples; writing last[0] changes the array that the list entry still holds.
        /// </summary>
        static readonly List<(string label, Func<string> read, string[] last)> watches = new List<(string, Func<string>, string[])>();

        /// <summary>
        /// Replaceable output sink; every Trace line goes through it.
        /// </summary>
        public static Action<string> Print = Console.WriteLine;

        public static void Start(string dataPath)
        {
            Engine.Reset(dataPath);
            watches.Clear();
            Scenes.Register();
            Watch("loading screen", () => Scenes.LoadingScreen == null ? null : Scenes.LoadingScreen.activeSelf ? "on" : "off");
            Watch("state", () => MainManager.MainStateMachine?.State?.GetType().Name);
            Watch("StartMenuLogic.state", () => StartMenuLogic.Instance == null || StartMenuLogic.Instance.state == null ? null : "bound");
            SceneManager.LoadScene(Scenes.Main);
            // Seeds each last value after the load, so values already in place at this point are
            // not printed, only later changes.
            foreach (var (label, read, last) in watches)
                last[0] = read();
            // Checking on every log message reports changes between frames too, in the order they
            // happen.
            Application.logMessageReceived += (condition, stackTrace, type) => Check();
            SceneManager.sceneLoaded += (scene, mode) => { Check(); Trace("scene loaded: " + scene.name); };
            SceneManager.sceneUnloaded += scene => { Check(); Trace("scene unloaded: " + scene.name); };
        }

        public static void Run(float seconds)
        {
            // Stops once less than half a frame step is left, so float drift adds no extra frame:
            // if FrameStep and each frame's unscaledDeltaTime are 0.25, one second runs exactly
            // four steps.
            for (float left = seconds; left > Engine.FrameStep / 2; left -= Time.unscaledDeltaTime)
            {
                Engine.Step();
                Check();
            }
        }

        public static void Trace(string line)
        {
            // {0,7:0.00} right-aligns the time in seven characters with two decimals, so 3.5
            // prints as [   3.50].
            Print(string.Format("[{0,7:0.00}] {1}", Time.realtimeSinceStartup, line));
        }

        internal static void Watch(string label, Func<string> read)
        {
            watches.Add((label, read, new string[1]));
        }

        static void Check()
        {
            foreach (var (label, read, last) in watches)
            {
                var value = read();
                // A change to null updates the record silently, so the next non-null value prints
                // again.
                if (value != last[0])
                {
                    last[0] = value;
                    if (value != null)
                        Trace(label + ": " + value);
                }
            }
        }
    }
}
