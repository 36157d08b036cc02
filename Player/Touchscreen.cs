/*
 * Drives a running Unity UI from text commands, one per line, and reports it back as text. Run
 * splits a line into a verb and its arguments, resolves hierarchy paths through Find and Child,
 * and hands the object to Tap, Type, Choose, Push or SendMessage. Every error is caught and
 * written as a line beginning "? ". Screen renders the active objects of the loaded scenes and the
 * DontDestroyOnLoad scene as an indented tree, and RunUntilSettled compares that text step by step
 * to decide when the UI has stopped changing.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using GameSparks.Core;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Stands in for the touch screen: taps, typing and a view's button wiring, and the screen as text.
    /// </summary>
    public partial class Touchscreen
    {
        /// <summary>
        /// Number of Engine.Step calls in a row that must leave Screen's text unchanged before
        /// RunUntilSettled stops.
        /// </summary>
        private const int SettleFrames = 300;
        /// <summary>
        /// Upper bound on the steps RunUntilSettled takes, so a screen that never stops changing
        /// still ends the loop after 3600 steps.
        /// </summary>
        private const int MaxFrames = 3600;
        /// <summary>
        /// Receives the output of the screen command and every error or unknown-command line.
        /// </summary>
        private readonly TextWriter _out;

        public Touchscreen(TextWriter output)
        {
            _out = output;
        }

        public void Run(string line)
        {
            // At most three pieces: the verb, the first argument and the untouched rest, so "type
            // Name/Field hello world" gives words[2] = "hello world". Empty lines and lines
            // starting with '#' do nothing.
            string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) return;
            try
            {
                switch (words[0])
                {
                    case "frames":
                        Engine.Frames(int.Parse(words[1]));
                        break;
                    case "tap":
                        // Rest rejoins everything after the verb, so a path with a space such as
                        // "GUI/My Button" reaches Find whole.
                        Tap(Find(Rest(words, 1)));
                        break;
                    case "drag":
                        // Both paths come from the text after the verb, split at single spaces, so
                        // neither path may contain a space.
                        string[] ends = Rest(words, 1).Split(' ');
                        Drag(Find(ends[0]), Find(ends[1]));
                        break;
                    case "type":
                        Type(Find(words[1]), words.Length > 2 ? words[2] : "");
                        break;
                    case "choose":
                        Choose(Find(words[1]), words.Length > 2 ? words[2] : "");
                        break;
                    case "key":
                        Input.SetInputString(Rest(words, 1));
                        break;
                    case "push":
                        // The text after the message name is the JSON data; without it the message
                        // goes with null data.
                        Push(words[1], words.Length > 2 ? Rest(words, 2) : null);
                        break;
                    case "send":
                        // Gives the receiver path, the method name, then the rest of the line as
                        // argument text, which Argument converts to the method's parameter type.
                        // With no argument text the message is sent with null.
                        string[] parts = Rest(words, 1).Split(new[] { ' ' }, 3);
                        GameObject receiver = Find(parts[0]);
                        receiver.SendMessage(parts[1], parts.Length > 2 ? Argument(receiver, parts[1], parts[2]) : null, SendMessageOptions.RequireReceiver);
                        break;
                    case "screen":
                        _out.Write(Screen());
                        break;
                    default:
                        _out.WriteLine("? unknown command: " + words[0]);
                        break;
                }
            }
            catch (Exception e)
            {
                // Any failure, such as a missing argument (index out of range) or a failed parse,
                // becomes one "?" line, so a script of commands keeps running.
                _out.WriteLine("? " + e.Message);
            }
        }

        /// <summary>The argument as the receiving method takes it (a number, a flag, an enum value), as a button's wiring holds it.</summary>
        private static object Argument(GameObject receiver, string method, string text)
        {
            // Walks every MonoBehaviour on the receiver and each of its base types, taking the
            // first declared method of that name with exactly one parameter.
            foreach (MonoBehaviour mb in receiver.GetComponents<MonoBehaviour>())
            {
                for (Type t = mb.GetType(); t != null; t = t.BaseType)
                {
                    MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == 1);
                    if (m == null) continue;
                    Type p = m.GetParameters()[0].ParameterType;
                    // Enums parse by member name, and string or object parameters take the text as
                    // it is. Any other type goes through Convert with the invariant culture, e.g.
                    // "0.5" becomes float 0.5. If no such method exists, the text is passed as a
                    // string.
                    return p.IsEnum ? Enum.Parse(p, text) : p == typeof(string) || p == typeof(object) ? text : Convert.ChangeType(text, p, CultureInfo.InvariantCulture);
                }
            }
            return text;
        }

        private static string Rest(string[] words, int from)
        {
            return string.Join(" ", words.Skip(from));
        }

        /// <summary>Runs frames until the screen has not changed for a while.</summary>
        public void RunUntilSettled()
        {
            // Each step re-renders the screen, and still counts the steps in a row with identical
            // text. Example: if the text last changes on step 100, still reaches 300 after step
            // 400 and the loop ends there. It ends earlier at 3600 steps or on a quit request.
            string last = Screen();
            int still = 0;
            for (int i = 0; i < MaxFrames && still < SettleFrames && !Engine.QuitRequested; i++)
            {
                Engine.Step();
                string now = Screen();
                still = now == last ? still + 1 : 0;
                last = now;
            }
        }

        /// <summary>The active object at a hierarchy path from a scene root, e.g. "GUI/Header/Back".</summary>
        public static GameObject Find(string path)
        {
            // Splits off the root name; Child resolves the remainder, if any, under that root. A
            // single name returns the root itself.
            string[] parts = path.Trim('/').Split(new[] { '/' }, 2);
            // The extra pass at index sceneCount searches SceneManager.DontDestroyOnLoadScene
            // after the loaded scenes. The first root whose path resolves to an active object
            // wins, in that order.
            for (int i = 0; i < SceneManager.sceneCount + 1; i++)
            {
                Scene scene = i < SceneManager.sceneCount ? SceneManager.GetSceneAt(i) : SceneManager.DontDestroyOnLoadScene;
                foreach (GameObject root in scene.GetRootGameObjects())
                {
                    if (root.name != parts[0] || !root.activeInHierarchy) continue;
                    Transform t = parts.Length == 1 ? root.transform : Child(root.transform, parts[1]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
            }
            // Throws rather than returning null, so Run reports a missing or hidden object as "?
            // no active object at ...".
            throw new ArgumentException("no active object at " + path);
        }

        /// <summary>Transform.Find, where "Name[n]" is the n-th (from 0) active child of that name, as the eye picks one of a list.</summary>
        private static Transform Child(Transform from, string path)
        {
            foreach (string part in path.Split('/'))
            {
                // open is the index of the last '[', and open > 0 requires a name before it.
                // Example: "Row[2]" gives name "Row" and index 2, the third active child named
                // Row.
                int open = part.EndsWith("]") ? part.LastIndexOf('[') : -1;
                string name = open > 0 ? part.Substring(0, open) : part;
                int index = open > 0 ? int.Parse(part.Substring(open + 1, part.Length - open - 2)) : 0;
                // A plain name takes the first child of that name, active or not; only an indexed
                // name skips inactive children. Find then rejects an inactive result. So where an
                // inactive child comes before an active one of the same name, "Name[0]" reaches
                // the active one and "Name" does not.
                from = from.Cast<Transform>().Where(c => c.name == name && (open < 0 || c.gameObject.activeInHierarchy)).Skip(index).FirstOrDefault();
                if (from == null) return null;
            }
            return from;
        }

        /// <summary>Opens a dropdown and taps the option with that text.</summary>
        public static void Choose(GameObject target, string option)
        {
            var dropdown = target.GetComponent<TMP_Dropdown>();
            if (dropdown == null) throw new ArgumentException(target.name + " has no dropdown");
            // Matches the option text exactly, case included; with duplicate texts the first one
            // wins.
            int index = dropdown.options.FindIndex(o => o.text == option);
            if (index < 0) throw new ArgumentException("no option " + option);
            dropdown.value = index;
        }

        /// <summary>The game server's own doing: a cloud-code message with that extCode (and its data as JSON), or SessionTerminatedMessage.</summary>
        public static void Push(string message, string data = null)
        {
            // Requires GS.Transport to be a GameServer.Server; any other transport makes the cast
            // throw, which Run reports.
            var server = (GameServer.Server)GS.Transport;
            // Data is ignored for a termination. For other messages it must be a JSON object such
            // as {"score":3}; an array or malformed text throws in JObject.Parse.
            if (message == "SessionTerminatedMessage") server.TerminateSession();
            else server.Push(message, data == null ? null : Newtonsoft.Json.Linq.JObject.Parse(data));
        }

        public static void Tap(GameObject target)
        {
            // A default pointer event tied to the current EventSystem; no position is set.
            var data = new PointerEventData(EventSystem.current);
            var selectable = target.GetComponent<Selectable>();
            // Refuses a disabled Selectable before any event is sent, so a tap cannot press a
            // button the player could not press.
            if (selectable != null && !selectable.IsInteractable()) throw new InvalidOperationException(target.name + " is not interactable");
            // The loading blocker stretches over the screen and takes the touch while it is shown.
            if (UnityEngine.Object.FindObjectOfType<CaldaNex.UI.Popup.Blocker>() != null) throw new InvalidOperationException("the loading blocker covers " + target.name);
            // Sends down, then up, then click, each to every matching component on the target
            // itself; handlers on parent objects are not reached.
            foreach (IPointerDownHandler h in target.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
            foreach (IPointerUpHandler h in target.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
            foreach (IPointerClickHandler h in target.GetComponents<IPointerClickHandler>()) h.OnPointerClick(data);
        }

        /// <summary>Enters text in an input field, moves a slider to a number or picks a dropdown's option by its text.</summary>
        public static void Type(GameObject target, string text)
        {
            // Checks for a slider, a dropdown, a legacy InputField, then a TMP_InputField, and
            // acts on the first found. An object with none of these throws.
            var slider = target.GetComponent<Slider>();
            if (slider != null)
            {
                // Reads the number with the invariant culture, so "0.75" works on any locale.
                slider.value = float.Parse(text, CultureInfo.InvariantCulture);
                return;
            }
            var dropdown = target.GetComponent<TMP_Dropdown>();
            if (dropdown != null)
            {
                int option = dropdown.options.FindIndex(o => o.text == text);
                if (option < 0) throw new ArgumentException(target.name + " has no option " + text);
                dropdown.value = option;
                return;
            }
            var input = target.GetComponent<InputField>();
            if (input != null)
            {
                input.text = text;
                // Setting text does not raise onEndEdit, so it is invoked here for listeners that
                // act on finished input.
                input.onEndEdit.Invoke(text);
                return;
            }
            var tmpInput = target.GetComponent<TMP_InputField>();
            if (tmpInput == null) throw new ArgumentException(target.name + " has no input field");
            tmpInput.text = text;
            tmpInput.onEndEdit.Invoke(text);
        }

        /// <summary>The active objects as an indented tree, with their texts, sprites and state.</summary>
        public string Screen()
        {
            // Loaded scenes come in SceneManager order, each under a "# name" header, then the
            // DontDestroyOnLoad objects. Lines end in '\n' on every platform.
            var sb = new StringBuilder();
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                Scene scene = SceneManager.GetSceneAt(i);
                sb.Append("# ").Append(scene.name).Append('\n');
                foreach (GameObject root in scene.GetRootGameObjects()) Print(root, 0, sb);
            }
            sb.Append("# DontDestroyOnLoad\n");
            foreach (GameObject root in SceneManager.DontDestroyOnLoadScene.GetRootGameObjects()) Print(root, 0, sb);
            return sb.ToString();
        }

        private static void Print(GameObject go, int depth, StringBuilder sb)
        {
            // An inactive object and its whole subtree are left out.
            if (!go.activeInHierarchy) return;
            // Indents two spaces per level, then writes the name and the annotations of its
            // components in component order.
            sb.Append(' ', depth * 2).Append(go.name);
            foreach (Component c in go.GetComponents<Component>())
            {
                switch (c)
                {
                    // Text and images count only when enabled, and an image without a sprite
                    // prints nothing.
                    case Text text when text.enabled:
                        sb.Append(" \"").Append(text.text).Append('"');
                        break;
                    case TMP_Text tmp when tmp.enabled:
                        sb.Append(" \"").Append(tmp.text).Append('"');
                        break;
                    case Image image when image.enabled && image.sprite != null:
                        sb.Append(" <").Append(image.sprite.name).Append('>');
                        break;
                    case Slider slider:
                        // Slider values print with at most two decimals: 0.333 as "0.33", 1 as
                        // "1".
                        sb.Append(" [slider ").Append(slider.value.ToString("0.##", CultureInfo.InvariantCulture)).Append(']');
                        break;
                    case Toggle toggle:
                        sb.Append(toggle.isOn ? " [x]" : " [ ]");
                        break;
                    case InputField input:
                        sb.Append(" [input \"").Append(input.text).Append("\"]");
                        break;
                    case TMP_InputField tmpInput:
                        sb.Append(" [input \"").Append(tmpInput.text).Append("\"]");
                        break;
                }
                // Checked for every component apart from the switch, so a non-interactable
                // Selectable adds " (disabled)" after any other annotation.
                if (c is Selectable s && !s.IsInteractable()) sb.Append(" (disabled)");
            }
            sb.Append('\n');
            // Children recurse in sibling order, one level deeper.
            foreach (Transform child in go.transform) Print(child.gameObject, depth + 1, sb);
        }
    }
}
