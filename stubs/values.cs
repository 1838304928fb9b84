// Stand-in for the Unity engine: vectors, colours, time, random numbers, input, screen, GUI,
// player prefs and application. Only the members that the scripts and the host call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine {

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }
		public Vector3 normalized { get { float m = magnitude; return m > 0 ? this / m : zero; } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Math.Max(0, Math.Min(1, t)); }
		/// <summary>
		/// Up to two decimals without trailing zeros; Unity prints a fixed number of decimals, so
		/// its text for the same vector differs.
		/// </summary>
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z); }
	}

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
	}

	public struct Quaternion {
		public Vector3 eulerAngles;
		public static Quaternion identity { get { return new Quaternion(); } }
		public static Quaternion Euler(float x, float y, float z) { return new Quaternion { eulerAngles = new Vector3(x, y, z) }; }
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color clear { get { return new Color(0, 0, 0, 0); } }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf {
		public static float Abs(float f) { return Math.Abs(f); }
	}

	public static class Time {
		public static float time { get { return (float)Engine.now; } }
		public static float fixedTime { get { return (float)Engine.now; } }
		public static float deltaTime { get { return Engine.delta; } }
	}

	public static class Random {
		/// <summary>
		/// The fixed seed makes every run draw the same numbers; Unity seeds its generator
		/// differently on each run.
		/// </summary>
		internal static System.Random generator = new System.Random(1);
		public static float value { get { return (float)generator.NextDouble(); } }
		// The upper bound is left out.
		public static int Range(int min, int max) { return generator.Next(min, max); }
		/// <summary>
		/// Max is never reached because value stays below 1; Unity's float Range includes max.
		/// </summary>
		public static float Range(float min, float max) { return min + value * (max - min); }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { None, LeftShift, LeftControl }
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public struct Touch {
		public TouchPhase phase;
		public Vector2 position;
	}

	// The host sets touches and keys for the next frame; the orientation and mouse stay as set.
	public static class Input {
		public static Touch[] touches { get; private set; }
		public static DeviceOrientation deviceOrientation;
		public static Vector3 mousePosition;
		static List<Touch> nextTouches = new List<Touch>();
		static Dictionary<KeyCode, bool> keys = new Dictionary<KeyCode, bool>(), nextKeys = new Dictionary<KeyCode, bool>();

		public static void Touch(Vector2 position, TouchPhase phase) { nextTouches.Add(new Touch { position = position, phase = phase }); }
		public static void Key(KeyCode key, bool down) { nextKeys[key] = down; }
		public static bool GetKeyDown(KeyCode key) { bool down; return keys.TryGetValue(key, out down) && down; }
		public static bool GetKeyUp(KeyCode key) { bool down; return keys.TryGetValue(key, out down) && !down; }

		internal static void next() {
			touches = nextTouches.ToArray();
			nextTouches.Clear();
			keys = nextKeys;
			nextKeys = new Dictionary<KeyCode, bool>();
		}

		internal static void reset() {
			nextTouches.Clear();
			nextKeys.Clear();
			next();
			deviceOrientation = DeviceOrientation.Unknown;
			mousePosition = Vector3.zero;
		}
	}

	public static class Screen {
		public static bool showCursor = true;
		public static ScreenOrientation orientation;
		public static int width = 1500;
		public static int height = 1100;
	}

	public static class SystemInfo {
		public static string deviceModel = "stand-in device";
	}

	public static class GUI {
		public static List<KeyValuePair<Rect, Texture>> drawn = new List<KeyValuePair<Rect, Texture>>();
		public static void DrawTexture(Rect position, Texture image) { drawn.Add(new KeyValuePair<Rect, Texture>(position, image)); }
	}

	public class Texture : Object { }

	public class Texture2D : Texture {
		public Texture2D(int width, int height) { }
	}

	public static class Resources {
		// The art isn't here: a blank texture of that name.
		public static Object Load(string path) { return new Texture2D(1, 1) { name = path }; }
	}

	public static class Application {
		public static string dataPath = ".";
		public static NetworkReachability internetReachability;
		public static void OpenURL(string url) { Console.WriteLine("open " + url); }
	}

	// Kept in a file in the data folder, so that they survive a restart.
	public static class PlayerPrefs {
		internal static string loadedFrom;
		static SortedDictionary<string, string> values = new SortedDictionary<string, string>();

		public static SortedDictionary<string, string> all() {
			string file = Application.dataPath + "/prefs.txt";
			if (loadedFrom != file) {
				loadedFrom = file;
				values.Clear();
				if (File.Exists(file)) foreach (string line in File.ReadAllLines(file)) {
					string[] pair = line.Split('\t');
					values[pair[0]] = pair[1];
				}
			}
			return values;
		}

		static void save() {
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> pair in all()) lines.Add(pair.Key + "\t" + pair.Value);
			File.WriteAllLines(loadedFrom, lines);
		}

		/// <summary>
		/// Ints are kept as text, so GetString on an int key gives its digits; Unity keeps the
		/// types apart and returns the default.
		/// </summary>
		public static int GetInt(string key) { string v; return all().TryGetValue(key, out v) && int.TryParse(v, out int i) ? i : 0; }
		public static string GetString(string key) { string v; return all().TryGetValue(key, out v) ? v : ""; }
		public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
		/// <summary>
		/// Each set rewrites the whole file at once; Unity holds changes until PlayerPrefs.Save or
		/// quit.
		/// </summary>
		public static void SetString(string key, string value) { all()[key] = value; save(); }
		public static void DeleteAll() { all().Clear(); save(); }
	}
}
