// Stand-in for iTween (the tweening library): MoveTo moves an object to a position over the
// following frames, then calls its completion method and removes itself.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

/// <summary>A running tween on the object it is attached to.</summary>
public class iTween : MonoBehaviour
{
    public enum EaseType { linear }

    public enum LoopType { none }

    private Hashtable _args;
    private bool _isLocal;
    private bool _started;
    private float _delay;
    private float _duration;
    private float _elapsed;
    private Vector3 _from;
    private Vector3 _to;

    /// <summary>Builds the argument table from name, value pairs; names are not case sensitive.</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[((string)args[i]).ToLowerInvariant()] = args[i + 1];
        }
        return table;
    }

    /// <summary>
    /// Moves target to args["position"] (local when "islocal") over "time" seconds, or at "speed"
    /// units a second, after "delay" seconds; a tween already running on target is replaced.
    /// "oncomplete" names a method called on "oncompletetarget" (default: target) at the end.
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween running = target.GetComponent<iTween>();
        if (running != null)
        {
            Destroy(running);
        }
        iTween tween = target.AddComponent<iTween>();
        tween._args = args;
        tween._to = (Vector3)args["position"];
        tween._isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
        tween._delay = Number(args, "delay", 0f);
    }

    private static float Number(Hashtable args, string key, float fallback)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
    }

    private Vector3 Position
    {
        get { return _isLocal ? transform.localPosition : transform.position; }
        set
        {
            if (_isLocal)
            {
                transform.localPosition = value;
            }
            else
            {
                transform.position = value;
            }
        }
    }

    private void Update()
    {
        if (_args == null)
        {
            return;
        }
        if (!_started)
        {
            _delay -= Time.deltaTime;
            if (_delay > 0f)
            {
                return;
            }
            _started = true;
            _from = Position;
            Vector3 d = _to - _from;
            float distance = (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
            _duration = _args.ContainsKey("speed") ? distance / Number(_args, "speed", 1f) : Number(_args, "time", 1f);
        }
        _elapsed += Time.deltaTime;
        float t = _duration > 0f ? Math.Min(_elapsed / _duration, 1f) : 1f;
        Position = _from + (_to - _from) * t;
        if (t >= 1f)
        {
            Destroy(this);
            Complete();
        }
    }

    /// <summary>Calls the "oncomplete" method on the components of its target object.</summary>
    private void Complete()
    {
        string method = _args["oncomplete"] as string;
        if (method == null)
        {
            return;
        }
        GameObject target = _args["oncompletetarget"] as GameObject ?? gameObject;
        object parameter = _args["oncompleteparams"];
        foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
        {
            MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info != null)
            {
                info.Invoke(behaviour, info.GetParameters().Length == 0 ? null : new object[] { parameter });
            }
        }
    }
}
