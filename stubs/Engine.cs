// Stand-in for the Unity engine: time, input, screen, camera, 2D physics, saved preferences,
// resources, and the device and renderer parts, which draw nothing and only record what was asked.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {

	public static class Time {
		/// <summary>
		/// A fixed sixtieth of a second in this stub, so Time.time moves forward by whole frames;
		/// in Unity deltaTime is the measured length of the last frame and varies.
		/// </summary>
		public static float deltaTime { get { return Host.deltaTime; } }
		public static int frameCount { get; internal set; }
		public static float time { get { return frameCount * Host.deltaTime; } }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

	public struct Touch {
		public TouchPhase phase;
		public Vector2 position;
	}

	public class Gyroscope {
		public bool enabled;
	}

	/// <summary>Set by the host before each frame.</summary>
	public static class Input {
		public static Vector3 mousePosition;
		public static bool mouseDown, mouseUp;
		public static Touch[] touches;
		public static Vector3 acceleration;
		public static DeviceOrientation deviceOrientation;
		public static Gyroscope gyro { get; private set; }

		/// <summary>
		/// Only button 0 is modelled, so any other button reads false here, while Unity also
		/// reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }

		// A phone held upright and still.
		internal static void Reset() {
			mouseDown = mouseUp = false;
			touches = new Touch[0];
			acceleration = new Vector3(0, -1, 0);
			deviceOrientation = DeviceOrientation.Portrait;
			gyro = new Gyroscope();
		}

		static Input() { Reset(); }
	}

	public static class Screen {
		public static int width = 720, height = 1280;
		public static int sleepTimeout;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public static class SystemInfo {
		public static bool supportsGyroscope;
	}

	/// <summary>An orthographic camera looking along +z.</summary>
	public class Camera : Behaviour {
		public float orthographicSize = 5, nearClipPlane = 0.3f, farClipPlane = 1000;

		public static Camera main { get { return GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>(); } }

		Vector3 half { get { return new Vector3(orthographicSize * Screen.width / Screen.height, orthographicSize, 0); } }

		public Vector3 ScreenToWorldPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3(c.x + (2 * p.x / Screen.width - 1) * half.x, c.y + (2 * p.y / Screen.height - 1) * half.y, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3(((p.x - c.x) / half.x + 1) * Screen.width / 2, ((p.y - c.y) / half.y + 1) * Screen.height / 2, p.z - c.z);
		}

		internal Plane[] Planes() {
			Vector3 c = transform.position;
			return new[] {
				new Plane(new Vector3(1, 0, 0), c - half), new Plane(new Vector3(-1, 0, 0), c + half),
				new Plane(new Vector3(0, 1, 0), c - half), new Plane(new Vector3(0, -1, 0), c + half),
				new Plane(new Vector3(0, 0, 1), c + new Vector3(0, 0, nearClipPlane)), new Plane(new Vector3(0, 0, -1), c + new Vector3(0, 0, farClipPlane)),
			};
		}
	}

	public static class GeometryUtility {
		public static Plane[] CalculateFrustumPlanes(Camera camera) { return camera.Planes(); }

		/// <summary>False when the box lies wholly on the outer side of any plane.</summary>
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds) {
			foreach (Plane p in planes) {
				Vector3 n = p.normal, e = bounds.extents;
				float reach = Math.Abs(n.x) * e.x + Math.Abs(n.y) * e.y + Math.Abs(n.z) * e.z;
				if (Vector3.Dot(n, bounds.center) + p.distance + reach < 0) return false;
			}
			return true;
		}
	}

	public class BoxCollider2D : Behaviour {
		public Vector2 size = new Vector2(1, 1);

		internal bool Contains(Vector2 point) {
			Vector3 c = transform.position, s = transform.lossyScale;
			return Math.Abs(point.x - c.x) <= Math.Abs(size.x * s.x) / 2 && Math.Abs(point.y - c.y) <= Math.Abs(size.y * s.y) / 2;
		}
	}

	public struct RaycastHit2D {
		public BoxCollider2D collider;
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider; }
	}

	public static class Physics2D {
		/// <summary>With a zero direction: the enabled collider of an active object whose box holds the point.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) {
			// The direction is ignored here: only a collider that holds the origin can be hit, and
			// of several the first made wins, whereas Unity casts along a non-zero direction and
			// returns the nearest hit.
			return new RaycastHit2D { collider = Host.Active<BoxCollider2D>().FirstOrDefault(c => c && c.enabled && c.Contains(origin)) };
		}
	}

	public static class PlayerPrefs {
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string file;

		public static int GetInt(string key) { return values.TryGetValue(key, out object v) && v is int i ? i : 0; }
		public static float GetFloat(string key) { return values.TryGetValue(key, out object v) && v is float f ? f : 0; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }

		/// <summary>Writes every value to the file the host named, one "key kind value" line each.</summary>
		public static void Save() {
			// Nothing is written unless Load has named a file, unlike Unity, which saves to the
			// platform's own store.
			if (file != null) File.WriteAllLines(file, values.Select(p => p.Key + "\t" + (p.Value is int ? "int" : "float") + "\t" + ((IFormattable)p.Value).ToString("R", CultureInfo.InvariantCulture)));
		}

		/// <summary>For the host: reads the values a previous run saved to this file (none if it is missing).</summary>
		public static void Load(string path) {
			file = path;
			values.Clear();
			if (!File.Exists(path)) return;
			foreach (string[] f in File.ReadAllLines(path).Select(l => l.Split('\t')).Where(f => f.Length == 3))
				values[f[0]] = f[1] == "int" ? int.Parse(f[2], CultureInfo.InvariantCulture) : (object)float.Parse(f[2], CultureInfo.InvariantCulture);
		}
	}

	public class TextAsset : Object {
		public string text;
	}

	public static class Resources {
		/// <summary>Where the build's Resources folder lies.</summary>
		public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		/// <summary>A prefab the host registered under that name, else a text file under Resources/, else null.</summary>
		public static Object Load(string path, Type systemTypeInstance) {
			if (Host.prefabs.TryGetValue(path, out Object prefab) && systemTypeInstance.IsInstanceOfType(prefab)) return prefab;
			// Only .xml and .txt files are found, where Unity also loads other text assets such as
			// .json and .csv.
			string file = new[] { ".xml", ".txt" }.Select(e => Path.Combine(root, path + e)).FirstOrDefault(File.Exists);
			if (file == null || !systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
			return new TextAsset { name = Path.GetFileNameWithoutExtension(file), text = File.ReadAllText(file) };
		}
	}

	public static class Application {
		public static void OpenURL(string url) { Host.urls.Add(url); }
	}

	public static class Debug {
		public static void LogError(object message) { Host.errors.Add(message == null ? "Null" : message.ToString()); }
	}

	public class AudioClip : Object {
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public void Play() { Host.sounds.Add(clip ? clip.name : "(no clip)"); }
	}

	/// <summary>A blank placeholder with a size; its bounds are centred on 0.</summary>
	public class Sprite : Object {
		public Bounds bounds;
		public Sprite(string name, float width, float height) { this.name = name; bounds = new Bounds(Vector3.zero, new Vector3(width, height, 0)); }
	}

	public class Material : Object {
		public Color color = Color.white;
		public Material() { }
		public Material(Material source) { color = source.color; }
	}

	public class Renderer : Behaviour {
		Material shared;
		public Material material { get { return shared ?? (shared = new Material()); } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;
		public string sortingLayerName = "Default";
		public int sortingOrder;

		// The sprite's size times the object's scale, at its position.
		public override Bounds bounds { get { return new Bounds(transform.position, sprite ? Vector3.Scale(sprite.bounds.size, transform.lossyScale) : Vector3.zero); } }
	}

	public enum TextureFormat { RGB24 }

	public class Texture : Object { }

	public class Texture2D : Texture {
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { }
		/// <summary>
		/// Empty in this stub: no pixels are copied, unlike Unity, which reads them from the active
		/// render target.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
	}

	public static class GUI {
		public static Color color;
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public class WaitForEndOfFrame { }

	public class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
