// Stand-in for the Unity engine (UnityEngine): the frame loop, time, input, the log.
// The host calls Loop.Frame once per frame; Loop.Clear drops the scene before another is built.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Loop
    {
        internal static bool running;
        internal static List<Component> all = new List<Component>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static List<Repeat> invokes = new List<Repeat>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static float time;
        static float fixedBuffer;
        static bool prevMouse;
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        /// <summary>Exceptions and errors logged since the scene was built.</summary>
        public static List<string> errors = new List<string>();

        internal class Repeat
        {
            public MonoBehaviour owner;
            public MethodInfo method;
            public float next;
            public float rate;
        }

        /// <summary>
        /// Unloads the scene, as loading another does: every live script is disabled.
        /// </summary>
        public static void Clear()
        {
            foreach (Component c in all.ToArray())
                if (!c.destroyed && c.gameObject.activeInHierarchy) c.Disable();
            running = false;
            all.Clear();
            destroyQueue.Clear();
            invokes.Clear();
            coroutines.Clear();
            errors.Clear();
            time = 0;
            fixedBuffer = 0;
            Time.timeScale = 1;
            Shader.globals.Clear();
        }

        internal static void Register(Component c)
        {
            all.Add(c);
        }

        static bool Alive(Component c)
        {
            return !c.destroyed && c.gameObject.activeInHierarchy && c.isEnabled;
        }

        /// <summary>
        /// Runs one frame of the given unscaled length.
        /// </summary>
        public static void Frame(float step)
        {
            if (!running)
            {
                running = true;
                foreach (Component c in all.ToArray())
                    if (!c.destroyed && !c.awoken && c.gameObject.activeInHierarchy) c.Enable();
            }

            Input.mouseDown = Input.mouseHeld && !prevMouse;
            Input.mouseUp = !Input.mouseHeld && prevMouse;
            prevMouse = Input.mouseHeld;

            Time.unscaledDeltaTime = step;
            Time.deltaTime = step * Time.timeScale;
            time += Time.deltaTime;

            Component[] frame = all.ToArray();
            foreach (Component c in frame)
            {
                if (c is MonoBehaviour && !c.started && c.awoken && Alive(c))
                {
                    c.started = true;
                    Message(c, "Start");
                }
            }

            float delta = Time.deltaTime;
            fixedBuffer += delta;
            while (fixedBuffer >= 0.02f)
            {
                fixedBuffer -= 0.02f;
                Time.deltaTime = 0.02f;
                Each(frame, "FixedUpdate");
            }
            Time.deltaTime = delta;

            Each(frame, "Update");

            foreach (Repeat r in invokes.ToArray())
            {
                if (r.owner.destroyed) { invokes.Remove(r); continue; }
                if (time < r.next || !r.owner.gameObject.activeInHierarchy) continue;
                r.next += r.rate;
                Call(r.owner, r.method, null);
            }

            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { coroutines.Remove(co); continue; }
                Step(co);
            }

            foreach (Component c in frame)
            {
                if (c.destroyed || !c.gameObject.activeInHierarchy || !c.isEnabled) continue;
                if (c is Animator) ((Animator)c).Tick(Time.deltaTime);
                if (c is AudioSource) ((AudioSource)c).Tick(step);
            }

            Each(frame, "LateUpdate");
            Each(frame, "OnGUI");

            foreach (Object o in destroyQueue.ToArray())
            {
                if (o is GameObject) ((GameObject)o).DestroyNow();
                else if (o is Component)
                {
                    var c = (Component)o;
                    if (c.gameObject.activeInHierarchy) c.Disable();
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                }
            }
            destroyQueue.Clear();
            all.RemoveAll(c => c.destroyed);
        }

        static void Each(Component[] frame, string message)
        {
            foreach (Component c in frame)
                if (c is MonoBehaviour && c.started && Alive(c)) Message(c, message);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            if (Step(co)) coroutines.Add(co);
            return co;
        }

        // Runs a coroutine to its next yield; false once it has ended
        static bool Step(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    moved = false;
                    co.stack.Clear();
                }
                if (!moved)
                {
                    if (co.stack.Count > 0) co.stack.Pop();
                    continue;
                }
                // Anything yielded that is not an IEnumerator resumes the coroutine on the next
                // frame, as null does in Unity, where a yield instruction such as
                // WaitForEndOfFrame waits instead for its own point in the frame.
                if (top.Current is IEnumerator)
                {
                    co.stack.Push((IEnumerator)top.Current);
                    continue;
                }
                return true;
            }
            coroutines.Remove(co);
            return false;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "." + name;
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
            {
                foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (candidate.Name == name && candidate.GetParameters().Length <= 1) { m = candidate; break; }
                }
            }
            methods[key] = m;
            return m;
        }

        // Calls a callback by name if the script has it
        internal static void Message(Component c, string name)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            // Only parameterless callbacks are called, and their return value is dropped, so a
            // Start declared as IEnumerator runs none of its body here, unlike Unity, which runs
            // it as a coroutine.
            if (m != null && m.GetParameters().Length == 0) Call(c, m, null);
        }

        /// <summary>
        /// An exception in a callback is logged and the frame goes on.
        /// </summary>
        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
            return null;
        }

        internal static void LogException(Exception e)
        {
            errors.Add(e.ToString());
            Debug.Write(e.ToString());
            Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float unscaledDeltaTime;
        public static float timeScale = 1;
    }

    public static class Input
    {
        /// <summary>Set by the host: mouse button 0 held, and the horizontal axis.</summary>
        public static bool mouseHeld;
        public static float horizontal;
        internal static bool mouseDown, mouseUp;

        public static bool GetMouseButtonDown(int button)
        {
            // Only button 0 is tracked, so any other button reads as not pressed.
            return button == 0 && mouseDown;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && mouseHeld;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && mouseUp;
        }

        public static float GetAxis(string axisName)
        {
            // The host's value is returned unsmoothed and every other axis reads 0, whereas Unity
            // smooths axes and throws an ArgumentException for an axis not set up in its input
            // settings.
            return axisName == "Horizontal" ? horizontal : 0;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Write(message == null ? "Null" : message.ToString());
        }

        public static void LogError(object message)
        {
            // A null message throws here on ToString, unlike Unity, which logs "Null".
            Loop.errors.Add(message.ToString());
            Write(message.ToString());
            Console.Error.WriteLine(message);
        }

        internal static void Write(string line)
        {
            if (string.IsNullOrEmpty(Application.persistentDataPath)) return;
            File.AppendAllText(Path.Combine(Application.persistentDataPath, "Player.log"), line + Environment.NewLine);
        }
    }

    public static class Application
    {
        public static string persistentDataPath;
        /// <summary>
        /// Always true here, unlike Unity, where it is false when the editor is not in play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
    }
}
