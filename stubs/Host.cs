// Stand-in for the Unity engine: the player loop that runs the scripts' lifecycle one frame at a
// time, scene loading, cloning and destroying, coroutines and Invoke, and what the device and
// renderer stand-ins record for the host to print and tests to read.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {

	public static class Host {
		internal class Pending { public MonoBehaviour owner; public string method; public float time; }
		class Routine { public MonoBehaviour owner; public IEnumerator body; public int frame; public float until; public bool endOfFrame; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Pending> invokes = new List<Pending>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<GameObject> destroyed = new List<GameObject>();
		static bool loading;

		public const float deltaTime = 1f / 60f;
		public static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
		public static readonly List<string> urls = new List<string>(), sounds = new List<string>(), errors = new List<string>();
		public static int Routines { get { return routines.Count; } }

		/// <summary>Builds a scene without lifecycle calls, then wakes its active objects, as a scene load does.</summary>
		public static void LoadScene(Action build) {
			loading = true;
			try { build(); } finally { loading = false; }
			foreach (GameObject g in objects.ToArray()) if (g.activeInHierarchy) Wake(g);
		}

		/// <summary>Takes an object built in LoadScene out of the scene: it becomes an asset to clone.</summary>
		public static GameObject Prefab(GameObject g, string resourceName = null) {
			objects.Remove(g);
			g.asset = true;
			foreach (Transform child in g.transform.children) Prefab(child.gameObject);
			if (resourceName != null) prefabs[resourceName] = g;
			return g;
		}

		/// <summary>One frame: pending Starts, Update, coroutines and Invokes, OnGUI, end-of-frame coroutines, destroys.</summary>
		public static void Step() {
			Time.frameCount++;
			foreach (MonoBehaviour b in Active<MonoBehaviour>()) if (!b.started && Alive(b)) { b.started = true; Call(b, "Start"); }
			foreach (MonoBehaviour b in Active<MonoBehaviour>()) if (b.started && Alive(b)) Call(b, "Update");
			Resume(false);
			foreach (Pending p in invokes.Where(p => p.time <= Time.time + 1e-4f).ToArray()) {
				invokes.Remove(p);
				if (p.owner) Call(p.owner, p.method);
			}
			foreach (MonoBehaviour b in Active<MonoBehaviour>()) if (Alive(b)) Call(b, "OnGUI");
			Resume(true);
			Flush();
		}

		public static void ApplicationPause(bool paused) {
			foreach (MonoBehaviour b in Active<MonoBehaviour>()) if (Alive(b)) Call(b, "OnApplicationPause", paused);
		}

		/// <summary>Ends the scene and clears what it recorded, so that a new scene starts afresh.</summary>
		public static void Reset() {
			foreach (GameObject g in objects.ToArray()) Destroy(g);
			Flush();
			routines.Clear();
			invokes.Clear();
			prefabs.Clear();
			urls.Clear();
			sounds.Clear();
			errors.Clear();
			AndroidSocialGate.shares.Clear();
			Time.frameCount = 0;
			Input.Reset();
		}

		// The components of this kind on active objects, in the order the objects were made.
		internal static T[] Active<T>() {
			return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
		}


		static bool Alive(MonoBehaviour b) { return b && b.enabled && b.gameObject.activeInHierarchy; }

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Calls a script's method by name, as the engine does; an exception is logged and play goes on.</summary>
		internal static void Call(object target, string method, params object[] args) {
			var key = (target.GetType(), method);
			if (!methods.TryGetValue(key, out MethodInfo m)) {
				for (Type t = target.GetType(); m == null && t != null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
				methods[key] = m;
			}
			try { m?.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
		}

		internal static void Wake(GameObject g) {
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray()) {
				if (loading || !g.activeInHierarchy) return;
				if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
				if (b.enabled && !b.live && g.activeInHierarchy) { b.live = true; Call(b, "OnEnable"); }
			}
		}

		internal static void Activated(GameObject g, bool now) {
			if (g.activeInHierarchy != now) return;
			if (now) Wake(g);
			else foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>()) Disable(b);
			foreach (Transform child in g.transform.children.ToArray()) Activated(child.gameObject, now);
		}

		static void Disable(MonoBehaviour b) {
			routines.RemoveAll(r => ReferenceEquals(r.owner, b));
			if (b.live) { b.live = false; Call(b, "OnDisable"); }
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body) {
			var r = new Routine { owner = owner, body = body };
			if (Advance(r)) routines.Add(r);
		}

		// Runs a coroutine to its next yield; false when it has ended.
		static bool Advance(Routine r) {
			try { if (!r.body.MoveNext()) return false; }
			catch (Exception e) { Debug.LogError(e); return false; }
			r.frame = Time.frameCount;
			r.endOfFrame = r.body.Current is WaitForEndOfFrame;
			r.until = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
			return true;
		}

		static void Resume(bool endOfFrame) {
			foreach (Routine r in routines.ToArray()) {
				if (!routines.Contains(r) || r.endOfFrame != endOfFrame) continue;
				if (!endOfFrame && (r.frame >= Time.frameCount || r.until > Time.time + 1e-4f)) continue;
				routines.Remove(r);
				if (Alive(r.owner) && Advance(r)) routines.Add(r);
			}
		}

		internal static Object Clone(Object original, Vector3? position) {
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			bool was = loading;
			loading = true;
			GameObject copy = CloneTree(source, null, map);
			loading = was;
			// Field values are copied; references into the cloned tree point to the clones.
			foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
				for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						object v = f.GetValue(pair.Key);
						if (v is Object o && map.TryGetValue(o, out Object inTree)) v = inTree;
						else if (v is Material m) v = new Material(m);
						f.SetValue(pair.Value, v);
					}
			copy.transform.position = position ?? source.transform.position;
			if (copy.activeInHierarchy) Activated(copy, true);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map) {
			var g = new GameObject(source.name) { active = source.active, tag = source.tag };
			map[source] = g;
			map[source.transform] = g.transform;
			g.transform.parentT = parent;
			parent?.children.Add(g.transform);
			g.transform.localPosition = source.transform.localPosition;
			g.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components.Where(c => !(c is Transform)))
				map[c] = g.Attach((Component)RuntimeHelpers.GetUninitializedObject(c.GetType()));
			foreach (Transform child in source.transform.children) CloneTree(child.gameObject, g.transform, map);
			return g;
		}

		/// <summary>Marks an object and its children destroyed at once; OnDisable and OnDestroy follow at the frame's end.</summary>
		internal static void Destroy(Object obj) {
			if (!obj) return;
			obj.destroyed = true;
			if (obj is GameObject g) {
				destroyed.Add(g);
				foreach (Component c in g.components) c.destroyed = true;
				foreach (Transform child in g.transform.children) Destroy(child.gameObject);
			}
		}

		static void Flush() {
			foreach (GameObject g in destroyed.ToArray()) {
				foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>()) {
					Disable(b);
					if (b.awoken) Call(b, "OnDestroy");
				}
				invokes.RemoveAll(p => ReferenceEquals(p.owner.go, g));
				g.transform.parentT?.children.Remove(g.transform);
				objects.Remove(g);
			}
			destroyed.Clear();
		}
	}
}
