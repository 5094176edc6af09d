// Stand-in for the Unity engine (it cannot run here): objects, components and the hierarchy.
// Lifecycle calls, coroutines and the frame loop are in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public class Object {
		public string name;
		internal bool destroyed;

		// A destroyed object compares equal to null and reads false, as in the engine.
		public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b) { return a ? ReferenceEquals(a, b) : !(bool)b; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object other && this == other; }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static Object Instantiate(Object original) { return Host.Clone(original, null); }
		/// <summary>
		/// The rotation is ignored, since no object here rotates.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Host.Clone(original, position); }
		public static void Destroy(Object obj) { Host.Destroy(obj); }
		/// <summary>
		/// Does nothing in this stub, whereas Unity keeps the object alive when a new scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, asset;
		public string tag = "Untagged";
		public Transform transform { get; }

		public GameObject(string name) {
			this.name = name;
			transform = Attach(new Transform());
			Host.objects.Add(this);
		}

		internal T Attach<T>(T c) where T : Component {
			c.go = this;
			components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = Attach(new T());
			if (activeInHierarchy) Host.Wake(this);
			return c;
		}

		public T GetComponent<T>() { return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>() {
			var found = new List<T>();
			if (activeInHierarchy) {
				found.AddRange(components.Where(c => !c.destroyed).OfType<T>());
				foreach (Transform child in transform.children) found.AddRange(child.gameObject.GetComponentsInChildren<T>());
			}
			return found.ToArray();
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && !asset && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value) {
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy) Host.Activated(this, !was);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		/// <summary>
		/// The options are ignored: a missing receiver passes silently even with RequireReceiver,
		/// where Unity logs an error.
		/// </summary>
		public void SendMessage(string methodName, SendMessageOptions options) {
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) Host.Call(b, methodName);
		}

		public static GameObject FindGameObjectWithTag(string tag) {
			return Host.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Component : Object {
		internal GameObject go;
		internal bool awoken, started, live;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public Renderer renderer { get { return go.renderer; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		public void StartCoroutine(IEnumerator routine) { Host.StartCoroutine(this, routine); }
		public void Invoke(string methodName, float time) { Host.invokes.Add(new Host.Pending { owner = this, method = methodName, time = Time.time + time }); }
		public void CancelInvoke(string methodName) { Host.invokes.RemoveAll(p => ReferenceEquals(p.owner, this) && p.method == methodName); }
	}

	/// <summary>Position and scale only: nothing in the game rotates.</summary>
	public class Transform : Component {
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);

		internal Vector3 lossyScale { get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); } }

		public Vector3 position {
			get { return parentT == null ? localPosition : parentT.position + Vector3.Scale(parentT.lossyScale, localPosition); }
			set { localPosition = parentT == null ? value : Vector3.Unscale(value - parentT.position, parentT.lossyScale); }
		}

		// Setting the parent keeps the world position.
		public Transform parent {
			get { return parentT; }
			set {
				Vector3 world = position;
				parentT?.children.Remove(this);
				parentT = value;
				value?.children.Add(this);
				position = world;
			}
		}

		public void Translate(float x, float y, float z) { position += new Vector3(x, y, z); }
	}
}
