// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform and RectTransform, with only the members the game and its host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }
		internal bool destroyed;
		internal virtual bool gone => destroyed;

		// A destroyed object, or a component of one, equals null and is false, as in Unity.
		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.gone;
		public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
		public static bool operator !=(Object a, Object b) => !(a == b);
		internal Object Copy() => (Object)MemberwiseClone();

		public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);
		public static void DontDestroyOnLoad(Object target) => Engine.Root(target).scene = -1;
		public static T Instantiate<T>(T original) where T : Object => Engine.Instantiate(original, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Engine.Instantiate(original, position, rotation);
		/// <summary>
		/// Only components are searched in this stub, so typeof(GameObject) finds nothing, unlike
		/// Unity, which can also return game objects.
		/// </summary>
		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));

		public static Object[] FindObjectsOfType(Type type)
		{
			var found = Engine.Live().SelectMany(go => go.components).Where(type.IsInstanceOfType).ToArray();
			var result = Array.CreateInstance(type, found.Length);
			Array.Copy(found, result, found.Length);
			return (Object[])result;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true, prefab;
		internal int scene;
		public string tag = "Untagged";

		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			scene = Engine.sceneIndex;
			components.Add(Array.IndexOf(types, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
			components[0].gameObject = this;
			Engine.objects.Add(this);
			foreach (Type t in types.Where(t => t != typeof(RectTransform)))
				AddComponent(t);
		}

		public Transform transform => (Transform)components[0];
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value) => Engine.SetActive(this, value);
		public bool CompareTag(string t) => tag == t;

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			Engine.Added(c);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public T GetComponent<T>() => transform.GetComponent<T>();
		public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => transform.GetComponentsInChildren<T>();
		public void SendMessage(string method, SendMessageOptions options = SendMessageOptions.RequireReceiver) => Engine.Send(this, method, null, options, false);
		public void BroadcastMessage(string method, SendMessageOptions options = SendMessageOptions.RequireReceiver) => Engine.Send(this, method, null, options, true);

		public static GameObject FindGameObjectWithTag(string tag) => Engine.Live().FirstOrDefault(go => go.tag == tag);

		/// <summary>
		/// Finds an active object by name or by a path from a root; "Name[2]" takes the third of
		/// several siblings so named.
		/// </summary>
		public static GameObject Find(string path)
		{
			IEnumerable<Transform> level = Engine.Live().Where(go => go.transform.parent == null).Select(go => go.transform);
			Transform hit = null;
			foreach (string part in path.Split('/'))
			{
				// The "[n]" index is this stub's own syntax; Unity's Find has no such index.
				string[] p = part.TrimEnd(']').Split('[');
				hit = level.Where(t => t.name == p[0] && t.gameObject.activeInHierarchy).ElementAtOrDefault(p.Length > 1 ? int.Parse(p[1]) : 0);
				if (hit == null) return null;
				level = hit.children;
			}
			return hit.gameObject;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		internal bool awoken, started;
		internal override bool gone => destroyed || gameObject.destroyed;
		internal virtual void Fresh() { awoken = started = false; }

		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public bool CompareTag(string t) => gameObject.tag == t;

		public T GetComponent<T>() => gameObject.components.OfType<T>().FirstOrDefault();
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
				if (t.gameObject.activeInHierarchy && t.GetComponent<T>() is T found) return found;
			return default;
		}
		public T[] GetComponentsInChildren<T>() => Tree(transform).Where(t => t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
		static IEnumerable<Transform> Tree(Transform t) => new[] { t }.Concat(t.children.SelectMany(Tree));

		public void SendMessage(string method, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObject.SendMessage(method, options);
		public void BroadcastMessage(string method, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObject.BroadcastMessage(method, options);
	}

	public class Behaviour : Component
	{
		bool on = true;
		public bool enabled { get => on; set { if (on != value) { on = value; Engine.Enabled(this); } } }
	}

	public class Coroutine { }

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName, object value = null) => Engine.StartCoroutine(this, (IEnumerator)Engine.Call(this, methodName, value), methodName);
		public void StopCoroutine(string methodName) => Engine.routines.RemoveAll(r => r.owner == this && r.name == methodName);
		public void StopAllCoroutines() => Engine.routines.RemoveAll(r => r.owner == this);
		public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame { }

	public class Transform : Component
	{
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		internal override void Fresh() { base.Fresh(); children = new List<Transform>(); }

		public Transform parent { get => parentT; set => SetParent(value); }
		public Transform root => parent == null ? this : parent.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		/// <summary>
		/// Only direct children are matched by name in this stub, unlike Unity, whose
		/// Transform.Find also accepts a path such as "a/b".
		/// </summary>
		public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);
		public Quaternion rotation { get => localRotation; set => localRotation = value; }
		public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

		// Rotation is kept, not composed: positions follow the parents' positions and scales.
		public Vector3 position
		{
			get => parent == null ? localPosition : parent.TransformPoint(localPosition);
			set
			{
				Vector3 s = parent == null ? Vector3.one : parent.lossyScale, d = parent == null ? value : value - parent.position;
				localPosition = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
			}
		}

		public Vector3 TransformPoint(Vector3 p) => position + Vector3.Scale(lossyScale, p);

		public void SetParent(Transform p)
		{
			Vector3 keep = position;
			parentT?.children.Remove(this);
			parentT = p;
			p?.children.Add(this);
			position = keep;
		}

		public void SetAsLastSibling()
		{
			parentT?.children.Remove(this);
			parentT?.children.Add(this);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition, anchorMin, anchorMax, sizeDelta;
	}
}
