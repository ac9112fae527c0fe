// The host's part of the engine: builds the scene objects the scripts look for, runs frames,
// reads commands from standard input and prints what a person would see after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // UTF-8 output keeps characters outside ASCII in the printed texts intact on any
            // console.
            Console.OutputEncoding = Encoding.UTF8;
            return Run(Console.In, Console.Out);
        }

        /// <summary>
        /// Builds the Canvas, EventSystem and GameLoop objects and runs one frame, then executes
        /// one command per input line until input ends, a quit command arrives or the engine
        /// requests a quit.
        /// </summary>
        public static int Run(TextReader input, TextWriter output)
        {
            new GameObject("Canvas").AddComponent<Canvas>();
            new GameObject("EventSystem").AddComponent<EventSystem>();
            new GameObject("GameLoop").AddComponent<Assets.game.GameLoop>();
            // One frame runs before any command is read, so the new objects have been updated
            // before the first printout.
            EngineHost.Frame(EngineHost.FrameTime);

            string line;
            while (!EngineHost.quitRequested && (line = input.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with # are neither echoed nor executed, so a
                // command file can hold comments.
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                // The echo makes the output a transcript: each command, followed by what it
                // printed.
                output.WriteLine("> " + line);
                if (!Execute(line, output))
                    break;
                output.Flush();
            }
            // This runs on every way out of the loop: end of input, a quit command, or a quit
            // requested by the engine.
            EngineHost.Quit();
            output.Flush();
            return 0;
        }

        /// <summary>
        /// Returns false only to stop the loop. A command with a bad argument count, an unknown key
        /// or an unknown command prints one error line and returns at once, with no frame and no
        /// printout.
        /// </summary>
        private static bool Execute(string line, TextWriter output)
        {
            // The count of 2 keeps the rest whole: "slide Volume 0.5" gives "slide" and "Volume
            // 0.5". The trimmed line is never empty here, so parts[0] always exists.
            var parts = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            var arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "click":
                    var button = Find<Button>(arg);
                    // These errors don't return early: the switch still breaks, so a frame runs
                    // and the screen is printed as usual.
                    if (button == null)
                        output.WriteLine("error: no button " + arg);
                    else if (!button.interactable)
                        output.WriteLine("error: button " + arg + " can't be pressed");
                    else
                        button.onClick.Invoke();
                    break;
                case "slide":
                    var slideArgs = arg.Split(' ');
                    // Exactly two words are required, so the "NAME N" form of Find can't be used
                    // here; "slide Volume 0.5" sets Volume to 0.5.
                    var slider = slideArgs.Length == 2 ? Find<Slider>(slideArgs[0]) : null;
                    if (slider == null)
                        output.WriteLine("error: no slider " + arg);
                    else
                        slider.value = Number(slideArgs[1]);
                    break;
                case "press":
                case "move":
                case "release":
                    var xy = arg.Split(' ');
                    if (xy.Length != 2)
                    {
                        output.WriteLine("error: " + parts[0] + " takes X Y");
                        return true;
                    }
                    // Press and move hold the pointer down and release lifts it, e.g. "press 100
                    // 200" and then "release 100 200".
                    EngineHost.SetPointer(Number(xy[0]), Number(xy[1]), parts[0] != "release");
                    break;
                case "key":
                    KeyCode key;
                    // Case is ignored, so "key escape" gives KeyCode.Escape; Enum.TryParse also
                    // accepts a number and returns that value.
                    if (!Enum.TryParse(arg, true, out key))
                    {
                        output.WriteLine("error: no key " + arg);
                        return true;
                    }
                    EngineHost.PressKey(key);
                    break;
                case "wait":
                    EngineHost.Run(Number(arg));
                    break;
                case "pause":
                    EngineHost.Pause(true);
                    break;
                case "resume":
                    EngineHost.Pause(false);
                    break;
                case "quit":
                    return false;
                // Show changes nothing; it only gets the frame and the printout below.
                case "show":
                    break;
                default:
                    output.WriteLine("error: unknown command " + parts[0]);
                    return true;
            }
            // Wait has already advanced the engine through EngineHost.Run, so only the other
            // commands get one extra frame before printing.
            if (parts[0] != "wait")
                EngineHost.Frame(EngineHost.FrameTime);
            // If the frame requested a quit, the loop stops without printing.
            if (EngineHost.quitRequested)
                return false;
            Print(output);
            return true;
        }

        private static float Number(string text)
        {
            // With the invariant culture, "0.5" reads the same on every machine; text that isn't a
            // number makes float.Parse throw.
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        // The last match in scene order, so an overlay wins over the screen below it; "NAME N" takes
        // the N-th match (from 1) instead, for lists of cells with the same buttons.
        private static T Find<T>(string name) where T : Component
        {
            // A name matches either an object's own name or the end of its path: "Shop/Buy"
            // matches Canvas/Shop/Buy. With three Buy cells, "Buy 2" gives the second, "Buy 4"
            // gives null and "Buy" gives the third. "Buy now" keeps its two words as the name,
            // because "now" isn't an integer.
            var matches = new List<T>();
            var words = name.Split(' ');
            int index;
            if (words.Length == 2 && int.TryParse(words[1], out index))
                name = words[0];
            else
                index = 0;
            foreach (var go in Visible())
            {
                var path = Path(go);
                var component = go.GetComponent<T>();
                if (component != null && (go.name == name || path.EndsWith("/" + name)))
                    matches.Add(component);
            }
            // An index of 0 or below acts like a missing one and gives the last match.
            if (index > 0)
                return index <= matches.Count ? matches[index - 1] : null;
            return matches.Count > 0 ? matches[matches.Count - 1] : null;
        }

        private static string Path(GameObject go)
        {
            var path = go.name;
            // The path is built from the object up to its root, e.g. Canvas/Shop/Buy.
            for (var t = go.transform.parent; t != null; t = t.parent)
                path = t.gameObject.name + "/" + path;
            return path;
        }

        // Active objects not faded out by a CanvasGroup, in scene order.
        private static IEnumerable<GameObject> Visible()
        {
            // The roots are walked depth-first, with each parent ahead of its children; this
            // pre-order is the scene order that Find and Print rely on.
            var stack = new List<Transform>();
            foreach (var root in EngineHost.roots)
                Walk(root.transform, stack);
            foreach (var t in stack)
                yield return t.gameObject;
        }

        private static void Walk(Transform t, List<Transform> into)
        {
            var group = t.gameObject.GetComponent<CanvasGroup>();
            // A skipped object takes its whole subtree with it, so an inactive parent or a faded
            // group hides every descendant from both Find and Print.
            if (!t.gameObject.activeSelf || (group != null && group.alpha <= 0f))
                return;
            into.Add(t);
            for (var i = 0; i < t.childCount; i++)
                Walk(t.GetChild(i), into);
        }

        public static void Print(TextWriter output)
        {
            // Uses the same order as Find. One object can give several lines, e.g. a button that
            // also carries a text.
            foreach (var go in Visible())
            {
                var tmp = go.GetComponent<TMP_Text>();
                // Line breaks become spaces, so each text stays on one output line.
                if (tmp != null && tmp.enabled && !string.IsNullOrEmpty(tmp.text))
                    output.WriteLine("  text: " + tmp.text.Replace("\n", " "));
                var text = go.GetComponent<Text>();
                if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
                    output.WriteLine("  text: " + text.text.Replace("\n", " "));
                var button = go.GetComponent<Button>();
                if (button != null)
                    output.WriteLine("  button: " + go.name + (button.interactable ? "" : " (disabled)"));
                var slider = go.GetComponent<Slider>();
                if (slider != null)
                    output.WriteLine("  slider: " + go.name + " = " + slider.value.ToString(CultureInfo.InvariantCulture));
            }
        }
    }
}
