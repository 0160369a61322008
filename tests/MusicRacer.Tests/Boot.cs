using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using MusicRacer.Host;
using MusicRacer.Logic;
using MusicRacer.PlayerInfo;
using MusicRacer.UI;
using SoundUtils;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MusicRacer.Tests
{
    /// <summary>
    /// Starts the game through the host on a fresh data folder and keeps what it logs.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string Data = Path.Combine(Path.GetTempPath(), "musicracer-tests", Guid.NewGuid().ToString("N"));
        protected readonly List<string> Logs = new List<string>();

        /// <summary>
        /// A new start of the game, as by a new process: the save file is read again.
        /// </summary>
        protected void Boot(float seconds = 3)
        {
            PlayerStorage.CurrData = null;
            Game.Start(Data);
            Application.logMessageReceived -= OnLog;
            Application.logMessageReceived += OnLog;
            Game.Run(seconds);
        }

        protected PlayerData Saved => PlayerStorage.GetDeserializedData(File.ReadAllText(Path.Combine(Data, "playerData.data")));

        /// <summary>
        /// Runs the game until the condition holds: downloads, servers and ffmpeg take real time, the game virtual time.
        /// </summary>
        protected static void RunUntil(Func<bool> done)
        {
            var clock = Stopwatch.StartNew();
            while (!done() && clock.Elapsed < TimeSpan.FromSeconds(30))
                Game.Run(0.1f);
            Assert.True(done());
        }

        /// <summary>
        /// Picks the first car, the level, the track and the mode, then presses the menu's play.
        /// </summary>
        protected static void StartRace(string level, string mode, string track)
        {
            var menu = StartMenuLogic.Instance;
            menu.SelectCharacter(Scenes.Cars[0]);
            menu.SelectLevel(Scenes.LevelStates[level]);
            menu.SelectTrack(new AudioTrackInfo(track, "Title", "Artist", "0"));
            menu.SelectMode(mode);
            StartMenuUIModule.Instance.RunRace();
            Game.Run(0.1f);
        }

        void OnLog(string condition, string stackTrace, LogType type)
        {
            Logs.Add(type == LogType.Log ? condition : type + ": " + condition);
        }

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
        }
    }
}
