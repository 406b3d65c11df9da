// Replacement of the iTween plugin (not the plugin), written from the game's calls alone: each tween
// is a component on its target, so Stop and Destroy end it. The last frame gives the end value.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Each launch adds an iTween component that waits out its delay, then each frame sets a value from
/// its start plus an eased share of its amount. A non-looping tween removes itself on its last
/// frame and then sends oncomplete, while loops restart and ping-pong runs back.
/// </summary>
public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeOutQuad, easeOutBack, easeOutSine, easeInOutSine, spring }
	public enum LoopType { none, loop, pingPong }

	enum Kind { Value, Scale, Move, Rotate, Shake }

	Kind kind;
	Hashtable args;
	float time, delay, elapsed;
	bool running, backwards;
	EaseType ease;
	LoopType loop;
	Vector3 start, amount;

	public static Hashtable Hash(params object[] pairs)
	{
		var hash = new Hashtable();
		for (int i = 0; i + 1 < pairs.Length; i += 2) hash[pairs[i]] = pairs[i + 1];
		return hash;
	}

	/// <summary>Sends "onupdate" with the value from "from" to "to" each frame.</summary>
	public static void ValueTo(GameObject target, Hashtable args) => Launch(target, Kind.Value, args);
	public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, Kind.Scale, args);
	public static void MoveAdd(GameObject target, Hashtable args) => Launch(target, Kind.Move, args);
	public static void RotateAdd(GameObject target, Hashtable args) => Launch(target, Kind.Rotate, args);
	public static void ShakeRotation(GameObject target, Hashtable args) => Launch(target, Kind.Shake, args);

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>()) Destroy(tween);
	}

	static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.time = Number(args, "time", 1f);
		tween.delay = Number(args, "delay", 0f);
		// Only EaseType values are read here, so an ease given by name falls back to linear,
		// whereas the iTween plugin also accepts names as strings.
		tween.ease = args["easetype"] is EaseType e ? e : EaseType.linear;
		tween.loop = args["looptype"] is LoopType l ? l : LoopType.none;
	}

	static float Number(Hashtable args, string key, float fallback) => args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;

	void Update()
	{
		if (!running)
		{
			delay -= Time.deltaTime;
			if (delay > 0) return;
			Begin();
		}
		elapsed += Time.deltaTime;
		float p = Math.Min(elapsed / time, 1f);
		Apply(backwards ? 1f - p : p);
		if (p < 1f) return;
		if (loop == LoopType.none)
		{
			Destroy(this);
			if (args["oncomplete"] is string method) ((args["oncompletetarget"] as GameObject) ?? gameObject).SendMessage(method);
			return;
		}
		elapsed = 0;
		if (loop == LoopType.pingPong) backwards = !backwards;
	}

	void Begin()
	{
		running = true;
		Vector3 axes = new Vector3(Number(args, "x", 0), Number(args, "y", 0), Number(args, "z", 0));
		switch (kind)
		{
			case Kind.Value:
				start = new Vector3(Number(args, "from", 0), 0, 0);
				amount = new Vector3(Number(args, "to", 0) - start.x, 0, 0);
				break;
			case Kind.Scale:
				start = transform.localScale;
				amount = (Vector3)args["scale"] - start;
				break;
			case Kind.Move:
				start = Local ? transform.localPosition : transform.position;
				amount = axes;
				break;
			default:
				start = transform.localRotation.eulerAngles;
				amount = axes;
				break;
		}
	}

	bool Local => args["islocal"] is bool local && local;

	void Apply(float p)
	{
		float e = p >= 1f ? 1f : Ease(p);
		Vector3 value = start + amount * e;
		switch (kind)
		{
			case Kind.Value:
				if (args["onupdate"] is string method) gameObject.SendMessage(method, value.x);
				break;
			case Kind.Scale:
				transform.localScale = value;
				break;
			case Kind.Move:
				if (Local) transform.localPosition = value;
				else transform.position = value;
				break;
			case Kind.Rotate:
				transform.localRotation = Quaternion.Euler(value);
				break;
			case Kind.Shake:
				// A shake swings about its start, shrinking to nothing at the end.
				transform.localRotation = Quaternion.Euler(start + amount * ((1f - p) * Mathf.Sin(p * Mathf.PI * 8)));
				break;
		}
	}

	float Ease(float p)
	{
		switch (ease)
		{
			case EaseType.easeOutQuad: return -p * (p - 2);
			case EaseType.easeOutBack: p -= 1; return p * p * (2.70158f * p + 1.70158f) + 1;
			case EaseType.easeOutSine: return Mathf.Sin(p * Mathf.PI / 2);
			case EaseType.easeInOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * p) - 1);
			case EaseType.spring: return 1f - Mathf.Cos(p * Mathf.PI * 2.5f) * (1f - p) * (1f - p);
			default: return p;
		}
	}
}
