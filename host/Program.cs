using System;
using System.IO;

namespace MusicRacer.Host
{
    public static class Program
    {
        /// <summary>
        /// dotnet run --project host -- [--data DIR] [script]: the script comes from the file, else
        /// from standard input.
        /// </summary>
        public static int Main(string[] args)
        {
            string data = Path.Combine(Environment.CurrentDirectory, "host-data");
            string scriptPath = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data")
                    data = Path.GetFullPath(args[++i]);
                else
                    scriptPath = args[i];
            }
            Game.Start(data);
            using (var reader = scriptPath == null ? Console.In : new StreamReader(scriptPath))
                Script.Run(reader);
            // The player leaves the app: Android pauses it before it stops it.
            UnityEngine.Engine.SendApplicationPause(true);
            return 0;
        }
    }
}
