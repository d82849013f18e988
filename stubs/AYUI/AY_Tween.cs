// Stand-in for the maker's tween library (iTween style): a component on the target that
// interpolates once per frame with easing, then sends its oncomplete message and removes itself.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AY_Tween : MonoBehaviour
{
	public enum EaseType { linear, easeInCubic, easeInSine, easeOutSine, easeInCirc, easeInBack, easeOutBack, easeOutExpo }

	enum Kind { Move, Scale, Value, Color, Fade }

	Kind kind;
	Hashtable args;
	float elapsed, delay, time;
	EaseType ease;
	bool started, local;
	Vector3 from, to;

	public static Hashtable Hash(params object[] a)
	{
		var h = new Hashtable(StringComparer.OrdinalIgnoreCase);
		// An odd trailing key is dropped here; iTween's Hash reports an error instead.
		for (int i = 0; i + 1 < a.Length; i += 2) h[a[i]] = a[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Add(target, Kind.Move, args, false); }
	public static void MoveFrom(GameObject target, Hashtable args) { Add(target, Kind.Move, args, true); }
	public static void ScaleTo(GameObject target, Hashtable args) { Add(target, Kind.Scale, args, false); }
	public static void ValueTo(GameObject target, Hashtable args) { Add(target, Kind.Value, args, false); }
	public static void ColorTo(GameObject target, Hashtable args) { Add(target, Kind.Color, args, false); }
	public static void UGUIFadeTo(GameObject target, Hashtable args) { Add(target, Kind.Fade, args, false); }
	public static void UGUIFadeFrom(GameObject target, Hashtable args) { Add(target, Kind.Fade, args, true); }

	// A new tween replaces a running one of the same kind on the target.
	static void Add(GameObject target, Kind kind, Hashtable args, bool reverse)
	{
		foreach (var old in target.GetComponents<AY_Tween>())
			if (old.kind == kind) old.enabled = false;
		var h = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
		var t = target.AddComponent<AY_Tween>();
		t.kind = kind;
		t.args = h;
		t.time = F(h, "time", 1);
		t.delay = F(h, "delay", 0);
		t.local = h["islocal"] is bool b && b;
		object e = h["easetype"];
		t.ease = e == null ? EaseType.easeOutExpo : (EaseType)e;
		if (reverse)
		{
			// "From": the given values are where it starts; it goes back to the current state.
			Vector3 now = t.Read();
			t.Write(t.Target(now));
			t.started = true;
			t.from = t.Read();
			t.to = now;
		}
	}

	static float F(Hashtable h, string key, float dflt)
	{
		return h[key] == null ? dflt : Convert.ToSingle(h[key]);
	}

	CanvasGroup Group
	{
		get
		{
			var g = GetComponent<CanvasGroup>();
			return g != null ? g : gameObject.AddComponent<CanvasGroup>();
		}
	}

	Vector3 Read()
	{
		switch (kind)
		{
			case Kind.Move: return local ? transform.localPosition : transform.position;
			case Kind.Scale: return transform.localScale;
			case Kind.Color: var c = GetComponent<Graphic>().color; return new Vector3(c.a, 0, 0);
			case Kind.Fade: return new Vector3(Group.alpha, 0, 0);
			default: return new Vector3(F(args, "from", 0), 0, 0);
		}
	}

	void Write(Vector3 v)
	{
		switch (kind)
		{
			case Kind.Move: if (local) transform.localPosition = v; else transform.position = v; break;
			case Kind.Scale: transform.localScale = v; break;
			case Kind.Color:
				var g = GetComponent<Graphic>();
				var c = g.color;
				g.color = new Color(c.r, c.g, c.b, v.x);
				break;
			case Kind.Fade: Group.alpha = v.x; break;
			default:
				string m = args["onupdate"] as string;
				if (m != null) gameObject.SendMessage(m, v.x);
				break;
		}
	}

	// The end state: the keys given replace the matching parts of the current state.
	Vector3 Target(Vector3 v)
	{
		switch (kind)
		{
			case Kind.Move:
			// Only x and y are read; a "z" or "position" key is ignored here, unlike iTween.
			case Kind.Scale: return new Vector3(F(args, "x", v.x), F(args, "y", v.y), v.z);
			case Kind.Color: return new Vector3(F(args, "a", v.x), 0, 0);
			case Kind.Fade: return new Vector3(F(args, "alpha", v.x), 0, 0);
			default: return new Vector3(F(args, "to", 0), 0, 0);
		}
	}

	void Update()
	{
		// Always scaled time: an "ignoretimescale" key has no effect in this stub, unlike iTween.
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;
		if (!started)
		{
			started = true;
			from = Read();
			to = Target(from);
		}
		float t = time > 0 ? Mathf.Clamp01((elapsed - delay) / time) : 1;
		Write(from + (to - from) * Ease(ease, t));
		if (t < 1) return;
		enabled = false;
		string done = args["oncomplete"] as string;
		if (done != null)
			((args["oncompletetarget"] as GameObject) ?? gameObject).SendMessage(done, args["oncompleteparams"]);
	}

	// Stops for good when disabled or when its object is hidden.
	void OnDisable()
	{
		Destroy(this);
	}

	static float Ease(EaseType e, float t)
	{
		const float s = 1.70158f;
		float u = t - 1;
		switch (e)
		{
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeInSine: return 1 - Mathf.Cos(t * Mathf.PI / 2);
			case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2);
			case EaseType.easeInCirc: return 1 - Mathf.Sqrt(1 - t * t);
			case EaseType.easeInBack: return t * t * ((s + 1) * t - s);
			case EaseType.easeOutBack: return u * u * ((s + 1) * u + s) + 1;
			case EaseType.easeOutExpo: return t >= 1 ? 1 : 1 - Mathf.Pow(2, -10 * t);
			default: return t;
		}
	}
}
