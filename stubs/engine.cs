// Stand-in for the Unity engine's player loop, for the host: it starts the scene and steps the
// frames (Update, coroutines, physics, OnGUI, due destroys). Messages are called by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {

	public static class Engine {
		public static float delta = 0.02f;
		internal static List<GameObject> scene = new List<GameObject>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
		internal static bool started;
		internal static long frame;
		internal static double now { get { return frame * (double)delta; } }
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		// An empty scene at time 0, with the engine's state as at launch.
		public static void Reset() {
			scene.Clear();
			routines.Clear();
			destroys.Clear();
			started = false;
			frame = 0;
			Random.generator = new System.Random(1);
			Input.reset();
			Physics.pairs.Clear();
			AudioListener.pause = false;
			Screen.showCursor = true;
			Screen.orientation = ScreenOrientation.Unknown;
			PlayerPrefs.loadedFrom = null;
			Application.internetReachability = NetworkReachability.NotReachable;
		}

		// Prefabs are kept out of the scene: Find and FindSceneObjectsOfType don't see them.
		public static GameObject Prefab(GameObject go) {
			go.inScene = false;
			scene.Remove(go);
			foreach (Transform child in go.transform.children) Prefab(child.gameObject);
			return go;
		}

		// Awake on every behaviour already added, in order; from now on new ones wake at once.
		public static void Start() {
			started = true;
			foreach (GameObject go in scene.ToArray()) foreach (Component c in go.components.ToArray()) call(c, "Awake");
		}

		public static void Step() {
			frame++;
			Input.next();
			foreach (MonoBehaviour m in live<MonoBehaviour>()) if (!m.gone) call(m, "Update");
			foreach (Coroutine r in routines.ToArray()) {
				if (r.owner.gone) routines.Remove(r);
				else if (now >= r.due - 1e-6 && !advance(r)) routines.Remove(r);
			}
			Physics.step(delta);
			GUI.drawn.Clear();
			foreach (MonoBehaviour m in live<MonoBehaviour>()) if (!m.gone) call(m, "OnGUI");
			foreach (KeyValuePair<Object, double> d in destroys.ToArray()) {
				if (now >= d.Value - 1e-6) {
					destroys.Remove(d);
					remove(d.Key);
				}
			}
		}

		public static void Run(float seconds) {
			for (int i = 0; i < Math.Round(seconds / delta); i++) Step();
		}

		// Sends a message to every live behaviour, as the engine does on quitting.
		public static void Broadcast(string method) {
			foreach (MonoBehaviour m in live<MonoBehaviour>()) call(m, method);
		}

		// The components of type T on the scene's live objects.
		internal static List<T> live<T>() where T : Component {
			List<T> all = new List<T>();
			foreach (GameObject go in scene) foreach (Component c in go.components) if (c is T) all.Add((T)c);
			return all;
		}

		internal static void awake(GameObject go) {
			foreach (Component c in go.components.ToArray()) call(c, "Awake");
			foreach (Transform child in go.transform.children.ToArray()) awake(child.gameObject);
		}

		internal static void call(Component c, string method, object value = null) {
			string key = c.GetType().FullName + "." + method;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m)) {
				m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				methods[key] = m;
			}
			if (m == null) return;
			try {
				m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { value });
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		// The first part runs at once; the rest after each wait.
		internal static Coroutine start(MonoBehaviour owner, IEnumerator body) {
			Coroutine r = new Coroutine { owner = owner, body = body };
			if (advance(r)) routines.Add(r);
			return r;
		}

		static bool advance(Coroutine r) {
			if (!r.body.MoveNext()) return false;
			WaitForSeconds wait = r.body.Current as WaitForSeconds;
			r.due = now + (wait != null ? wait.seconds : delta / 2);
			return true;
		}

		internal static void remove(Object obj) {
			if (obj == null) return;
			GameObject go = obj as GameObject;
			if (go == null) {
				Component c = (Component)obj;
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			foreach (Transform child in go.transform.children.ToArray()) remove(child.gameObject);
			go.transform.parent = null;
			go.destroyed = true;
			scene.Remove(go);
		}
	}
}
