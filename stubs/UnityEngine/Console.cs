// The host's console (no Unity counterpart): a typed session on the touch screen, one command a
// line, each followed by what it changed (objects switched on/off, made or gone, texts and fills).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class Engine
    {
        const string Commands = "commands: tap NAME, press NAME, release NAME, drag NAME X Y [ONTO], click X Y, key NAME, stick H V, wait SECONDS, show, where NAME, quit";
        static readonly CultureInfo inv = CultureInfo.InvariantCulture;

        /// <summary>Reads commands until quit, the end of the input, or Application.Quit.</summary>
        public static void Console(TextReader reader, TextWriter writer)
        {
            int shown = 0;
            // Typed at a terminal the command is on screen already; read from elsewhere it is echoed.
            bool echo = reader != System.Console.In || System.Console.IsInputRedirected;
            string line;
            while (!QuitRequested && (line = reader.ReadLine()) != null)
            {
                var words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                if (echo) writer.WriteLine("> " + line.Trim());
                string rest = string.Join(" ", words.Skip(1));
                var before = State();
                switch (words[0])
                {
                    case "quit": return;
                    case "tap": OnObject(rest, writer, g => Tap(g)); break;
                    case "press": OnObject(rest, writer, g => Press(g)); break;
                    case "release": OnObject(rest, writer, g => Release(g)); break;
                    case "drag": DragCommand(words.Skip(1).ToArray(), writer); break;
                    case "click" when Numbers(words, 1, out float x, out float y) && words.Length == 3: Click(new Vector2(x, y)); break;
                    case "key" when Enum.TryParse(rest, true, out KeyCode key): Key(key); break;
                    case "stick" when Numbers(words, 1, out float h, out float v) && words.Length == 3: Stick(h, v); break;
                    case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, inv, out float s): Run(s); break;
                    case "show":
                        foreach (var t in Visible<Text>()) writer.WriteLine(t.name + ": " + t.text);
                        foreach (var i in Visible<Image>().Where(i => i.fillAmount != 1)) writer.WriteLine(i.name + ": fill " + i.fillAmount.ToString("0.###", inv));
                        if (shown > Log.Count) shown = 0;
                        foreach (var l in Log.Skip(shown)) writer.WriteLine(l.Split('\n')[0]);
                        shown = Log.Count;
                        break;
                    case "where":
                        // Unity's GameObject.Find passes over inactive objects, as the tap, press,
                        // release and drag commands here do through OnObject. This lookup instead
                        // searches every live object, inactive ones too, and sorts active ones
                        // first. So when an active and an inactive object share a name, the active
                        // one is reported.
                        var w = Live().OrderBy(g => !g.activeInHierarchy).FirstOrDefault(g => g.name == rest);
                        writer.WriteLine(w == null ? "no object named " + rest : w.name + ": " + (w.activeInHierarchy ? "active" : "inactive") +
                            ", position " + Format(w.transform.position) + ", tag " + w.tag);
                        break;
                    default: writer.WriteLine(Commands); break;
                }
                Changes(before, writer);
            }
            if (QuitRequested) writer.WriteLine("Application.Quit");
        }

        static void OnObject(string name, TextWriter writer, Action<GameObject> act)
        {
            var g = GameObject.Find(name);
            if (g == null) writer.WriteLine("no active object named " + name);
            else act(g);
        }

        /// <summary>drag NAME X Y [ONTO]: names may hold spaces; the first two numbers in a row are the point.</summary>
        static void DragCommand(string[] words, TextWriter writer)
        {
            int at = Enumerable.Range(1, Math.Max(0, words.Length - 2)).FirstOrDefault(i => Numbers(words, i, out _, out _));
            if (at == 0) { writer.WriteLine("drag NAME X Y [ONTO]"); return; }
            Numbers(words, at, out float x, out float y);
            string onto = string.Join(" ", words.Skip(at + 2));
            var target = onto.Length == 0 ? null : GameObject.Find(onto);
            if (onto.Length > 0 && target == null) { writer.WriteLine("no active object named " + onto); return; }
            OnObject(string.Join(" ", words.Take(at)), writer, g => Drag(g, new Vector2(x, y), target));
        }

        static bool Numbers(string[] words, int i, out float a, out float b)
        {
            b = 0;
            return float.TryParse(words.ElementAtOrDefault(i), NumberStyles.Float, inv, out a) &
                   float.TryParse(words.ElementAtOrDefault(i + 1), NumberStyles.Float, inv, out b);
        }

        static IEnumerable<T> Visible<T>() where T : Graphic =>
            Active<T>().Where(c => c.enabled).ToList();

        static string Format(Vector3 v) => string.Format(inv, "({0:0.##}, {1:0.##}, {2:0.##})", v.x, v.y, v.z);

        /// <summary>What the console reports: each object on/off, each visible text and fill.</summary>
        static Dictionary<Object, string> State()
        {
            var s = new Dictionary<Object, string>(ReferenceEqualityComparer.Instance);
            foreach (var g in Live()) s[g] = g.activeSelf ? "on" : "off";
            foreach (var t in Visible<Text>()) s[t] = t.text;
            foreach (var i in Visible<Image>()) s[i] = "fill " + i.fillAmount.ToString("0.###", inv);
            return s;
        }

        static void Changes(Dictionary<Object, string> before, TextWriter writer)
        {
            var after = State();
            // A hierarchy made or gone is reported by its outermost object.
            bool Outer(GameObject g, Dictionary<Object, string> other) =>
                g.transform.parent == null || other.ContainsKey(g.transform.parent.gameObject);
            foreach (var kv in after)
            {
                before.TryGetValue(kv.Key, out var was);
                if (was == kv.Value) continue;
                if (kv.Key is GameObject g) { if (was != null) writer.WriteLine(g.name + ": " + kv.Value); else if (Outer(g, before)) writer.WriteLine(g.name + ": new"); }
                else if (was != null || kv.Value != "" && kv.Value != "fill 1") writer.WriteLine(kv.Key.name + ": " + kv.Value);
            }
            foreach (var g in before.Keys.OfType<GameObject>().Where(g => !after.ContainsKey(g)))
                if (Outer(g, after)) writer.WriteLine(g.name + ": gone");
        }
    }
}
