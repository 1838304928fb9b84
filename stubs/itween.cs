// Replacement for the iTween plug-in: FadeTo, ScaleBy and MoveTo, run frame by frame over "time"
// seconds after "delay", then "oncomplete" is sent to the object. Parameter names in any case.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	string kind;
	Hashtable args;
	float delay, progress;
	bool begun;
	Vector3 from, to;

	public static Hashtable Hash(params object[] args) {
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i].ToString().ToLower()] = args[i + 1];
		return hash;
	}

	public static void FadeTo(GameObject target, Hashtable args) { launch(target, "fade", args); }
	public static void ScaleBy(GameObject target, Hashtable args) { launch(target, "scale", args); }
	public static void MoveTo(GameObject target, Hashtable args) { launch(target, "move", args); }

	static void launch(GameObject target, string kind, Hashtable args) {
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.delay = tween.get("delay", 0);
	}

	float get(string key, float fallback) { return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback; }

	void Update() {
		if (!begun) {
			delay -= Time.deltaTime;
			if (delay > 0) return;
			begin();
		}
		float time = get("time", 1);
		// Progress is linear here, where iTween eases with easeOutExpo by default; an "easetype"
		// argument is ignored.
		progress = time > 0 ? Math.Min(1, progress + Time.deltaTime / time) : 1;
		apply(Vector3.Lerp(from, to, progress));
		if (progress < 1) return;
		Destroy(this);
		if (args.ContainsKey("oncomplete")) gameObject.SendMessage((string)args["oncomplete"]);
	}

	void begin() {
		begun = true;
		if (kind == "move") {
			from = transform.position;
			to = new Vector3(get("x", from.x), get("y", from.y), get("z", from.z));
		} else if (kind == "scale") {
			from = transform.localScale;
			to = new Vector3(from.x * get("x", 1), from.y * get("y", 1), from.z * get("z", 1));
		} else {
			// Only this object's renderer fades; iTween's FadeTo also fades child objects unless
			// "includechildren" is false.
			from = new Vector3(renderer.material.color.a, 0, 0);
			to = new Vector3(get("alpha", from.x), 0, 0);
		}
	}

	void apply(Vector3 value) {
		if (kind == "move") transform.position = value;
		else if (kind == "scale") transform.localScale = value;
		else {
			Color c = renderer.material.color;
			c.a = value.x;
			renderer.material.color = c;
		}
	}
}
