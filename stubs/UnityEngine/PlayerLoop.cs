// Stand-in for Unity: input, the application and the player loop, driven by typed commands and shown as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { Backspace, Question, Escape, Q, RightArrow, LeftArrow }

    /// <summary>
    /// Only Began and Ended exist in this stub; Unity's TouchPhase also has Moved, Stationary and
    /// Canceled.
    /// </summary>
    public enum TouchPhase { Began, Ended }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        private static List<Action> next = new List<Action>(), afterNext = new List<Action>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        private static bool mouseDown, mouseUp;
        private static Touch[] touches = new Touch[0];

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        /// <summary>
        /// Only button 0 is ever reported in this stub; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        internal static void Key(KeyCode key, bool press)
        {
            next.Add(() => (press ? down : up).Add(key));
        }

        internal static void Click(Vector3 pixel)
        {
            next.Add(() => { mousePosition = pixel; mouseDown = true; });
            afterNext.Add(() => mouseUp = true);
        }

        internal static void TouchAt(Vector2 pixel)
        {
            next.Add(() => touches = new[] { new Touch { phase = TouchPhase.Began, position = pixel } });
            afterNext.Add(() => touches = new[] { new Touch { phase = TouchPhase.Ended, position = pixel } });
        }

        internal static void NextFrame()
        {
            down.Clear();
            up.Clear();
            mouseDown = mouseUp = false;
            touches = new Touch[0];
            List<Action> now = next;
            next = afterNext;
            afterNext = new List<Action>();
            now.ForEach(a => a());
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            // This stub prints a line and stops the loop once the current frame's Updates finish,
            // whereas Unity closes the player and ignores the call in the Editor.
            PlayerLoop.output.WriteLine("quit");
            PlayerLoop.quit = true;
        }

        public static void OpenURL(string url)
        {
            // The address is printed here instead of being opened in the system browser as Unity
            // does.
            PlayerLoop.output.WriteLine("open " + url);
        }
    }

    // Runs the scene: Start of each MonoBehaviour, then one command a line (see README.md).
    public static class PlayerLoop
    {
        internal static TextWriter output = Console.Out;
        internal static bool quit;

        public static void Run(TextReader input, TextWriter output)
        {
            PlayerLoop.output = output;
            StartNew();
            for (string line; !quit && (line = input.ReadLine()) != null;)
            {
                string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (word.Length == 0 || word[0].StartsWith("#")) continue;
                switch (word[0])
                {
                    case "frames":
                        for (int n = int.Parse(word[1]); n > 0 && !quit; n--) Frame();
                        break;
                    case "key":
                    case "release":
                        Input.Key(Enum.Parse<KeyCode>(word[1]), word[0] == "key");
                        break;
                    case "click":
                        Input.Click(Pixel(word));
                        break;
                    case "touch":
                        Input.TouchAt(Pixel(word));
                        break;
                    case "show":
                        Show();
                        break;
                }
            }
        }

        private static List<MonoBehaviour> Behaviours()
        {
            return GameObject.scene.SelectMany(go => go.components).OfType<MonoBehaviour>().ToList();
        }

        private static void StartNew()
        {
            foreach (MonoBehaviour m in Behaviours().Where(m => !m.started))
            {
                m.started = true;
                m.Call("Start");
            }
        }

        private static void Frame()
        {
            Input.NextFrame();
            StartNew();
            Behaviours().ForEach(m => m.Call("Update"));
        }

        private static Vector2 Pixel(string[] word)
        {
            Vector3 p = Camera.main.WorldToScreenPoint(new Vector3(float.Parse(word[1], CultureInfo.InvariantCulture), float.Parse(word[2], CultureInfo.InvariantCulture), 0));
            return new Vector2(p.x, p.y);
        }

        // A line per sprite in the main camera's view (a camera at the origin where there is none).
        private static void Show()
        {
            Vector3 c = Camera.main != null ? Camera.main.gameObject.transform.position : new Vector3(0, 0, 0);
            foreach (GameObject go in GameObject.scene)
            {
                Sprite sprite = go.GetComponent<SpriteRenderer>()?.sprite;
                Vector3 p = go.transform.position;
                if (sprite != null && Math.Abs(p.x - c.x) <= Camera.halfWidth && Math.Abs(p.y - c.y) <= Camera.halfHeight)
                {
                    output.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1:F2} {2:F2} {3}", go.name, p.x, p.y, sprite.texture.name ?? "-"));
                }
            }
        }
    }
}
