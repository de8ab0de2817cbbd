// The start: the part of the Unity host that loads the first scene (one object with AppLoader)
// and runs frames on simulated time, driven by commands read from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// Seconds of simulated time in a frame.
        /// </summary>
        const float STEP = 1f / 30f;

        /// <summary>
        /// Set by pause and cleared by resume; while it is set, Frames runs nothing, so wait, tap,
        /// hold and key give their input without moving simulated time on.
        /// </summary>
        static bool s_Paused;

        /// <summary>
        /// Builds the first scene, then runs one command per line until input ends, quit arrives or
        /// the app is quitting. Output is flushed after each command so a reader on the other end
        /// of the pipe sees it at once, and the quit message goes to the engine however the loop
        /// ended.
        /// </summary>
        public static int Main(string[] args)
        {
            new GameObject("AppLoader").AddComponent<AppLoader>();
            string line;
            while (!Application.isQuitting && (line = Console.ReadLine()) != null)
            {
                if (!Run(line.Trim()))
                {
                    break;
                }
                Console.Out.Flush();
            }
            EngineLoop.SendApplicationQuit();
            return 0;
        }

        static void Frames(int count)
        {
            // Stops early on quitting or pausing, so a wait that a pause cuts short leaves the
            // rest of its frames unrun.
            for (int i = 0; i < count && !Application.isQuitting && !s_Paused; i++)
            {
                EngineLoop.RunFrame(STEP);
            }
        }

        static float Seconds(string value)
        {
            // Invariant culture makes "0.5" parse the same on every locale; a malformed number
            // throws, and nothing here catches it.
            return float.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Runs one command; false when it is quit.
        /// </summary>
        static bool Run(string line)
        {
            // The count of 2 splits off only the command word, keeping the rest, spaces included,
            // as one argument, which object paths need.
            string[] parts = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                return true;
            }
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "wait":
                    // Seconds are rounded to whole frames: wait 0.5 gives 0.5 / (1/30) = 15
                    // frames, while wait 0.01 rounds to 0 and runs none.
                    Frames((int)Math.Round(Seconds(arg) / STEP));
                    break;
                case "tap":
                    Press(arg, 0);
                    break;
                case "hold":
                    // The path comes first and the seconds last, split at the last space so the
                    // path may hold spaces: "hold Canvas/Buy Btn 1.5" holds Canvas/Buy Btn for 45
                    // frames.
                    int space = arg.LastIndexOf(' ');
                    Press(arg.Substring(0, space), Seconds(arg.Substring(space + 1)));
                    break;
                case "key":
                    // The name must match a KeyCode member exactly, since Enum.Parse here is
                    // case-sensitive; an unknown name throws.
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg));
                    Frames(2);
                    break;
                case "pause":
                    EngineLoop.SendApplicationPause(true);
                    s_Paused = true;
                    break;
                case "resume":
                    // The flag is cleared before the unpause message so that the one frame after
                    // it really runs.
                    s_Paused = false;
                    EngineLoop.SendApplicationPause(false);
                    Frames(1);
                    break;
                case "screen":
                    ShowScreen(arg);
                    break;
                case "quit":
                    return false;
                default:
                    // Unknown commands are only reported on standard error, and reading goes on.
                    Console.Error.WriteLine("[host] unknown command: " + line);
                    break;
            }
            return true;
        }

        /// <summary>
        /// The first active object, in hierarchy order, whose path ends with the given tail.
        /// </summary>
        static GameObject Find(string tail)
        {
            // In hierarchy order the earliest match wins; the tail must match whole path segments,
            // so "Btn" finds "Panel/Btn" but not "Panel/BuyBtn".
            foreach (GameObject go in EngineLoop.HierarchyOrder())
            {
                string path = EngineLoop.PathOf(go);
                if (go.activeInHierarchy && (path == tail || path.EndsWith("/" + tail)))
                {
                    return go;
                }
            }
            return null;
        }

        static void Press(string tail, float seconds)
        {
            GameObject target = Find(tail);
            if (target == null)
            {
                Console.Error.WriteLine("[host] nothing to tap at " + tail);
                return;
            }
            // Down, then at least one held frame (a tap gives 0 seconds and so 1 frame; hold 1
            // gives 30), then up and one more frame.
            EventSystem.PointerDown(target);
            Frames(Math.Max(1, (int)Math.Round(seconds / STEP)));
            EventSystem.PointerUp(target);
            Frames(1);
        }

        static bool Shown(Behaviour b)
        {
            // A missing component, a disabled one or one on an inactive object all count as not
            // shown.
            return b != null && b.isActiveAndEnabled;
        }

        /// <summary>
        /// The renderer's stand-in: a line for each active object that shows a text, a button, a
        /// toggle or a sprite.
        /// </summary>
        static void ShowScreen(string tail)
        {
            // An empty tail lists the whole hierarchy; otherwise only the found object and those
            // under it, matched by its path plus a slash so that "Panel" does not take in
            // "Panel2".
            GameObject under = tail.Length > 0 ? Find(tail) : null;
            if (tail.Length > 0 && under == null)
            {
                Console.WriteLine("[nothing at " + tail + "]");
                Console.WriteLine("--");
                return;
            }
            string prefix = under == null ? null : EngineLoop.PathOf(under);
            var lines = new List<string>();
            foreach (GameObject go in EngineLoop.HierarchyOrder())
            {
                string path = EngineLoop.PathOf(go);
                if (!go.activeInHierarchy || (prefix != null && path != prefix && !path.StartsWith(prefix + "/")))
                {
                    continue;
                }
                string shown = "";
                Text text = go.GetComponent<Text>();
                if (Shown(text))
                {
                    // Newlines are escaped so each object stays on one output line.
                    shown += ": \"" + text.text.Replace("\n", "\\n") + "\"";
                }
                Button button = go.GetComponent<Button>();
                // A button is listed even when hidden or not interactable, marked off, while a
                // hidden text, toggle or sprite is left out.
                if (button != null)
                {
                    shown += button.isActiveAndEnabled && button.interactable ? " [button]" : " [button, off]";
                }
                Toggle toggle = go.GetComponent<Toggle>();
                if (Shown(toggle))
                {
                    shown += toggle.isOn ? " [toggle, on]" : " [toggle, off]";
                }
                Image image = go.GetComponent<Image>();
                SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
                // A shown Image wins over a shown SpriteRenderer; only the sprite's name is
                // printed.
                Sprite sprite = Shown(image) ? image.sprite : Shown(sr) ? sr.sprite : null;
                if (sprite != null)
                {
                    shown += " <" + sprite.name + ">";
                }
                if (shown.Length > 0)
                {
                    lines.Add(path + shown);
                }
            }
            lines.ForEach(Console.WriteLine);
            // Every screen, the not-found case included, ends with this line so a reader knows
            // where the output stops.
            Console.WriteLine("--");
        }
    }
}
