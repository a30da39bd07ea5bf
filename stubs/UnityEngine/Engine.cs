// Stand-in for the Unity player loop: the world of objects, scene loading, frames, messages,
// coroutines and Invoke, with Time, Input, Debug, Application, PlayerPrefs and SceneManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal static class Engine
	{
		internal class Routine { public MonoBehaviour owner; public IEnumerator it; public string name; public object wait; public float since; public int frame; }

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<(string name, Action build)> scenes = new List<(string, Action)>();
		internal static List<Routine> routines = new List<Routine>();
		internal static List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
		static List<(GameObject go, float at)> destroys = new List<(GameObject, float)>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static int sceneIndex, pendingScene = -1, frame;
		static bool loading;
		static float fixedTime;
		internal static Action<string> Log = Console.WriteLine;
		internal static bool quit;

		/// <summary>A new world: what an earlier one left is destroyed.</summary>
		internal static void Reset(string prefsPath)
		{
			foreach (GameObject go in objects) go.destroyed = true;
			objects.Clear(); scenes.Clear(); routines.Clear(); invokes.Clear(); destroys.Clear();
			sceneIndex = 0; pendingScene = -1; frame = 0; fixedTime = 0; quit = false;
			Time.timeScale = 1; Time.time = Time.unscaledTime = 0;
			Physics2D.gravity = new Vector2(0, -9.81f);
			Physics2D.ignored.Clear();
			Input.touches = new Touch[0];
			Input.next.Clear();
			Input.touchNext = false;
			CnControls.CnInputManager.axes.Clear();
			AppodealAds.Unity.Api.Appodeal.initialized = false;
			AppStore.paid = false;
			PlayerPrefs.Load(prefsPath);
		}

		internal static IEnumerable<GameObject> Live() => objects.Where(go => go.activeInHierarchy).ToList();
		internal static GameObject Root(Object o) => (o as GameObject ?? ((Component)o).gameObject).transform.root.gameObject;

		/// <summary>Objects made in build become the scene; prefabs are taken out of it.</summary>
		internal static void Load(int index)
		{
			foreach (GameObject go in objects.Where(g => g.transform.parent == null && g.scene != -1).ToList()) Remove(go);
			sceneIndex = index;
			loading = true;
			scenes[index].build();
			loading = false;
			foreach (GameObject go in objects.Where(g => g.transform.parent == null && g.scene == index).ToList()) Activate(go);
			foreach (Component c in Live().SelectMany(go => go.components).ToList()) Call(c, "OnLevelWasLoaded", index);
		}

		internal static void Prefab(GameObject go)
		{
			go.prefab = true;
			objects.Remove(go);
			foreach (Transform t in go.transform.children) Prefab(t.gameObject);
		}

		internal static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
		{
			GameObject src = original as GameObject ?? ((Component)(Object)original).gameObject;
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject go = Clone(src, map);
			go.name = src.name + "(Clone)";
			go.transform.parentT = null;
			foreach (Component c in map.Values.OfType<Component>())
				for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object value = f.GetValue(c);
						if (value is Object o && map.TryGetValue(o, out Object to)) f.SetValue(c, to);
						else if (value is Array a && !(c is Transform))
						{
							var copy = (Array)a.Clone();
							for (int i = 0; i < copy.Length; i++)
								if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object m)) copy.SetValue(m, i);
							f.SetValue(c, copy);
						}
					}
			if (position.HasValue) { go.transform.position = position.Value; go.transform.rotation = rotation.Value; }
			if (!loading) Activate(go);
			return original is GameObject ? (T)(Object)go : (T)map[original];
		}

		static GameObject Clone(GameObject src, Dictionary<Object, Object> map)
		{
			var go = (GameObject)src.Copy();
			map[src] = go;
			go.prefab = go.destroyed = false;
			go.scene = sceneIndex;
			go.components = new List<Component>();
			objects.Add(go);
			foreach (Component c in src.components)
			{
				var copy = (Component)c.Copy();
				copy.gameObject = go;
				copy.Fresh();
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.transform.children)
			{
				Transform t = Clone(child.gameObject, map).transform;
				t.parentT = go.transform;
				go.transform.children.Add(t);
			}
			return go;
		}

		/// <summary>Awake, then OnEnable, for each component of an object now active, then its children.</summary>
		static void Activate(GameObject go)
		{
			foreach (Component c in go.components.ToList())
			{
				if (!go.activeInHierarchy || go.prefab || go.destroyed) return;
				Wake(c);
			}
			foreach (Transform t in go.transform.children.ToList())
				if (t.gameObject.active) Activate(t.gameObject);
		}

		static void Wake(Component c)
		{
			if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
			if (c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy) Call(c, "OnEnable");
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToList())
				if (c.awoken && c is Behaviour b && b.enabled) Call(c, "OnDisable");
			foreach (Transform t in go.transform.children.ToList())
				if (t.gameObject.active) Deactivate(t.gameObject);
		}

		static bool Ready(GameObject go) => !loading && !go.prefab && !go.destroyed && objects.Contains(go);

		internal static void SetActive(GameObject go, bool value)
		{
			if (go.active == value) return;
			bool was = go.activeInHierarchy;
			go.active = value;
			if (!Ready(go)) return;
			if (go.activeInHierarchy) Activate(go);
			else if (was)
			{
				go.active = true; Deactivate(go); go.active = false;
				routines.RemoveAll(r => !r.owner.gameObject.activeInHierarchy);
			}
		}

		internal static void Added(Component c)
		{
			if (Ready(c.gameObject) && c.gameObject.activeInHierarchy) Wake(c);
		}

		internal static void Enabled(Behaviour b)
		{
			if (b.awoken && b.gameObject.activeInHierarchy) Call(b, b.enabled ? "OnEnable" : "OnDisable");
		}

		internal static void Destroy(Object obj, float t)
		{
			// A component is taken off its object at once in this stub, while Unity only marks it
			// and destroys it after the current Update loop; game objects here wait in a list
			// until the end of a later Frame.
			if (obj is GameObject go) destroys.Add((go, Time.time + t));
			else if (obj is Component c) { c.destroyed = true; c.gameObject.components.Remove(c); }
		}

		static void Remove(GameObject go)
		{
			if (go.destroyed) return;
			foreach (Transform t in go.transform.children.ToList()) Remove(t.gameObject);
			go.destroyed = true;
			go.transform.parentT?.children.Remove(go.transform);
			objects.Remove(go);
			// No OnDisable or OnDestroy is called for a removed object in this stub, unlike Unity,
			// which sends both to its active behaviours when it is destroyed.
			routines.RemoveAll(r => r.owner.gameObject == go);
			invokes.RemoveAll(i => i.owner.gameObject == go);
		}

		static MethodInfo Method(Type type, string name)
		{
			if (!methods.TryGetValue((type, name), out MethodInfo m))
			{
				for (Type t = type; m == null && t != typeof(Component) && t != null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
				methods[(type, name)] = m;
			}
			return m;
		}

		/// <summary>Calls a message method, private or public, with no parameter or with one.</summary>
		internal static object Call(Component c, string name, object arg = null)
		{
			MethodInfo m = Method(c.GetType(), name);
			if (m == null) return null;
			try { return m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Log($"{e.InnerException.GetType().Name}: {e.InnerException.Message} ({c.GetType().Name}.{name})"); return null; }
		}

		internal static void Send(GameObject go, string method, object arg, SendMessageOptions options, bool children)
		{
			if (!go.activeInHierarchy) return;
			var targets = children ? go.transform.GetComponentsInChildren<MonoBehaviour>() : go.components.OfType<MonoBehaviour>().ToArray();
			bool any = false;
			foreach (MonoBehaviour b in targets)
				if (Method(b.GetType(), method) != null) { any = true; Call(b, method, arg); }
			if (!any && options == SendMessageOptions.RequireReceiver) Log($"SendMessage {method} has no receiver!");
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator it, string name)
		{
			if (it == null) return null;
			if (!owner.gameObject.activeInHierarchy) { Log($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!"); return null; }
			var r = new Routine { owner = owner, it = it, name = name };
			routines.Add(r);
			Step(r);
			return new Coroutine();
		}

		static void Step(Routine r)
		{
			bool more;
			try { more = r.it.MoveNext(); }
			catch (Exception e) { Log($"{e.GetType().Name}: {e.Message} ({r.owner.GetType().Name} coroutine)"); more = false; }
			if (!more) routines.Remove(r);
			else { r.wait = r.it.Current; r.since = Time.time; r.frame = frame; }
		}

		static void RunRoutines(bool endOfFrame)
		{
			foreach (Routine r in routines.ToList())
			{
				if (!routines.Contains(r)) continue;
				bool ready = r.wait is WaitForEndOfFrame ? endOfFrame
					: r.wait is WaitForSeconds w ? !endOfFrame && Time.time - r.since >= w.seconds
					: !endOfFrame && frame > r.frame;
				if (ready) Step(r);
			}
		}

		static IEnumerable<MonoBehaviour> Behaviours() => Live().SelectMany(go => go.components).OfType<MonoBehaviour>().Where(b => b.awoken).ToList();

		static void Each(string message)
		{
			foreach (MonoBehaviour b in Behaviours())
				if (b.started && b.enabled && b.gameObject.activeInHierarchy && !b.gameObject.destroyed) Call(b, message);
		}

		/// <summary>One frame of dt seconds, in Unity's order.</summary>
		internal static void Frame(float dt = 1f / 60f)
		{
			frame++;
			Time.unscaledDeltaTime = dt;
			Time.unscaledTime += dt;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.NextFrame();
			foreach (MonoBehaviour b in Behaviours())
				if (!b.started && b.enabled && b.gameObject.activeInHierarchy && !b.gameObject.destroyed) { b.started = true; Call(b, "Start"); }
			fixedTime += Time.deltaTime;
			// This fixed-step loop has no upper bound in this stub, unlike Unity, which caps the
			// catch-up of a long frame with Time.maximumDeltaTime.
			while (fixedTime >= Time.fixedDeltaTime)
			{
				fixedTime -= Time.fixedDeltaTime;
				float keep = Time.deltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Each("FixedUpdate");
				Physics2D.Step(Time.fixedDeltaTime);
				Time.deltaTime = keep;
			}
			Each("Update");
			RunRoutines(false);
			foreach (var i in invokes.Where(i => i.at <= Time.time).ToList())
			{
				invokes.Remove(i);
				if (i.owner) Call(i.owner, i.method);
			}
			Each("LateUpdate");
			RunRoutines(true);
			foreach (var d in destroys.Where(d => d.at <= Time.time).ToList())
			{
				destroys.Remove(d);
				Remove(d.go);
			}
			if (pendingScene >= 0)
			{
				int next = pendingScene;
				pendingScene = -1;
				Load(next);
			}
		}
	}

	public static class Time
	{
		public static float timeScale = 1, deltaTime, unscaledDeltaTime, fixedDeltaTime = 0.02f, time, unscaledTime;
	}

	public enum KeyCode { Escape = 27 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch { public TouchPhase phase; }

	public static class Input
	{
		internal static HashSet<KeyCode> down = new HashSet<KeyCode>(), next = new HashSet<KeyCode>();
		internal static bool touchNext;
		public static Touch[] touches = new Touch[0];
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);

		internal static void NextFrame()
		{
			down = next;
			next = new HashSet<KeyCode>();
			touches = touchNext ? new[] { new Touch { phase = TouchPhase.Began } } : new Touch[0];
			touchNext = false;
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Engine.Log(message?.ToString());
	}

	public static class Application
	{
		/// <summary>
		/// The URL is only logged in this stub, unlike Unity, which opens it with the system's
		/// handler.
		/// </summary>
		public static void OpenURL(string url) => Engine.Log("OpenURL " + url);
		/// <summary>
		/// Only a flag is set here for the host to read, unlike Unity, where a built player closes.
		/// </summary>
		public static void Quit() { Engine.Log("Quit"); Engine.quit = true; }
	}

	/// <summary>Keeps its values in the file the host names, written on Save.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values = new Dictionary<string, string>();
		static string path;

		internal static void Load(string file)
		{
			path = file;
			values = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
		}

		public static bool HasKey(string key) => values.ContainsKey(key);
		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
		public static void SetInt(string key, int value) => values[key] = value.ToString();
		public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out string v) ? v : defaultValue;
		public static void SetString(string key, string value) => values[key] = value;
		/// <summary>
		/// Values are written only when Save is called in this stub, unlike Unity, which also
		/// writes PlayerPrefs when the application quits.
		/// </summary>
		public static void Save() => File.WriteAllLines(path, values.Select(p => p.Key + "\t" + p.Value));
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
		public int buildIndex;
	}

	public static class SceneManager
	{
		public static int sceneCountInBuildSettings => Engine.scenes.Count;
		public static Scene GetActiveScene() => new Scene { name = Engine.scenes[Engine.sceneIndex].name, buildIndex = Engine.sceneIndex };
		public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;

		public static void LoadScene(string sceneName)
		{
			int i = Engine.scenes.FindIndex(s => s.name == sceneName);
			if (i < 0) Debug.Log($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings");
			else Engine.pendingScene = i;
		}
	}
}
