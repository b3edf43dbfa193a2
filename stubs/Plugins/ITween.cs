// Stand-in for the iTween plug-in: each tween applies its end value at once; its oncomplete
// message (with oncompleteparams) goes to its oncompletetarget, the tweened object unless set,
// once the tween's delay and time have passed, as iTween does. A new tween of the same kind on an
// object replaces the running one when their arguments differ; when they are the same, the new one
// is dropped and the running one kept; a finished tween is no longer running. Nothing is animated
// in between.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInOutQuad,
		easeOutBack,
		easeInBack,
		easeOutBounce,
		easeInOutSine,
		spring,
		punch
	}

	public enum LoopType
	{
		none,
		loop,
		pingPong
	}

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			h[args[i]] = args[i + 1];
		return h;
	}

	static Vector3 Vector(Hashtable args, string key, Vector3 current)
	{
		if (args.Contains(key))
			return args[key] is Transform ? ((Transform)args[key]).position : (Vector3)args[key];
		return new Vector3(Float(args, "x", current.x), Float(args, "y", current.y), Float(args, "z", current.z));
	}

	static float Float(Hashtable args, string key, float fallback) { return args.Contains(key) ? System.Convert.ToSingle(args[key]) : fallback; }

	float remaining;
	bool realTime;
	GameObject completeTarget;
	string completeMethod;
	object completeParams;

	string kind;
	Hashtable args;

	static bool Same(Hashtable a, Hashtable b)
	{
		if (a.Count != b.Count)
			return false;
		foreach (DictionaryEntry e in a)
			if (!b.Contains(e.Key) || !Equals(e.Value, b[e.Key]))
				return false;
		return true;
	}

	static void Complete(GameObject target, Hashtable args, [System.Runtime.CompilerServices.CallerMemberName] string kind = "")
	{
		foreach (iTween older in target.GetComponents<iTween>())
			if (older.kind == kind && older.enabled)
			{
				if (Same(older.args, args))
					return;
				DestroyImmediate(older);
			}
		if (args.Contains("onupdate") && args.Contains("to"))
			Send(args["onupdatetarget"] as GameObject ?? target, (string)args["onupdate"], args["to"]);
		if (!args.Contains("oncomplete"))
			return;
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.remaining = Float(args, "delay", 0) + Float(args, "time", 1);
		tween.realTime = args.Contains("ignoretimescale") && (bool)args["ignoretimescale"];
		tween.completeTarget = args["oncompletetarget"] as GameObject ?? target;
		tween.completeMethod = (string)args["oncomplete"];
		tween.completeParams = args["oncompleteparams"];
	}

	void Update()
	{
		remaining -= realTime ? Time.unscaledDeltaTime : Time.deltaTime;
		if (remaining > 0)
			return;
		enabled = false;
		Destroy(this);
		Send(completeTarget, completeMethod, completeParams);
	}

	static void Send(GameObject target, string method, object value)
	{
		if (target != null)
			target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		bool local = args.Contains("islocal") && (bool)args["islocal"];
		if (local)
			target.transform.localPosition = Vector(args, "position", target.transform.localPosition);
		else
			target.transform.position = Vector(args, "position", target.transform.position);
		Complete(target, args);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		target.transform.localScale = Vector(args, "scale", target.transform.localScale);
		Complete(target, args);
	}

	public static void FadeTo(GameObject target, Hashtable args)
	{
		float alpha = Float(args, "alpha", Float(args, "amount", 0));
		foreach (Renderer r in target.GetComponentsInChildren<Renderer>(true))
			if (r.material != null)
			{
				Color c = r.material.color;
				c.a = alpha;
				r.material.color = c;
			}
		Complete(target, args);
	}

	/// <summary>
	/// No alpha changes here. iTween sets the given alpha at once and then fades back to the
	/// original over time.
	/// </summary>
	public static void FadeFrom(GameObject target, Hashtable args) { Complete(target, args); }
	public static void ValueTo(GameObject target, Hashtable args) { Complete(target, args); }
	public static void ShakeScale(GameObject target, Hashtable args) { Complete(target, args); }
	/// <summary>
	/// This overload has an empty body here, so nothing happens and no completion is sent. iTween
	/// shakes the scale for the given time.
	/// </summary>
	public static void ShakeScale(GameObject target, Vector3 amount, float time) { }
	/// <summary>
	/// This has an empty body here. iTween punches the scale and then lets it settle back.
	/// </summary>
	public static void PunchScale(GameObject target, Vector3 amount, float time) { }
	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
			DestroyImmediate(tween);
	}

	/// <summary>
	/// This does nothing here, so the named tween keeps running. iTween stops the tweens that carry
	/// that name.
	/// </summary>
	public static void StopByName(GameObject target, string name) { }
}
