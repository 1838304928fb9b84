// Stand-in for the Unity engine: objects, game objects, components, transforms and behaviours,
// with Unity's null rules. Only the members that the scripts and the host call.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

	public class Object {
		internal bool destroyed;
		string named;
		// A destroyed object's name can't be read, as in Unity.
		public virtual string name {
			get { if (gone) throw new MissingReferenceException("The object has been destroyed but you are still trying to access it."); return named; }
			set { named = value; }
		}
		internal virtual bool gone { get { return destroyed; } }

		// A destroyed object equals null and tests false, as in Unity.
		public static bool operator ==(Object a, Object b) {
			bool aNull = ReferenceEquals(a, null) || a.gone, bNull = ReferenceEquals(b, null) || b.gone;
			return (aNull || bNull) ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return this == o as Object; }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			// Any original other than a component or game object fails this cast here, while
			// Unity's Instantiate copies any Object.
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			GameObject copy = source.copy();
			copy.name = source.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			if (Engine.started) Engine.awake(copy);
			return original is Component ? copy.GetComponent(original.GetType()) : copy;
		}

		public static void Destroy(Object obj, float delay = 0) {
			if (obj != null) Engine.destroys.Add(new KeyValuePair<Object, double>(obj, Engine.now + delay));
		}

		public static void DestroyImmediate(Object obj) { Engine.remove(obj); }

		public static Object[] FindSceneObjectsOfType(Type type) {
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.scene.ToArray()) {
				if (type == typeof(GameObject)) found.Add(go);
				else foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			Array typed = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) typed.SetValue(found[i], i);
			return (Object[])typed;
		}
	}

	public class MissingReferenceException : Exception {
		public MissingReferenceException(string message) : base(message) { }
	}

	public sealed class GameObject : Object {
		public string tag = "Untagged";
		internal List<Component> components = new List<Component>();
		internal bool inScene = true;
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		public GameObject(string name) {
			this.name = name;
			transform = attach(new Transform());
			Engine.scene.Add(this);
		}

		internal T attach<T>(T c) where T : Component {
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		internal GameObject copy() {
			GameObject go = new GameObject(name);
			go.tag = tag;
			go.transform.position = transform.position;
			go.transform.localScale = transform.localScale;
			foreach (Component c in components) if (!(c is Transform)) go.attach(c.copy());
			foreach (Transform child in transform.children) child.gameObject.copy().transform.parent = go.transform;
			return go;
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public T GetComponent<T>() {
			foreach (Component c in components) if (c is T) return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type type) {
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponentInChildren<T>() {
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() {
			List<T> found = new List<T>();
			foreach (Component c in components) if (c is T) found.Add((T)(object)c);
			foreach (Transform child in transform.children) found.AddRange(child.gameObject.GetComponentsInChildren<T>());
			return found.ToArray();
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = attach(new T());
			if (Engine.started && inScene) Engine.call(c, "Awake");
			return c;
		}

		public void SendMessage(string method, object value = null) {
			foreach (Component c in components.ToArray()) if (c is MonoBehaviour && !c.gone) Engine.call(c, method, value);
		}

		/// <summary>
		/// Names are matched whole here; Unity's GameObject.Find also takes a slash-separated path
		/// and skips inactive objects.
		/// </summary>
		public static GameObject Find(string name) {
			foreach (GameObject go in Engine.scene) if (go.name == name) return go;
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		public static GameObject FindGameObjectWithTag(string tag) {
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>
		/// A tag that no object carries gives an empty array here; Unity throws when the tag isn't
		/// defined in its tag manager.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return Engine.scene.FindAll(go => go.tag == tag).ToArray();
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		internal override bool gone { get { return destroyed || gameObject.destroyed; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Collider collider { get { return gameObject.collider; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public Animation animation { get { return gameObject.animation; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public void SendMessage(string method, object value = null) { gameObject.SendMessage(method, value); }
		/// <summary>
		/// Every field is copied as it stands, so references to the original's own objects still
		/// point there; Unity's Instantiate points such references at the clone's counterparts.
		/// </summary>
		internal virtual Component copy() { return (Component)MemberwiseClone(); }
	}

	public class Transform : Component {
		Vector3 pos;
		Transform up;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localScale = Vector3.one;
		public Quaternion rotation = Quaternion.identity;

		// Children follow their parent.
		public Vector3 position {
			get { return pos; }
			set { shift(value - pos); }
		}

		void shift(Vector3 by) {
			pos += by;
			foreach (Transform child in children) child.shift(by);
		}

		// The world position is kept when the parent changes.
		public Transform parent {
			get { return up; }
			set {
				if (up != null) up.children.Remove(this);
				up = value;
				if (value != null) value.children.Add(this);
			}
		}

		/// <summary>
		/// Only direct children are searched, by exact name; Unity's Transform.Find also follows
		/// slash-separated paths.
		/// </summary>
		public Transform Find(string name) {
			foreach (Transform child in children) if (child.name == name) return child;
			return null;
		}

		/// <summary>
		/// Euler angles simply add up here with no wrap into 0 to 360, unlike Unity's eulerAngles.
		/// </summary>
		public void Rotate(float x, float y, float z) { rotation.eulerAngles += new Vector3(x, y, z); }

		// Rotation and scale are left out: the stand-in's bodies move at one speed all over.
		public Vector3 TransformPoint(Vector3 point) { return point + pos; }
	}

	public class MonoBehaviour : Component {
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.start(this, routine); }
	}

	public class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator body;
		internal double due;
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
