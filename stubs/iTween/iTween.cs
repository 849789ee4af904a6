// Replacement for iTween (a third-party tweening asset not in the repository): MoveTo, RotateTo and StopByName, each tween run by an iTween component on its target.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tween moves its target's position (MoveTo) or Euler rotation (RotateTo) from where it is when
/// the tween starts to the given value over "time" seconds (default 1), after "delay" seconds
/// (default 0), shaped by "easetype" (an EaseType or its name; default easeInOutCubic). "islocal"
/// works on localPosition / localEulerAngles; "name" lets StopByName stop it. A new tween replaces
/// a running one of the same kind on the target. Rotations take the shortest way round on each
/// axis.
/// </summary>
public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInOutCubic
	}

	enum Kind
	{
		Move,
		Rotate
	}

	static readonly List<iTween> running = new List<iTween>();

	private Kind kind;
	private string tweenName;
	private float duration;
	private float delay;
	private EaseType easeType;
	private bool isLocal;
	private Vector3 from;
	private Vector3 to;
	private float elapsed;
	private bool launched;
	private bool started;
	private bool stopped;

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Move, "position");
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Rotate, "rotation");
	}

	/// <summary>
	/// Stops every running tween with that name, where it is.
	/// </summary>
	public static void StopByName(string name)
	{
		// A tween whose object was destroyed before it woke up never got its OnDestroy.
		running.RemoveAll(tween => tween == null);
		foreach (iTween tween in running.ToArray())
		{
			if (tween.tweenName == name)
			{
				tween.Stop();
			}
		}
	}

	static void Launch(GameObject target, Hashtable args, Kind kind, string valueKey)
	{
		foreach (iTween other in target.GetComponents<iTween>())
		{
			if (!other.stopped && other.kind == kind)
			{
				other.Stop();
			}
		}

		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.tweenName = args.ContainsKey("name") ? (string)args["name"] : null;
		tween.duration = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1.0f;
		tween.delay = args.ContainsKey("delay") ? System.Convert.ToSingle(args["delay"]) : 0.0f;
		tween.isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
		tween.easeType = EaseType.easeInOutCubic;
		if (args.ContainsKey("easetype"))
		{
			object ease = args["easetype"];
			tween.easeType = ease is string ? (EaseType)System.Enum.Parse(typeof(EaseType), (string)ease, true) : (EaseType)ease;
		}
		object value = args[valueKey];
		tween.to = value is Transform ? (kind == Kind.Move ? ((Transform)value).position : ((Transform)value).eulerAngles) : (Vector3)value;
		tween.launched = true;
		running.Add(tween);
	}

	private void Update()
	{
		if (stopped)
		{
			return;
		}
		if (!launched)
		{
			// A copy made by Instantiate carries no tween.
			Stop();
			return;
		}
		elapsed += Time.deltaTime;
		if (elapsed < delay)
		{
			return;
		}
		if (!started)
		{
			started = true;
			from = Current;
			if (kind == Kind.Rotate)
			{
				// Shortest way round on each axis.
				to = new Vector3(from.x + Mathf.DeltaAngle(from.x, to.x), from.y + Mathf.DeltaAngle(from.y, to.y), from.z + Mathf.DeltaAngle(from.z, to.z));
			}
		}
		float t = duration > 0.0f ? Mathf.Clamp01((elapsed - delay) / duration) : 1.0f;
		Current = Vector3.LerpUnclamped(from, to, Ease(t));
		if (t >= 1.0f)
		{
			Stop();
		}
	}

	private void OnDestroy()
	{
		running.Remove(this);
	}

	private Vector3 Current
	{
		get
		{
			if (kind == Kind.Move)
			{
				return isLocal ? transform.localPosition : transform.position;
			}
			return isLocal ? transform.localEulerAngles : transform.eulerAngles;
		}
		set
		{
			if (kind == Kind.Move)
			{
				if (isLocal)
				{
					transform.localPosition = value;
				}
				else
				{
					transform.position = value;
				}
			}
			else if (isLocal)
			{
				transform.localEulerAngles = value;
			}
			else
			{
				transform.eulerAngles = value;
			}
		}
	}

	private float Ease(float t)
	{
		switch (easeType)
		{
			case EaseType.easeInOutCubic:
				return t < 0.5f ? 4.0f * t * t * t : 1.0f - Mathf.Pow(-2.0f * t + 2.0f, 3.0f) / 2.0f;
			default:
				return t;
		}
	}

	private void Stop()
	{
		stopped = true;
		running.Remove(this);
		Destroy(this);
	}
}
