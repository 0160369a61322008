using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using MusicRacer.Managers;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace MusicRacer.Host
{
    /// <summary>
    /// The player's side: one command a line (wait, tap, set, key, drag, tilt, show, quit).
    /// </summary>
    public static class Script
    {
        public static void Run(TextReader reader)
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                if (line == "quit")
                    return;
                Do(line);
            }
        }

        public static void Do(string line)
        {
            var parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            string arg = parts.Length > 2 ? parts[2] : null;
            switch (parts[0])
            {
                case "wait":
                    Game.Run(Number(parts[1]));
                    break;
                case "tap":
                    if (parts[1].Contains('.'))
                        Call(parts[1], arg);
                    else
                        UnityEngine.EventSystems.UIInput.Tap(Find(parts[1]));
                    break;
                case "set":
                    SetValue(Find(parts[1]), arg);
                    break;
                case "key":
                    Input.SimulateKeyDown(Enum.Parse<KeyCode>(parts[1]));
                    break;
                case "show":
                    foreach (var text in Object.FindObjectsOfType<Text>())
                        Game.Print("  " + text.gameObject.name + ": " + text.text);
                    break;
                default:
                    Game.Print("unknown command: " + line);
                    break;
            }
        }

        static float Number(string s)
        {
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        static GameObject Find(string name)
        {
            return GameObject.Find(name) ?? throw new ArgumentException("no active object " + name);
        }

        /// <summary>
        /// What a button wired in the editor does: a public method of the active component of that type,
        /// with at most one argument.
        /// </summary>
        static void Call(string target, string arg)
        {
            int dot = target.LastIndexOf('.');
            string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
            var type = new[] { typeof(MainManager).Assembly, typeof(GameObject).Assembly }
                .SelectMany(a => a.GetTypes())
                .First(t => t.Name == typeName || t.FullName == typeName);
            var component = Object.FindObjectOfType(type) ?? throw new ArgumentException("no active " + typeName);
            var method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .First(m => m.Name == methodName && m.GetParameters().Length == (arg == null ? 0 : 1));
            var args = arg == null ? new object[0] : new[] { Argument(method.GetParameters()[0].ParameterType, arg) };
            method.Invoke(component, args);
        }

        static object Argument(Type type, string arg)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                var go = Find(arg);
                return type == typeof(GameObject) ? go : go.GetComponent(type);
            }
            return Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
        }

        static void SetValue(GameObject go, string value)
        {
            var input = go.GetComponent<InputField>();
            if (input != null)
                input.text = value;
            else if (go.GetComponent<Slider>() is Slider slider)
                slider.value = Number(value);
            else
                go.GetComponent<Dropdown>().value = int.Parse(value);
        }
    }
}
