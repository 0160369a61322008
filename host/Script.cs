/*
 * Drives the game from text commands, one per line, as a player would. Run skips blank and # lines
 * and stops at quit or at the end of input. Do splits a line into the command, one word and the
 * rest. It then maps the command to time steps, taps, field values, keys, drags, tilt or a dump of
 * every Text. Objects are found by name among active GameObjects. A failed lookup throws
 * ArgumentException, which Do does not catch.
 */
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
                // Trimming first means indented comments and blank lines are skipped too. quit
                // ends the run without reading any further lines.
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
            // At most three parts are produced: the command, the first word, and the rest unsplit.
            // So "tap CloudRows 2 WatchVideo" gives arg "2 WatchVideo". A command that reads
            // parts[1] or parts[2] throws IndexOutOfRangeException when the line is too short.
            var parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            string arg = parts.Length > 2 ? parts[2] : null;
            switch (parts[0])
            {
                case "wait":
                    // The amount is parsed with the invariant culture, so "0.5" is always read
                    // with a dot.
                    Game.Run(Number(parts[1]));
                    break;
                case "tap":
                    // A dot marks a Type.Method target that is called through reflection.
                    // Otherwise the named object, or a row of it, is tapped.
                    if (parts[1].Contains('.'))
                        Call(parts[1], arg);
                    else
                        UnityEngine.EventSystems.UIInput.Tap(arg == null ? Find(parts[1]) : Row(Find(parts[1]).transform, arg));
                    break;
                case "set":
                    SetValue(Find(parts[1]), arg);
                    break;
                case "key":
                    Input.SimulateKeyDown(Enum.Parse<KeyCode>(parts[1]));
                    break;
                case "drag":
                    // The rest holds dy and an optional target. "drag 100 -50 Slider" splits it
                    // into "-50" and "Slider".
                    var dy = parts[2].Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                    Drag(new Vector2(Number(parts[1]), Number(dy[0])), dy.Length > 1 ? Find(dy[1]) : null);
                    break;
                case "tilt":
                    // Only x changes; y and z keep the values set before.
                    Input.acceleration = new Vector3(Number(parts[1]), Input.acceleration.y, Input.acceleration.z);
                    break;
                case "show":
                    // Lists each active Text as its GameObject's name and text, indented by two
                    // spaces.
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
            // GameObject.Find sees only active objects, so children of an inactive screen can't be
            // found until the screen is shown.
            return GameObject.Find(name) ?? throw new ArgumentException("no active object " + name);
        }

        /// <summary>
        /// The n-th row (from 1) of a list, or the object of that name in it: "2 WatchVideo".
        /// </summary>
        static GameObject Row(Transform list, string arg)
        {
            // "3" returns the third child, at index 2. "2 WatchVideo" returns the direct child
            // WatchVideo of the second child, since Transform.Find with a plain name searches only
            // direct children. 0 or a number past childCount throws.
            var parts = arg.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            int n = int.Parse(parts[0]);
            var row = n >= 1 && n <= list.childCount ? list.GetChild(n - 1) : throw new ArgumentException(list.name + " has no row " + n);
            return parts.Length == 1 ? row.gameObject : (row.Find(parts[1]) ?? throw new ArgumentException("no " + parts[1] + " in " + row.name)).gameObject;
        }

        /// <summary>
        /// What a button wired in the editor does: a public method of the active component of that type,
        /// with at most one argument.
        /// </summary>
        static void Call(string target, string arg)
        {
            // The target is split at the last dot, so "LibraryElement.ClickPlay" gives type
            // LibraryElement and method ClickPlay. The type is matched by short or full name in
            // the assemblies of MainManager and GameObject. The first match wins, and no match
            // makes First throw.
            int dot = target.LastIndexOf('.');
            string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
            var type = new[] { typeof(MainManager).Assembly, typeof(GameObject).Assembly }
                .SelectMany(a => a.GetTypes())
                .First(t => t.Name == typeName || t.FullName == typeName);
            var component = Object.FindObjectOfType(type) ?? throw new ArgumentException("no active " + typeName);
            // Overloads are picked only by parameter count: none without arg, one with it.
            var method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .First(m => m.Name == methodName && m.GetParameters().Length == (arg == null ? 0 : 1));
            var args = arg == null ? new object[0] : new[] { Argument(method.GetParameters()[0].ParameterType, arg) };
            try
            {
                // DoNotWrapExceptions makes the method's own exception arrive instead of a
                // TargetInvocationException. It is logged and the script carries on.
                method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        static object Argument(Type type, string arg)
        {
            // A Unity-object parameter is looked up by name: first an active object, then
            // Scenes.Prefab, then Find again so that a miss throws. A component type gets that
            // object's component. Other types are converted invariantly, so "2" becomes an int 2.
            if (typeof(Object).IsAssignableFrom(type))
            {
                var go = GameObject.Find(arg) ?? Scenes.Prefab(arg) ?? Find(arg);
                return type == typeof(GameObject) ? go : go.GetComponent(type);
            }
            return Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A finger pressed at the middle of the screen, moved by (dx, dy) pixels over six frames and lifted:
        /// the mouse for Input, and the pointer events for the named object, if any.
        /// </summary>
        static void Drag(Vector2 delta, GameObject target)
        {
            const int frames = 6;
            // The drag starts at the screen centre, with width and height halved by integer
            // division. A 1080 by 1920 screen gives (540, 960). "drag 120 0" moves 20 pixels per
            // frame.
            var position = new Vector2(Screen.width / 2, Screen.height / 2);
            Input.mousePosition = position;
            Input.SimulateMouseButton(0, true);
            var data = target == null ? null : UnityEngine.EventSystems.UIInput.Down(target, position);
            Game.Run(Engine.FrameStep);
            for (int i = 0; i < frames; i++)
            {
                Input.mousePosition += (Vector3)(delta / frames);
                if (data != null)
                    UnityEngine.EventSystems.UIInput.Move(data, delta / frames);
                Game.Run(Engine.FrameStep);
            }
            Input.SimulateMouseButton(0, false);
            if (data != null)
                UnityEngine.EventSystems.UIInput.Up(data);
            // The drag takes eight frame steps in all: one after the press, one after each of the
            // six moves, and one after the release.
            Game.Run(Engine.FrameStep);
        }

        /// <summary>
        /// Tries an InputField, then a Slider with the value parsed as a float, then a Dropdown
        /// with the value parsed as an int index. An object with none of these throws at the
        /// Dropdown line.
        /// </summary>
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
