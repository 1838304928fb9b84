// Stand-in for the Unity engine: renderers, sound, animation, text, the camera and a plain physics
// step on a top-down board (no gravity, no collision response, no renderer).
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public class Material {
		internal Dictionary<string, Color> colors = new Dictionary<string, Color>();
		internal Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return textures.TryGetValue("_MainTex", out Texture t) ? t : null; } set { SetTexture("_MainTex", value); } }
		public Color GetColor(string property) { return colors.TryGetValue(property, out Color c) ? c : Color.white; }
		public void SetColor(string property, Color color) { colors[property] = color; }
		public void SetTexture(string property, Texture texture) { textures[property] = texture; }
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material = new Material();
		internal bool seen;

		internal override Component copy() {
			Renderer r = (Renderer)base.copy();
			r.material = new Material { colors = new Dictionary<string, Color>(material.colors), textures = new Dictionary<string, Texture>(material.textures) };
			return r;
		}
	}

	public class TextMesh : Component {
		public string text = "";
	}

	public class AudioSource : Component {
		public float pitch = 1, volume = 1;
		public int plays;
		/// <summary>
		/// Play only counts the call in this stub, unlike Unity, which plays the clip.
		/// </summary>
		public void Play() { plays++; }
	}

	public static class AudioListener {
		public static bool pause;
	}

	public class AnimationState {
		public float time;
	}

	// Plays nothing: it remembers the clip last played.
	public class Animation : Component {
		public string clip = "default";
		public string played;
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public void Play() { played = clip; }
		public void Play(string name) { played = name; }
		/// <summary>
		/// Any name makes a new state here, unlike Unity, which gives null for a clip the animation
		/// doesn't have.
		/// </summary>
		public AnimationState this[string name] {
			get {
				if (!states.ContainsKey(name)) states[name] = new AnimationState();
				return states[name];
			}
		}

		internal override Component copy() {
			Animation a = (Animation)base.copy();
			a.states = new Dictionary<string, AnimationState>();
			return a;
		}
	}

	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 size = Vector3.one;
		internal Vector3 min { get { return transform.position - size / 2; } }
		internal Vector3 max { get { return transform.position + size / 2; } }
	}

	public class BoxCollider : Collider { }

	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component {
		public Vector3 velocity, angularVelocity;
		public float mass = 1;
		public bool useGravity = true, isKinematic, useConeFriction;

		/// <summary>
		/// Gives the linear velocity at any point, unlike Unity, which adds the part due to angular
		/// velocity.
		/// </summary>
		public Vector3 GetPointVelocity(Vector3 worldPoint) { return velocity; }

		// A push straight away from the centre, falling to nothing at the radius.
		public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier, ForceMode mode) {
			Vector3 away = transform.position - position;
			float distance = away.magnitude;
			if (distance > radius) return;
			Vector3 direction = distance > 0 ? away / distance : Vector3.up;
			// upwardsModifier and mode are ignored, so the push always changes velocity directly,
			// unlike Unity, which applies it according to the ForceMode and adds lift.
			velocity += direction * (force * (1 - distance / radius) / mass);
		}
	}

	public struct ContactPoint {
		public Vector3 normal;
	}

	public class Collision {
		public ContactPoint[] contacts;
		public Vector3 relativeVelocity;
	}

	public struct Ray {
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit {
		public Vector3 point;
		public Transform transform;
		public Collider collider;
	}

	// A top-down orthographic view of the board: screen x runs along board x, screen y along board z.
	public class Camera : Component {
		public float left = -3, right = 12, bottom = -1, top = 10;

		public static Camera main {
			get {
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go != null ? go.GetComponent<Camera>() : null;
			}
		}

		public Ray ScreenPointToRay(Vector3 position) {
			float x = left + position.x / Screen.width * (right - left);
			float z = bottom + position.y / Screen.height * (top - bottom);
			return new Ray(new Vector3(x, 1000, z), new Vector3(0, -1, 0));
		}

		public Vector3 WorldToScreenPoint(Vector3 position) {
			return new Vector3((position.x - left) / (right - left) * Screen.width, (position.z - bottom) / (top - bottom) * Screen.height, 0);
		}

		internal bool sees(Vector3 p) { return p.x >= left && p.x <= right && p.z >= bottom && p.z <= top; }
	}

	public static class Physics {
		// Sliding friction: speed lost each second.
		public static float friction = 20;
		internal static HashSet<KeyValuePair<Collider, Collider>> pairs = new HashSet<KeyValuePair<Collider, Collider>>();

		// The nearest enabled collider box under a ray straight down.
		public static bool Raycast(Ray ray, out RaycastHit hit) {
			hit = new RaycastHit();
			foreach (Collider c in Engine.live<Collider>()) {
				Vector3 lo = c.min, hi = c.max;
				// Only the ray's origin counts, so the hit is the box under that point whatever
				// the direction, unlike Unity, which casts along the direction.
				if (!c.enabled || ray.origin.x < lo.x || ray.origin.x > hi.x || ray.origin.z < lo.z || ray.origin.z > hi.z) continue;
				if (hi.y <= ray.origin.y && (hit.collider == null || hi.y > hit.point.y)) {
					hit.point = new Vector3(ray.origin.x, hi.y, ray.origin.z);
					hit.collider = c;
					hit.transform = c.transform;
				}
			}
			return hit.collider != null;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) {
			return Engine.live<Collider>().FindAll(c => c.enabled && (closest(c, position) - position).magnitude <= radius).ToArray();
		}

		static Vector3 closest(Collider c, Vector3 p) {
			Vector3 lo = c.min, hi = c.max;
			return new Vector3(Math.Max(lo.x, Math.Min(p.x, hi.x)), Math.Max(lo.y, Math.Min(p.y, hi.y)), Math.Max(lo.z, Math.Min(p.z, hi.z)));
		}

		static bool overlap(Collider a, Collider b) {
			Vector3 alo = a.min, ahi = a.max, blo = b.min, bhi = b.max;
			return alo.x < bhi.x && blo.x < ahi.x && alo.y < bhi.y && blo.y < ahi.y && alo.z < bhi.z && blo.z < ahi.z;
		}

		// Bodies slide by their velocity across the board, which stops motion into it, and slow to rest.
		internal static void step(float dt) {
			List<Collider> colliders = Engine.live<Collider>();
			foreach (Rigidbody body in Engine.live<Rigidbody>()) {
				if (body.isKinematic || body.gone) continue;
				Vector3 v = new Vector3(body.velocity.x, 0, body.velocity.z);
				body.velocity = v;
				float speed = v.magnitude;
				if (speed <= 0) continue;
				Vector3 move = v * dt;
				int parts = Math.Max(1, (int)Math.Ceiling(move.magnitude / 0.2f));
				for (int i = 0; i < parts && !body.gone; i++) {
					body.transform.position += move / parts;
					touch(body, colliders);
				}
				body.velocity = v * (Math.Max(0, speed - friction * dt) / speed);
			}
			Camera cam = Camera.main;
			if (cam == null) return;
			foreach (Renderer r in Engine.live<Renderer>()) {
				bool seen = cam.sees(r.transform.position);
				if (r.seen && !seen) r.gameObject.SendMessage("OnBecameInvisible");
				r.seen = seen;
			}
		}

		// Two colliders that begin to overlap get OnTriggerEnter or OnCollisionEnter.
		static void touch(Rigidbody body, List<Collider> colliders) {
			Collider mine = body.collider;
			if (mine == null || !mine.enabled) return;
			foreach (Collider other in colliders) {
				if (other.gameObject == body.gameObject || other.gone || mine.gone || !other.enabled) continue;
				KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(mine, other), back = new KeyValuePair<Collider, Collider>(other, mine);
				if (!overlap(mine, other)) {
					pairs.Remove(pair);
					pairs.Remove(back);
				} else if (pairs.Add(pair) && pairs.Add(back)) {
					if (mine.isTrigger || other.isTrigger) {
						mine.gameObject.SendMessage("OnTriggerEnter", other);
						other.gameObject.SendMessage("OnTriggerEnter", mine);
					} else {
						mine.gameObject.SendMessage("OnCollisionEnter", hit(mine, other));
						other.gameObject.SendMessage("OnCollisionEnter", hit(other, mine));
					}
				}
			}
		}

		static Collision hit(Collider self, Collider other) {
			Vector3 mineV = self.rigidbody != null ? self.rigidbody.velocity : Vector3.zero, otherV = other.rigidbody != null ? other.rigidbody.velocity : Vector3.zero;
			ContactPoint contact = new ContactPoint { normal = (self.transform.position - other.transform.position).normalized };
			return new Collision { contacts = new[] { contact }, relativeVelocity = otherV - mineV };
		}
	}
}
