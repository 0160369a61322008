using System;
using System.Collections.Generic;
using System.IO;
using MusicRacer.Host;
using MusicRacer.PlayerInfo;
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
