// Stand-in for the Unity engine (UnityEngine): objects, game objects, components and transforms,
// run headless by Engine.cs. Only the members the game's scripts, the host and the tests use.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

	public class Object
	{
		static int nextId = 1;
		readonly int id = nextId++;
		string objectName;
		internal bool destroyed;

		public virtual string name { get => objectName; set => objectName = value; }
		public int GetInstanceID() => id;
		public override string ToString() => name;

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

		public static void Destroy(Object o) => Engine.Destroy(o);
		public static void DontDestroyOnLoad(Object o) => Engine.KeepOnLoad(o);
		public static T Instantiate<T>(T original) where T : Object => Engine.Instantiate(original, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
			Engine.Instantiate(original, go => { go.transform.position = position; go.transform.rotation = rotation; });
		public static T Instantiate<T>(T original, Transform parent) where T : Object =>
			Engine.Instantiate(original, go => go.transform.SetParent(parent, false));
		/// <summary>
		/// Searches only components on active objects, so GameObject or other non-component types
		/// find nothing, unlike Unity.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type) =>
			Engine.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(type.IsInstanceOfType).Cast<Object>().ToArray();
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool live, keep, pendingDestroy, active = true;

		public Transform transform { get; internal set; }
		public string tag { get; set; } = "Untagged";
		public int layer;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		public GameObject(string name, params Type[] componentTypes)
		{
			this.name = name;
			transform = componentTypes.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			Attach(transform);
			Engine.Created(this);
			foreach (Type t in componentTypes.Where(t => !typeof(Transform).IsAssignableFrom(t)))
				AddComponent(t);
		}

		internal void Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
		}

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			HashSet<GameObject> before = Engine.ActiveNodes(this);
			active = value;
			Engine.HierarchyChanged(this, before);
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
		public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Engine.ComponentAdded(c);
			return c;
		}

		public void SendMessage(string method, object value) => Engine.SendMessage(this, method, value);

		/// <summary>
		/// Matches the whole name only, unlike Unity, which also takes paths with '/'.
		/// </summary>
		public static GameObject Find(string name) => Engine.LiveObjects().LastOrDefault(g => g.name == name && g.activeInHierarchy);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.LiveObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
	}

	public class Component : Object
	{
		internal GameObject owner;
		public GameObject gameObject => owner;
		public Transform transform => owner.transform;
		public override string name { get => owner.name; set => owner.name = value; }
		public T GetComponent<T>() => owner.GetComponent<T>();
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled
		{
			get => m_Enabled;
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				Engine.EnabledChanged(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
		public static void print(object message) => Debug.Log(message);
	}

	public class ScriptableObject : Object { }

	public class TextAsset : Object
	{
		public string text { get; }
		public TextAsset(string text) { this.text = text; }
	}

	public static class Resources
	{
		// Reads Resources/<path>.txt beside the program.
		public static T Load<T>(string path) where T : Object
		{
			// Always yields a TextAsset read from a .txt file, or null when T is another type or
			// the file is missing, unlike Unity, which loads any asset type from Resources
			// folders.
			string file = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			return System.IO.File.Exists(file) ? new TextAsset(System.IO.File.ReadAllText(file)) { name = path } as T : null;
		}
	}

	public class Transform : Component
	{
		[SerializeField] Vector3 m_LocalPosition;
		[SerializeField] Quaternion m_LocalRotation = Quaternion.identity;
		[SerializeField] Vector3 m_LocalScale = Vector3.one;
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
		public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
		public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
		public Vector3 position
		{
			// Only the parent's position is added and its rotation and scale are not applied,
			// unlike Unity's full transform.
			get => parentTransform is null ? m_LocalPosition : parentTransform.position + m_LocalPosition;
			set => m_LocalPosition = parentTransform is null ? value : value - parentTransform.position;
		}
		public Quaternion rotation
		{
			get => parentTransform is null ? m_LocalRotation : Quaternion.Euler(0, 0, parentTransform.rotation.eulerAngles.z + m_LocalRotation.eulerAngles.z);
			set => m_LocalRotation = parentTransform is null ? value : Quaternion.Euler(0, 0, value.eulerAngles.z - parentTransform.rotation.eulerAngles.z);
		}
		public Transform parent { get => parentTransform; set => SetParent(value); }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public int GetSiblingIndex() => parentTransform is null ? 0 : parentTransform.children.IndexOf(this);

		public void SetParent(Transform newParent) => SetParent(newParent, true);
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 world = position;
			HashSet<GameObject> before = Engine.ActiveNodes(gameObject);
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
			// Only world position is kept and world rotation and scale are not, unlike Unity,
			// which keeps all three.
			if (worldPositionStays)
				position = world;
			Engine.HierarchyChanged(gameObject, before);
		}
	}

	public class RectTransform : Transform
	{
		[SerializeField] Vector2 m_SizeDelta = new Vector2(100, 100);
		public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
		public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
		public Rect rect => new Rect(-m_SizeDelta.x / 2, -m_SizeDelta.y / 2, m_SizeDelta.x, m_SizeDelta.y);
	}
}
