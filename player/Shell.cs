using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    // The typed commands of the start: click, press, release, touch, drag, key, type, wait, show, scene,
    // suspend, resume, quit.
    public sealed class Shell
    {
        // Simulated seconds run after each input, so that what it starts can play out.
        public const float SettleSeconds = 1f;

        private readonly TextWriter _out;

        public Shell(TextWriter output)
        {
            _out = output;
        }

        // The engine has quit: by `quit`, or by the game (Application.Quit).
        public bool Stopped { get { return EngineLoop.HasQuit; } }

        // Runs frames for that much simulated time, a millisecond of real time apart, so that what
        // answers on other threads (the server stand-in, downloads) keeps pace as on a device.
        internal static void Run(float seconds)
        {
            for (int n = (int)Math.Ceiling(seconds / EngineLoop.FrameTime - 0.001); n > 0 && !EngineLoop.HasQuit; n--)
            {
                EngineLoop.Frame();
                Thread.Sleep(1);
            }
        }

        public void Execute(string line)
        {
            string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
                return;
            string rest = line.Trim().Substring(words[0].Length).Trim();
            try
            {
                switch (words[0])
                {
                    case "click": Send(rest, "OnPress", true, "OnPress", false, "OnClick", null); break;
                    case "press": Send(rest, "OnPress", true); break;
                    case "release": Send(rest, "OnPress", false, "OnClick", null); break;
                    case "touch":
                        for (int i = words.Length > 3 ? int.Parse(words[3]) : 1; i > 0; i--)
                        {
                            Input.QueueTouch(Point(words, 1), TouchPhase.Began);
                            Input.QueueTouch(Point(words, 1), TouchPhase.Ended);
                        }
                        Run(SettleSeconds);
                        break;
                    case "drag": Drag(Point(words, 1), Point(words, 3)); break;
                    case "key": Key(words[1]); break;
                    case "type": Type(words[1], rest.Substring(words[1].Length).Trim()); break;
                    case "wait": Run(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
                    case "show": Show(); break;
                    case "scene":
                        SceneManager.LoadScene(rest);
                        Run(SettleSeconds);
                        break;
                    case "suspend": EngineLoop.Pause(true); break;
                    case "resume":
                        EngineLoop.Pause(false);
                        Run(SettleSeconds);
                        break;
                    case "quit":
                        EngineLoop.Quit();
                        break;
                    default: _out.WriteLine("unknown command: " + words[0]); break;
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                _out.WriteLine("bad command: " + line.Trim());
            }
        }

        private static Vector2 Point(string[] words, int at)
        {
            return new Vector2(float.Parse(words[at], CultureInfo.InvariantCulture),
                float.Parse(words[at + 1], CultureInfo.InvariantCulture));
        }

        private void Drag(Vector2 from, Vector2 to)
        {
            const int steps = 4;
            Input.QueueTouch(from, TouchPhase.Began);
            for (int i = 1; i <= steps; i++)
                Input.QueueTouch(Vector2.Lerp(from, to, (float)i / steps), TouchPhase.Moved);
            Input.QueueTouch(to, TouchPhase.Ended);
            Run(SettleSeconds);
        }

        // Types into the N-th text field of the immediate-mode GUI, or into the label of the named
        // object (an NGUI input shows what is typed in its label).
        private void Type(string target, string text)
        {
            int field;
            if (int.TryParse(target, out field))
                GUI.Type(field, text);
            else
            {
                GameObject go = GameObject.Find(target);
                UILabel label = go == null ? null : go.GetComponent<UILabel>();
                if (label == null)
                {
                    _out.WriteLine("no label to type into: " + target);
                    return;
                }
                label.text = text;
            }
            Run(SettleSeconds);
        }

        private void Key(string name)
        {
            KeyCode key;
            if (!Enum.TryParse(name, true, out key))
            {
                _out.WriteLine("unknown key: " + name);
                return;
            }
            Input.QueueKey(key);
            Run(SettleSeconds);
        }

        // Sends the messages NGUI's camera sends on a touch of the object, given as pairs of name
        // and argument, if it has an enabled collider; a Unity UI Button on it is clicked too.
        private void Send(string name, params object[] messages)
        {
            GameObject go = GameObject.Find(name);
            if (go == null)
            {
                // Otherwise an immediate-mode GUI button of that text takes the click.
                if ((string)messages[messages.Length - 2] == "OnClick" && GUI.Click(name))
                    Run(SettleSeconds);
                else
                    _out.WriteLine("no active object: " + name);
                return;
            }
            var collider = go.GetComponent<Collider>();
            var button = go.GetComponent<UnityEngine.UI.Button>();
            if (collider != null && collider.enabled)
                for (int i = 0; i < messages.Length; i += 2)
                    go.SendMessage((string)messages[i], messages[i + 1], SendMessageOptions.DontRequireReceiver);
            else if (button == null || !button.interactable)
            {
                _out.WriteLine("nothing to click: " + name);
                return;
            }
            if (button != null && (string)messages[messages.Length - 2] == "OnClick")
                button.Press();
            Run(SettleSeconds);
        }

        // Prints the active scene and its active objects, with what each shows: texts, sprites,
        // and the components that take a click; then the game field and the immediate-mode GUI.
        private void Show()
        {
            _out.WriteLine("scene " + SceneManager.GetActiveScene().name);
            foreach (var root in EngineLoop.RootObjects.ToList())
                Print(root.transform, 1);
            PrintField();
            foreach (var line in GUI.Drawn)
                _out.WriteLine("  gui " + line.Replace("\n", "\n      "));
        }

        // The game field as a grid of its candies' sprite names, top row first ("." is no candy).
        private void PrintField()
        {
            var view = UnityEngine.Object.FindObjectOfType<CandyFieldView>();
            if (view == null || view.CandyViews == null)
                return;
            var candies = view.CandyViews;
            _out.WriteLine("  field");
            for (int y = 0; y < candies.Height; y++)
            {
                var row = new string[candies.Width];
                for (int x = 0; x < candies.Width; x++)
                {
                    var candy = candies[x, y];
                    row[x] = candy == null || candy.gameObject == null ? "." : (Sprite(candy.gameObject) ?? candy.gameObject.name) + Hint(candy.gameObject);
                }
                if (row.Any(name => name != "."))
                    _out.WriteLine("    " + string.Join(" ", row));
            }
        }

        // "*" on a candy that the hint is pulsing (HintTween's ping-pong scale).
        private static string Hint(GameObject go)
        {
            var pulse = go.GetComponent<TweenScale>();
            return pulse != null && pulse.enabled && pulse.style == UITweener.Style.PingPong ? "*" : "";
        }

        private static string Sprite(GameObject go)
        {
            return go.GetComponents<Component>().Select(c => Value(c, "spriteName")).FirstOrDefault(n => !string.IsNullOrEmpty(n));
        }

        private void Print(Transform t, int depth)
        {
            // The field's candies and cells are printed as a grid.
            if (t == null || !t.gameObject.activeSelf || t.GetComponent<CandyFieldView>() != null || t.name == "FieldBack")
                return;
            string line = new string(' ', depth * 2) + t.name;
            foreach (var c in t.gameObject.GetComponents<Component>())
            {
                if (c == null || c is Transform)
                    continue;
                string text = Value(c, "text");
                string sprite = Value(c, "spriteName");
                if (text != null)
                    line += " \"" + text.Replace("\n", "\\n") + "\"";
                else if (!string.IsNullOrEmpty(sprite))
                    line += " <" + sprite + ">";
                else if (c is UIToggle)
                    line += ((UIToggle)c).value ? " [on]" : " [off]";
                else if (c.GetType().Name == "UIButton" || c is UnityEngine.UI.Button)
                    line += " [button]";
            }
            _out.WriteLine(line);
            for (int i = 0; i < t.childCount; i++)
                Print(t.GetChild(i), depth + 1);
        }

        private static string Value(Component c, string member)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
            var property = c.GetType().GetProperty(member, flags);
            if (property != null && property.PropertyType == typeof(string))
                return (string)property.GetValue(c);
            var field = c.GetType().GetField(member, flags);
            return field != null && field.FieldType == typeof(string) ? (string)field.GetValue(c) : null;
        }
    }
}
