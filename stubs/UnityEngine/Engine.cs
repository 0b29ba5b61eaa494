// Stand-in for Unity's player loop (Unity engine): the Engine host class (not a Unity API) that runs
// frames, plus Time, coroutines and their yield instructions (Coroutine, WaitForSeconds,
// WaitForEndOfFrame, AsyncOperation).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The host's handle on the engine: runs whole frames (Start, FixedUpdate, Update, coroutines,
    /// LateUpdate, due destroys, end-of-frame coroutines), resets the world between tests, raises
    /// pause and quit, and receives every log line.
    /// </summary>
    public static class Engine
    {
        private const float FixedStep = 0.02f; // game seconds between FixedUpdate calls
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> _destroys = new List<KeyValuePair<Object, float>>();
        private static float _fixedTime;

        /// <summary>Receives each Debug line ("[warn] " and "[error] " prefixed); Console by default.</summary>
        public static Action<string> LogHandler = Console.WriteLine;

        /// <summary>Set once the game has called Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>The last URL the game asked to open (Application.OpenURL); the host clears it once opened.</summary>
        public static string LastOpenedUrl { get; set; }

        /// <summary>Runs count whole frames of deltaTime seconds each.</summary>
        public static void RunFrames(int count, float deltaTime = 1f / 30f)
        {
            for (int i = 0; i < count; i++)
            {
                Time.frameCount++;
                Time.unscaledDeltaTime = deltaTime;
                Time.deltaTime = deltaTime * Time.timeScale;
                Time.time += Time.deltaTime;
                Time.realtimeSinceStartup += deltaTime;
                SceneManager.Advance();
                RunStarts();
                Time.deltaTime = FixedStep;
                _fixedTime = Math.Max(_fixedTime, Time.time - 1f / 3f); // at most a third of a second of catch-up, like Unity
                for (; _fixedTime + FixedStep <= Time.time; _fixedTime += FixedStep) Broadcast("FixedUpdate", true);
                Time.deltaTime = deltaTime * Time.timeScale;
                Broadcast("Update", true);
                ResumeCoroutines(false);
                Broadcast("LateUpdate", true);
                Input.pressedKey = KeyCode.None;
                RunDestroys();
                ResumeCoroutines(true);
                _behaviours.RemoveAll(b => b._destroyed);
            }
        }

        /// <summary>Destroys everything (without messages) and clears scenes, time, coroutines and caches.</summary>
        public static void Reset()
        {
            GameObject.DropAll();
            _behaviours.Clear();
            _coroutines.Clear();
            _destroys.Clear();
            _fixedTime = 0f;
            Time.Reset();
            SceneManager.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            Application.systemLanguage = SystemLanguage.English;
            Input.mousePosition = Vector3.zero;
            Input.touches = new Touch[0];
            Input.pressedKey = KeyCode.None;
            QuitRequested = false;
            LastOpenedUrl = null;
        }

        /// <summary>Raises OnApplicationPause(paused) on every active script.</summary>
        public static void Pause(bool paused) { Broadcast("OnApplicationPause", false, paused); }

        /// <summary>Raises OnApplicationQuit on every active script.</summary>
        public static void Quit() { Broadcast("OnApplicationQuit", false); }

        internal static void Register(MonoBehaviour mb) { _behaviours.Add(mb); }

        private static void RunStarts()
        {
            for (int i = 0; i < _behaviours.Count; i++)
            {
                MonoBehaviour mb = _behaviours[i];
                if (!mb._startRan && !mb._destroyed && mb._awoken && mb.isActiveAndEnabled)
                {
                    mb._startRan = true;
                    mb.Send("Start");
                }
            }
        }

        private static void Broadcast(string message, bool startedOnly, params object[] args)
        {
            foreach (MonoBehaviour mb in _behaviours.ToArray())
                if (!mb._destroyed && mb._awoken && (!startedOnly || mb._startRan) && mb.isActiveAndEnabled) mb.Send(message, args);
        }

        internal static void ScheduleDestroy(Object obj, float time) { _destroys.Add(new KeyValuePair<Object, float>(obj, time)); }

        private static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> due in _destroys.ToArray())
            {
                if (due.Value > Time.time) continue;
                _destroys.Remove(due);
                Object.DestroyImmediate(due.Key);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (owner._gameObject._template || !owner._gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c._owner = owner;
            c._root = routine;
            c._method = method;
            c._stack.Push(routine);
            _coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (Coroutine c in _coroutines.FindAll(match)) c._done = true;
            _coroutines.RemoveAll(match);
        }

        /// <summary>
        /// Resumes the coroutines whose wait is over: the frame's pass or its end-of-frame pass. A
        /// coroutine whose object was destroyed or deactivated stops, as in Unity.
        /// </summary>
        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in _coroutines.ToArray())
                if (c._owner == null || !c._owner.gameObject.activeInHierarchy) StopCoroutines(x => x == c);
                else if (!c._done && c.Ready(endOfFrame)) Step(c);
        }

        /// <summary>Runs a coroutine until its next wait; a yielded IEnumerator runs inside it first.</summary>
        private static void Step(Coroutine c)
        {
            while (!c._done)
            {
                if (c._stack.Count == 0) { Finish(c); return; }
                IEnumerator e = c._stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Finish(c); return; }
                if (c._done) return;
                if (!more) { c._stack.Pop(); continue; }
                IEnumerator inner = e.Current as IEnumerator;
                if (inner != null) { c._stack.Push(inner); continue; }
                c.Wait(e.Current);
                return;
            }
        }

        /// <summary>Ends a coroutine; the coroutines that yielded it resume at once.</summary>
        private static void Finish(Coroutine c)
        {
            c._done = true;
            _coroutines.Remove(c);
            foreach (Coroutine waiting in _coroutines.FindAll(w => w._wait == c)) Step(waiting);
        }
    }

    /// <summary>Base of the values a coroutine can yield to wait.</summary>
    public class YieldInstruction
    {
    }

    /// <summary>Waits the given seconds of game time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    /// <summary>Waits for the end of the current frame.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>A running coroutine; yielding it waits until it ends.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal IEnumerator _root;
        internal string _method;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal bool _done;
        internal object _wait;
        private int _frame;
        private float _until;

        internal void Wait(object instruction)
        {
            _wait = instruction;
            _frame = Time.frameCount;
            WaitForSeconds seconds = instruction as WaitForSeconds;
            if (seconds != null) _until = Time.time + seconds._seconds;
        }

        internal bool Ready(bool endOfFrame)
        {
            if (_wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            Coroutine other = _wait as Coroutine;
            if (other != null) return other._done;
            AsyncOperation op = _wait as AsyncOperation;
            if (op != null) return op.isDone;
            return Time.frameCount > _frame && (!(_wait is WaitForSeconds) || Time.time >= _until);
        }
    }

    /// <summary>A background operation (a scene load) that a coroutine can poll or yield.</summary>
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>When false, a scene load stops at progress 0.9 until set back to true.</summary>
        public bool allowSceneActivation = true;

        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    /// <summary>Frame timing, advanced by Engine.RunFrames (real time follows the frames too).</summary>
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale = 1f;
        internal static float _levelLoadTime;

        public static float timeSinceLevelLoad { get { return time - _levelLoadTime; } }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = _levelLoadTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}
