// Stand-in for the Unity engine's player loop (not Unity API): the driver surface the host and the
// tests use (register scenes, load the first, run frames), and the lifecycle, Invoke, Destroy,
// Instantiate and scene loading that the scripts rely on.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		class Invocation { public MonoBehaviour target; public string method; public float time, repeat; }

		static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		static readonly List<GameObject> live = new List<GameObject>();
		static readonly List<GameObject> building = new List<GameObject>();
		static readonly HashSet<Component> awoken = new HashSet<Component>(), started = new HashSet<Component>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
		static readonly List<Action> nextFrame = new List<Action>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static int? pendingScene;
		static bool isBuilding;
		static float fixedTime;

		public static bool QuitRequested { get; internal set; }
		public static event Action Resetting;
		internal static int ActiveSceneIndex = -1;
		internal static string SceneName(int index) => scenes[index].name;
		internal static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);

		// Driver surface -------------------------------------------------------------------------
		public static void AddScene(string name, Action build) => scenes.Add((name, build));

		// Makes a hierarchy that a scene's builder made a template: never live, never found, only cloned.
		public static GameObject Prefab(GameObject root)
		{
			foreach (GameObject g in Hierarchy(root))
			{
				building.Remove(g);
				live.Remove(g);
			}
			return root;
		}

		public static void LoadFirstScene()
		{
			pendingScene = 0;
			SwapScene();
		}

		public static void Frames(int count)
		{
			for (int i = 0; i < count && !QuitRequested; i++)
				Frame();
		}

		public static void Frame()
		{
			Time.frameCount++;
			List<Action> due = nextFrame.ToList();
			nextFrame.Clear();
			due.ForEach(a => a());
			while (posted.TryDequeue(out Action action))
				action();
			for (int pass = 0; pass < 10; pass++)
			{
				List<MonoBehaviour> toStart = Behaviours().Where(b => !started.Contains(b) && Runs(b)).ToList();
				if (toStart.Count == 0)
					break;
				foreach (MonoBehaviour b in toStart)
					if (started.Add(b))
						Call(b, "Start");
			}
			fixedTime += Time.deltaTime;
			while (fixedTime >= Time.fixedDeltaTime)
			{
				fixedTime -= Time.fixedDeltaTime;
				ForEachStarted("FixedUpdate");
				Physics2D.Step(Time.fixedDeltaTime);
			}
			Physics2D.Triggers();
			ForEachStarted("Update");
			RunInvokes();
			ForEachStarted("LateUpdate");
			Time.time += Time.deltaTime;
			DestroyPending();
			if (pendingScene.HasValue)
				SwapScene();
		}

		// Queues work for the main loop from any thread (UnitySendMessage, plugin callbacks).
		public static void Post(Action action) => posted.Enqueue(action);
		// Queues work for the start of the next frame (answers that come "later", never inside the call).
		public static void Later(Action action) => nextFrame.Add(action);

		// Forgets every object and scene, as a fresh start of the program; saved PlayerPrefs stay on disk.
		public static void Reset()
		{
			Resetting?.Invoke();
			scenes.Clear(); live.Clear(); building.Clear(); awoken.Clear(); started.Clear(); invokes.Clear(); nextFrame.Clear();
			while (posted.TryDequeue(out _)) { }
			pendingScene = null;
			ActiveSceneIndex = -1;
			QuitRequested = false;
			Time.time = 0;
			Time.frameCount = 0;
			fixedTime = 0;
			SceneManager.ClearSceneLoaded();
			PlayerPrefs.Reload();
		}

		public static IEnumerable<GameObject> LiveObjects() => live.Where(g => !g.destroyed);

		// Engine internals -----------------------------------------------------------------------
		static IEnumerable<MonoBehaviour> Behaviours() => live.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>().ToList());
		static bool Runs(Behaviour b) => !b.destroyed && b.enabled && awoken.Contains(b) && !b.gameObject.pendingDestroy && b.gameObject.activeInHierarchy;

		static void ForEachStarted(string message)
		{
			foreach (MonoBehaviour b in Behaviours())
				if (started.Contains(b) && Runs(b))
					Call(b, message);
		}

		internal static IEnumerable<GameObject> Hierarchy(GameObject root) =>
			new[] { root }.Concat(root.transform.children.ToList().SelectMany(c => Hierarchy(c.gameObject)));

		internal static MethodInfo FindMethod(Type type, string name, int args)
		{
			if (methods.TryGetValue((type, name, args), out MethodInfo found))
				return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
			return methods[(type, name, args)] = found;
		}

		internal static void Call(Component c, string name, params object[] args)
		{
			MethodInfo m = FindMethod(c.GetType(), name, args.Length);
			if (m == null)
				return;
			try
			{
				m.Invoke(c, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		internal static void SendMessage(GameObject go, string name, object value)
		{
			foreach (Component c in go.components.ToList())
				if (c is MonoBehaviour b && !b.destroyed)
					Call(b, name, value);
		}

		internal static void Created(GameObject go)
		{
			if (isBuilding)
				building.Add(go);
			else
				live.Add(go);
			go.live = !isBuilding;
		}

		internal static void ComponentAdded(Component c)
		{
			if (c.gameObject.live && c.gameObject.activeInHierarchy)
				Wake(c);
		}

		static void Wake(Component c)
		{
			if (c is MonoBehaviour b && awoken.Add(b))
				Call(b, "Awake");
			else
				awoken.Add(c);
			if (c is Behaviour be && be.enabled && !c.destroyed && c.gameObject.activeInHierarchy)
				Call(be, "OnEnable");
		}

		static void Activate(GameObject root, bool withChildren = true)
		{
			foreach (GameObject g in (withChildren ? Hierarchy(root) : new[] { root }).Where(g => g.activeInHierarchy).ToList())
				foreach (Component c in g.components.ToList())
				{
					if (!awoken.Contains(c))
						Wake(c);
					else if (c is Behaviour be && be.enabled)
						Call(be, "OnEnable");
				}
		}

		internal static HashSet<GameObject> ActiveNodes(GameObject root) =>
			root.live ? new HashSet<GameObject>(Hierarchy(root).Where(g => g.activeInHierarchy)) : new HashSet<GameObject>();

		// Sends OnDisable to what went inactive and wakes or enables what became active.
		internal static void HierarchyChanged(GameObject root, HashSet<GameObject> before)
		{
			if (!root.live || isBuilding)
				return;
			foreach (GameObject g in before.Where(g => !g.activeInHierarchy))
				Disable(g);
			foreach (GameObject g in Hierarchy(root).Where(g => g.activeInHierarchy && !before.Contains(g)).ToList())
				Activate(g, false);
		}

		static void Disable(GameObject g)
		{
			foreach (Behaviour be in g.components.OfType<Behaviour>().Where(b => b.enabled && awoken.Contains(b)).ToList())
				Call(be, "OnDisable");
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!b.gameObject.live || !b.gameObject.activeInHierarchy || !awoken.Contains(b))
				return;
			Call(b, b.enabled ? "OnEnable" : "OnDisable");
		}

		internal static void KeepOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? (o as Component)?.gameObject;
			// Walks up to the root and keeps the whole tree, whereas Unity's DontDestroyOnLoad
			// works only on root objects and ignores others with a warning.
			while (go.transform.parent != null)
				go = go.transform.parent.gameObject;
			foreach (GameObject g in Hierarchy(go))
				g.keep = true;
		}

		internal static void Destroy(Object o)
		{
			// Only GameObjects are marked; a component passed here is left as is, while Unity
			// removes a destroyed component at the end of the frame.
			if (o is GameObject go)
				go.pendingDestroy = true;
		}

		static void DestroyPending()
		{
			for (int guard = 0; guard < 10; guard++)
			{
				List<GameObject> doomed = live.Where(g => g.pendingDestroy && !g.destroyed).ToList();
				if (doomed.Count == 0)
					return;
				foreach (GameObject g in doomed)
					DestroyNow(g);
			}
		}

		static void DestroyNow(GameObject root)
		{
			if (root.destroyed)
				return;
			List<GameObject> all = Hierarchy(root).ToList();
			foreach (GameObject g in all.Where(g => g.activeInHierarchy))
				Disable(g);
			foreach (GameObject g in all)
				foreach (Component c in g.components.ToList())
					if (awoken.Contains(c) && c is MonoBehaviour)
						Call(c, "OnDestroy");
			foreach (GameObject g in all)
			{
				g.destroyed = true;
				g.components.ForEach(c => c.destroyed = true);
				live.Remove(g);
				g.components.ForEach(c => { awoken.Remove(c); started.Remove(c); });
			}
			root.transform.parent?.children.Remove(root.transform);
		}

		internal static void LoadScene(int index)
		{
			// An index outside the registered scenes throws here; Unity instead logs an error and
			// loads nothing.
			if (index < 0 || index >= scenes.Count)
				throw new ArgumentException("Scene is not in the build settings: " + index);
			pendingScene = index;
		}

		static void SwapScene()
		{
			int index = pendingScene.Value;
			pendingScene = null;
			for (int guard = 0; guard < 10; guard++)
			{
				List<GameObject> old = live.Where(g => !g.keep && !g.destroyed && g.transform.parent == null).ToList();
				if (old.Count == 0)
					break;
				old.ForEach(DestroyNow);
			}
			ActiveSceneIndex = index;
			isBuilding = true;
			try
			{
				scenes[index].build();
			}
			finally
			{
				isBuilding = false;
			}
			List<GameObject> made = building.ToList();
			building.Clear();
			foreach (GameObject g in made)
			{
				g.live = true;
				live.Add(g);
			}
			foreach (GameObject g in made.Where(g => g.transform.parent == null && g.activeSelf))
				Activate(g);
			SceneManager.RaiseSceneLoaded(SceneManager.GetActiveScene());
			DestroyPending();
		}

		// Invoke ---------------------------------------------------------------------------------
		internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat) =>
			invokes.Add(new Invocation { target = target, method = method, time = Time.time + time, repeat = repeat });

		static void RunInvokes()
		{
			List<Invocation> due = invokes.Where(i => i.time <= Time.time + Time.deltaTime / 2).OrderBy(i => i.time).ToList();
			foreach (Invocation i in due)
			{
				if (i.target.destroyed || i.target.gameObject.destroyed || !i.target.gameObject.activeInHierarchy)
				{
					invokes.Remove(i);
					continue;
				}
				if (i.repeat > 0)
					i.time += i.repeat;
				else
					invokes.Remove(i);
				if (FindMethod(i.target.GetType(), i.method, 0) == null)
					Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
				Call(i.target, i.method);
			}
		}

		// Instantiate ----------------------------------------------------------------------------
		internal static T Instantiate<T>(T original, Action<GameObject> place) where T : Object
		{
			GameObject source = original as GameObject ?? (original as Component).gameObject;
			var map = new Dictionary<Object, Object>();
			bool wasBuilding = isBuilding;
			isBuilding = true;
			GameObject clone;
			try
			{
				clone = CloneTree(source, null, map);
			}
			finally
			{
				isBuilding = wasBuilding;
			}
			clone.name = source.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component c)
					CopyFields(c, (Component)pair.Value, map);
			place?.Invoke(clone);
			List<GameObject> made = Hierarchy(clone).ToList();
			if (!wasBuilding)
			{
				made.ForEach(g => building.Remove(g));
				foreach (GameObject g in made)
				{
					g.live = true;
					live.Add(g);
				}
				if (clone.activeSelf)
					Activate(clone);
			}
			return (T)map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			if (source.transform is RectTransform)
			{
				copy.components.Clear();
				copy.transform = new RectTransform();
				copy.Attach(copy.transform);
			}
			copy.active = source.activeSelf;
			map[source] = copy;
			map[source.transform] = copy.transform;
			if (parent != null)
			{
				parent.children.Add(copy.transform);
				copy.transform.parentTransform = parent;
			}
			foreach (Component c in source.components.Where(c => !(c is Transform)))
			{
				var cc = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform.children)
				CloneTree(child.gameObject, copy.transform, map);
			return copy;
		}

		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly)
						yield return f;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in SerializedFields(from.GetType()))
				if (TryCopy(f.GetValue(from), f.FieldType, map, out object value))
					f.SetValue(to, value);
		}

		static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, out object result)
		{
			result = value;
			if (typeof(Delegate).IsAssignableFrom(type))
				return false;
			if (value == null)
				return type.IsArray || type == typeof(string) || typeof(Object).IsAssignableFrom(type);
			if (value is Object o)
			{
				result = map.TryGetValue(o, out Object mapped) ? mapped : o;
				return true;
			}
			if (value is string || type.IsPrimitive || type.IsEnum)
				return true;
			if (value is Array array)
			{
				var copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					if (TryCopy(array.GetValue(i), type.GetElementType(), map, out object e))
						copy.SetValue(e, i);
				result = copy;
				return true;
			}
			if (value is UnityEventBase ev)
			{
				result = ev.CloneWith(d => d.Target is Object t && map.TryGetValue(t, out Object m) ? Delegate.CreateDelegate(d.GetType(), m, d.Method) : d);
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				Type element = type.GetGenericArguments()[0];
				foreach (object item in (IList)value)
					list.Add(TryCopy(item, element, map, out object e) ? e : null);
				result = list;
				return true;
			}
			if (type.IsValueType || type.IsDefined(typeof(SerializableAttribute), false))
			{
				object copy = type.IsValueType ? value : Activator.CreateInstance(type, true);
				CopyFields(value, copy, map);
				result = copy;
				return true;
			}
			return false;
		}
	}
}
