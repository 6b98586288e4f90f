// Stand-in for the Unity player's screen and touch input: console commands screen, tap, drag, type, wait, scene, quit.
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
                case "screen":
                case "scene":
                case "tap":
                case "drag":
                case "type":
                    Guard(output, () => Command(command, rest, output));
                    Guard(output, Frame);
                    break;
                default:
                    output.WriteLine($"error: unknown command '{command}' (screen, tap PATH, drag PATH PATH, type PATH TEXT, wait SECONDS, scene, quit)");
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
            if (command == "tap")
            {
                Tap(target);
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
                if (field == null)
                {
                    output.WriteLine($"error: no InputField at {PathOf(target)}");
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
            List<GameObject> all = Roots().SelectMany(Active).ToList();
            List<GameObject> found = all.Where(g => PathOf(g) == path).ToList();
            if (found.Count == 0)
            {
                found = all.Where(g => PathOf(g).EndsWith("/" + path)).ToList();
            }
            if (found.Count == 1)
            {
                return found[0];
            }
            output.WriteLine(found.Count == 0 ? $"error: no active object at '{path}'" : $"error: '{path}' is not unique:");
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
                    Text t => $" text=\"{Escape(t.text)}\"",
                    TMP_Text t => $" text=\"{Escape(t.text)}\"",
                    Image i when i.sprite != null && !string.IsNullOrEmpty(i.sprite.name) => $" sprite={i.sprite.name}",
                    Button b => b.interactable ? " [button]" : " [button disabled]",
                    Toggle t => t.isOn ? " [toggle on]" : " [toggle off]",
                    InputField f => $" [input \"{Escape(f.text)}\"]",
                    _ => ""
                };
            }
            Component[] own = Own(go);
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

        private static Vector2 ScreenPosition(GameObject go)
        {
            Vector3 p = go.transform.position;
            Camera camera = Camera.main;
            bool ui = false;
            for (Transform t = go.transform; t != null && !ui; t = t.parent)
            {
                ui = t is RectTransform;
            }
            if (!ui && camera != null)
            {
                Vector3 s = camera.WorldToScreenPoint(p);
                p = s.z > 0f ? s : new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            }
            return new Vector2(p.x, p.y);
        }

        private static GameObject Send<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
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

        private static void Tap(GameObject go)
        {
            Vector2 position = ScreenPosition(go);
            PointerEventData data = new PointerEventData(null) { position = position, pressPosition = position, pointerEnter = go };
            Input.mousePosition = position;
            Send<IPointerEnterHandler>(go, h => h.OnPointerEnter(data));
            data.pointerPress = Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            Messages.Send(go, "OnMouseDown");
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
            Send<IDragHandler>(from, h => h.OnDrag(data));
            Send<IPointerUpHandler>(from, h => h.OnPointerUp(data));
            Send<IDropHandler>(to, h => h.OnDrop(data));
            Send<IEndDragHandler>(from, h => h.OnEndDrag(data));
        }
    }
}
