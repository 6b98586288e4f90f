// Stand-in for the Unity player's screen and touch input: console commands screen, tap, hold, drag, swipe, type, key, wait, scene, quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace UnityPlayer
{
    public static partial class Player
    {
        /// <summary>
        /// Drives the game from text commands read line by line. Each line is split into tokens,
        /// and a target object is found by its hierarchy path among active objects. A tap, hold,
        /// drag, swipe or typed text is then sent as event-system calls, followed by a frame.
        /// Errors are written to the output instead of ending the run. Quitting calls
        /// OnApplicationQuit and the quitting event at most once until RunConsole or Reset clears
        /// the flag.
        /// </summary>
        private static bool _quitSent;

        public static readonly List<string> OpenedUrls = new List<string>();

        public static bool QuitRequested { get; internal set; }

        public static void RunConsole(TextReader input, TextWriter output)
        {
            QuitRequested = false;
            _quitSent = false;
            string line;
            while (!QuitRequested && (line = input.ReadLine()) != null)
            {
                Execute(line, output);
            }
            SendQuit(output);
        }

        private static void SendQuit(TextWriter output)
        {
            if (!_quitSent)
            {
                _quitSent = true;
                foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
                {
                    Guard(output, () => Messages.Invoke(behaviour, "OnApplicationQuit", null));
                }
                Guard(output, Application.RaiseQuitting);
            }
        }

        public static void Execute(string commandLine, TextWriter output)
        {
            string rest = commandLine.Trim();
            string command = NextToken(ref rest);
            if (command == null || command.StartsWith("#"))
            {
                return;
            }
            // Counts taken before the command, so only URLs opened and a quit requested during
            // this command are reported after it.
            int urls = OpenedUrls.Count;
            bool quitBefore = QuitRequested;
            switch (command)
            {
                case "quit":
                    QuitRequested = true;
                    SendQuit(output);
                    return;
                case "wait":
                    if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                    {
                        output.WriteLine("error: wait SECONDS");
                        return;
                    }
                    Guard(output, () => Run(seconds));
                    break;
                case "key":
                    if (!Enum.TryParse(rest, out KeyCode key))
                    {
                        output.WriteLine("error: key NAME (a KeyCode: Escape)");
                        return;
                    }
                    Input.Press(key);
                    Guard(output, Frame);
                    Guard(output, Frame);
                    break;
                case "screen":
                case "scene":
                case "tap":
                case "hold":
                case "drag":
                case "swipe":
                case "type":
                    Guard(output, () => Command(command, rest, output));
                    Guard(output, Frame);
                    break;
                default:
                    output.WriteLine($"error: unknown command '{command}' (screen, tap PATH, hold PATH SECONDS, drag PATH PATH, swipe PATH DX DY SECONDS, type PATH TEXT, key NAME, wait SECONDS, scene, quit)");
                    return;
            }
            for (int i = urls; i < OpenedUrls.Count; i++)
            {
                output.WriteLine($"open url: {OpenedUrls[i]}");
            }
            if (QuitRequested && !quitBefore)
            {
                output.WriteLine("application quit");
            }
        }

        private static void Command(string command, string rest, TextWriter output)
        {
            if (command == "screen")
            {
                StringWriter screen = new StringWriter();
                foreach (GameObject root in Roots())
                {
                    PrintUi(root, 0, screen);
                }
                output.Write(screen.ToString().Length > 0 ? screen.ToString() : "(no UI on screen)" + Environment.NewLine);
                return;
            }
            if (command == "scene")
            {
                output.WriteLine(SceneManager.GetActiveScene().name);
                return;
            }
            GameObject target = Find(NextToken(ref rest), output);
            if (target == null)
            {
                return;
            }
            Vector2 at = ScreenPosition(target);
            if (IsWorld(target) && (at.x < 0f || at.y < 0f || at.x > Screen.width || at.y > Screen.height))
            {
                output.WriteLine($"error: {PathOf(target)} is not on the screen: turn to it first");
            }
            else if (command == "tap")
            {
                Tap(target, 0f);
            }
            else if (command == "hold" || command == "swipe")
            {
                float[] numbers = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries)
                    .Select(n => float.TryParse(n, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : float.NaN).ToArray();
                if (numbers.Length != (command == "hold" ? 1 : 3) || numbers.Any(float.IsNaN))
                {
                    output.WriteLine(command == "hold" ? "error: hold PATH SECONDS" : "error: swipe PATH DX DY SECONDS");
                }
                else if (command == "hold")
                {
                    Tap(target, numbers[0]);
                }
                else
                {
                    Swipe(target, new Vector2(numbers[0], numbers[1]), numbers[2]);
                }
            }
            else if (command == "drag")
            {
                GameObject drop = Find(NextToken(ref rest), output);
                if (drop != null)
                {
                    Drag(target, drop);
                }
            }
            else
            {
                InputField field = target.GetComponent<InputField>();
                Slider slider = target.GetComponent<Slider>();
                if (slider != null && float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
                {
                    slider.value = value;
                    return;
                }
                if (field == null)
                {
                    output.WriteLine($"error: no InputField or Slider at {PathOf(target)}");
                    return;
                }
                if (rest.Length >= 2 && rest.StartsWith("\"") && rest.EndsWith("\""))
                {
                    rest = rest.Substring(1, rest.Length - 2);
                }
                field.ActivateInputField();
                field.text = rest;
                field.EndEdit();
            }
        }

        private static void Guard(TextWriter output, Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                // Messages invoked by reflection arrive wrapped, so the innermost exception is the
                // one reported.
                while (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                output.WriteLine($"error: {e.GetType().FullName}: {e.Message}");
            }
        }

        private static string NextToken(ref string rest)
        {
            rest = rest.TrimStart();
            if (rest.Length == 0)
            {
                return null;
            }
            int end;
            string token;
            if (rest[0] == '"')
            {
                // A quoted token may hold spaces: "Play now" x gives the token Play now and leaves
                // x as the rest.
                end = rest.IndexOf('"', 1);
                end = end < 0 ? rest.Length : end + 1;
                token = rest.Substring(1, Math.Max(0, end - 2));
            }
            else
            {
                end = rest.IndexOfAny(new[] { ' ', '\t' });
                end = end < 0 ? rest.Length : end;
                token = rest.Substring(0, end);
            }
            rest = rest.Substring(end).Trim();
            return token;
        }

        private static List<GameObject> Roots()
        {
            List<GameObject> roots = SceneManager.GetActiveScene().GetRootGameObjects().Where(g => g.activeInHierarchy).ToList();
            foreach (Transform t in Object.FindObjectsOfType<Transform>())
            {
                if (t.parent == null && t.gameObject.activeInHierarchy && !roots.Contains(t.gameObject))
                {
                    roots.Add(t.gameObject);
                }
            }
            return roots;
        }

        private static IEnumerable<GameObject> Active(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                yield break;
            }
            yield return go;
            for (int i = 0; i < go.transform.childCount; i++)
            {
                foreach (GameObject child in Active(go.transform.GetChild(i).gameObject))
                {
                    yield return child;
                }
            }
        }

        private static string PathOf(GameObject go) =>
            go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;

        private static GameObject Find(string path, TextWriter output)
        {
            if (string.IsNullOrEmpty(path))
            {
                output.WriteLine("error: PATH missing");
                return null;
            }
            int index = -1;
            int hash = path.LastIndexOf('#');
            // A trailing #N picks match N, counted from 0 in depth-first order. A full path is
            // tried first, then any path ending in /PATH, so Panel/Button#1 with three such
            // buttons gives the second.
            if (hash > 0 && int.TryParse(path.Substring(hash + 1), out index))
            {
                path = path.Substring(0, hash);
            }
            List<GameObject> all = Roots().SelectMany(Active).ToList();
            List<GameObject> found = all.Where(g => PathOf(g) == path).ToList();
            if (found.Count == 0)
            {
                found = all.Where(g => PathOf(g).EndsWith("/" + path)).ToList();
            }
            if (index >= 0 && index < found.Count)
            {
                return found[index];
            }
            if (found.Count == 1 && index < 0)
            {
                return found[0];
            }
            output.WriteLine(found.Count == 0 ? $"error: no active object at '{path}'"
                : index >= 0 ? $"error: '{path}' has {found.Count} matches, #{index} is not one:" : $"error: '{path}' is not unique (use PATH#N):");
            foreach (GameObject go in found)
            {
                output.WriteLine("  " + PathOf(go));
            }
            return null;
        }

        private static Component[] Own(GameObject go) =>
            go.GetComponentsInChildren<Component>(true).Where(c => c.gameObject == go).ToArray();

        private static bool IsUi(Component c) => c is Graphic || c is Selectable || c is IEventSystemHandler;

        private static void PrintUi(GameObject go, int depth, TextWriter output)
        {
            if (!go.GetComponentsInChildren<Component>(false).Any(IsUi))
            {
                return;
            }
            string line = new string(' ', depth * 2) + PathOf(go);
            foreach (Component c in Own(go))
            {
                line += c switch
                {
                    Text t when t.enabled => $" text=\"{Escape(t.text)}\"",
                    TMP_Text t when t.enabled => $" text=\"{Escape(t.text)}\"",
                    Image i when i.enabled && i.sprite != null && !string.IsNullOrEmpty(i.sprite.name) => $" sprite={i.sprite.name}",
                    Button b => b.interactable ? " [button]" : " [button disabled]",
                    Toggle t => t.isOn ? " [toggle on]" : " [toggle off]",
                    Slider l => string.Format(CultureInfo.InvariantCulture, " [slider {0:0.##} of {1:0.##}..{2:0.##}]", l.value, l.minValue, l.maxValue),
                    InputField f => $" [input \"{Escape(f.text)}\"]",
                    _ => ""
                };
            }
            Component[] own = Own(go);
            // Buttons, toggles and other Selectables are already labelled, so [tap] marks only
            // plain click or down handlers.
            if (own.Any(c => c is IPointerClickHandler || c is IPointerDownHandler) && !own.Any(c => c is Selectable))
            {
                line += " [tap]";
            }
            if (own.Any(c => c is IBeginDragHandler))
            {
                line += " [drag]";
            }
            if (own.Any(c => c is IDropHandler))
            {
                line += " [drop]";
            }
            output.WriteLine(line);
            for (int i = 0; i < go.transform.childCount; i++)
            {
                GameObject child = go.transform.GetChild(i).gameObject;
                if (child.activeInHierarchy)
                {
                    PrintUi(child, depth + 1, output);
                }
            }
        }

        private static string Escape(string s) => (s ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n");

        // A world object is what the camera sees and a ray can hit: outside any RectTransform, with a collider.
        private static bool IsWorld(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (t is RectTransform)
                {
                    return false;
                }
            }
            return go.GetComponentsInChildren<Collider>(true).Length > 0;
        }

        private static bool IsFullScreen(GameObject go) =>
            go.transform is RectTransform r && r.anchorMin == Vector2.zero && r.anchorMax == new Vector2(1f, 1f);

        // Where the player touches: a world object's projection (off the screen behind the camera), the centre of a full-screen UI object, else its position.
        private static Vector2 ScreenPosition(GameObject go)
        {
            Vector3 p = go.transform.position;
            Camera camera = Camera.main;
            if (IsFullScreen(go))
            {
                p = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            }
            else if (IsWorld(go) && camera != null)
            {
                Vector3 s = camera.WorldToScreenPoint(p);
                p = s.z > 0f ? s : new Vector3(-1f, -1f, 0f);
            }
            return new Vector2(p.x, p.y);
        }

        // A touch on a world object reaches the topmost full-screen UI raycast target above it, as Unity's event system sends it.
        private static GameObject TouchTarget(GameObject go)
        {
            if (!IsWorld(go))
            {
                return go;
            }
            GameObject top = Roots().SelectMany(Active)
                .LastOrDefault(g => IsFullScreen(g) && Own(g).Any(c => c is IPointerClickHandler || c is IPointerDownHandler));
            return top ?? go;
        }

        private static GameObject Send<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                // Walks up to the first object with an enabled handler of that kind and calls
                // every one there, then stops, as Unity's ExecuteEvents.ExecuteHierarchy does.
                T[] handlers = Own(t.gameObject).Where(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)).Cast<T>().ToArray();
                if (handlers.Length > 0)
                {
                    foreach (T handler in handlers)
                    {
                        call(handler);
                    }
                    return t.gameObject;
                }
            }
            return null;
        }

        private static void Tap(GameObject touched, float seconds)
        {
            Vector2 position = ScreenPosition(touched);
            GameObject go = TouchTarget(touched);
            PointerEventData data = new PointerEventData(null) { position = position, pressPosition = position, pointerEnter = go };
            Input.mousePosition = position;
            Send<IPointerEnterHandler>(go, h => h.OnPointerEnter(data));
            data.pointerPress = Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            Messages.Send(go, "OnMouseDown");
            // A tap passes 0 seconds: Ceiling(0 / Step - 0.001) is 0, so no frame runs between
            // press and release.
            Run(seconds);
            Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            Messages.Send(go, "OnMouseUp");
            Send<IPointerClickHandler>(go, h => h.OnPointerClick(data));
            Send<IPointerExitHandler>(go, h => h.OnPointerExit(data));
        }

        private static void Drag(GameObject from, GameObject to)
        {
            Vector2 start = ScreenPosition(from);
            Vector2 end = ScreenPosition(to);
            PointerEventData data = new PointerEventData(null) { position = start, pressPosition = start, pointerEnter = from };
            Input.mousePosition = start;
            data.pointerPress = Send<IPointerDownHandler>(from, h => h.OnPointerDown(data));
            data.pointerDrag = Send<IBeginDragHandler>(from, h => h.OnBeginDrag(data));
            data.position = end;
            data.delta = end - start;
            data.pointerEnter = to;
            Input.mousePosition = end;
            // The whole move is one OnDrag with the full delta, and no frame runs while dragging.
            // Release then goes up, drop, end drag, in Unity's order.
            Send<IDragHandler>(from, h => h.OnDrag(data));
            Send<IPointerUpHandler>(from, h => h.OnPointerUp(data));
            Send<IDropHandler>(to, h => h.OnDrop(data));
            Send<IEndDragHandler>(from, h => h.OnEndDrag(data));
        }

        // Presses on the object, moves the pointer by the offset over that many seconds (a drag event a frame), releases.
        private static void Swipe(GameObject go, Vector2 offset, float seconds)
        {
            Vector2 start = ScreenPosition(go);
            PointerEventData data = new PointerEventData(null) { position = start, pressPosition = start, pointerEnter = go };
            Input.mousePosition = start;
            data.pointerPress = Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            data.pointerDrag = Send<IBeginDragHandler>(go, h => h.OnBeginDrag(data));
            // At least one drag step even for 0 seconds. An offset of (90, 0) over 3 frames moves
            // to 30, 60, 90, each delta 30.
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / Time.Step - 1e-3));
            for (int i = 1; i <= frames; i++)
            {
                Vector2 position = start + offset * ((float)i / frames);
                data.delta = position - data.position;
                data.position = position;
                Input.mousePosition = position;
                Send<IDragHandler>(go, h => h.OnDrag(data));
                Frame();
            }
            data.delta = Vector2.zero;
            Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            Send<IEndDragHandler>(go, h => h.OnEndDrag(data));
        }
    }
}
