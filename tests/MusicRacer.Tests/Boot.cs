using System;
using System.Collections.Generic;
using System.IO;
using MusicRacer.Host;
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

        protected void Boot(float seconds = 3)
        {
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
