// Small working replacement for the iTween tweening plug-in: each tween is a component on its target that moves,
// scales or shakes it frame by frame with linear easing, then sends oncomplete with oncompleteparams to the
// target. The arguments are read when the tween is called.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeInQuad,
        easeOutSine,
        easeOutBack
    }

    public enum LoopType
    {
        none,
        pingPong
    }

    private enum Kind
    {
        Move,
        Scale,
        Shake
    }

    private Kind _kind;
    private string _name;
    private Vector3 _from;
    private Vector3 _to;
    private bool _moveX;
    private bool _moveY;
    private float _time;
    private float _elapsed;
    private LoopType _loopType;
    private string _onComplete;
    private object _onCompleteParams;

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Vector3 from = target.transform.position;
        Vector3 to = new Vector3(Arg(args, "x", from.x), Arg(args, "y", from.y), from.z);
        Launch(target, args, Kind.Move, from, to);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Scale, target.transform.localScale, (Vector3)args["scale"]);
    }

    // Shakes the scale by up to the given amount on each axis, less and less, and ends where it started.
    public static void ShakeScale(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Shake, target.transform.localScale, new Vector3(Arg(args, "x", 0f), Arg(args, "y", 0f), 0f));
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>()) Destroy(tween);
    }

    public static void StopByName(GameObject target, string name)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            if (tween._name == name) Destroy(tween);
        }
    }

    private static void Launch(GameObject target, Hashtable args, Kind kind, Vector3 from, Vector3 to)
    {
        bool moveX = kind != Kind.Move || args.Contains("x");
        bool moveY = kind != Kind.Move || args.Contains("y");

        // A new tween of the same kind over the same axes takes the place of the older one.
        foreach (iTween old in target.GetComponents<iTween>())
        {
            if (old._kind == kind && old._moveX == moveX && old._moveY == moveY) Destroy(old);
        }

        iTween tween = target.AddComponent<iTween>();
        tween._kind = kind;
        tween._name = args["name"] as string;
        tween._from = from;
        tween._to = to;
        tween._moveX = moveX;
        tween._moveY = moveY;
        Vector3 path = to - from;
        float distance = (float)Math.Sqrt(path.x * path.x + path.y * path.y + path.z * path.z);
        tween._time = args.Contains("speed") ? distance / Arg(args, "speed", 1f) : Arg(args, "time", 1f);
        tween._loopType = args.Contains("looptype") ? (LoopType)args["looptype"] : LoopType.none;
        tween._onComplete = args["oncomplete"] as string;
        tween._onCompleteParams = args["oncompleteparams"];
    }

    private static float Arg(Hashtable args, string key, float fallback)
    {
        return args.Contains(key) ? Convert.ToSingle(args[key]) : fallback;
    }

    private void Update()
    {
        _elapsed += Time.deltaTime;
        float t = (_time > 0f) ? Mathf.Min(1f, _elapsed / _time) : 1f;

        if (_kind == Kind.Shake)
        {
            Vector3 shake = new Vector3(UnityEngine.Random.Range(-_to.x, _to.x), UnityEngine.Random.Range(-_to.y, _to.y), 0f);
            transform.localScale = _from + shake * (1f - t);
        }
        else if (_kind == Kind.Scale)
        {
            transform.localScale = _from + (_to - _from) * t;
        }
        else
        {
            Vector3 at = _from + (_to - _from) * t;
            Vector3 position = transform.position;
            transform.position = new Vector3(_moveX ? at.x : position.x, _moveY ? at.y : position.y, position.z);
        }

        if (t < 1f)
        {
            return;
        }

        if (_loopType == LoopType.pingPong)
        {
            Vector3 from = _from;
            _from = _to;
            _to = from;
            _elapsed = 0f;
            return;
        }

        Destroy(this);

        if (_onComplete != null)
        {
            gameObject.SendMessage(_onComplete, _onCompleteParams);
        }
    }
}
