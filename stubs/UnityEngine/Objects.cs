// Stand-in for the Unity engine (not Unity): objects, components, the hierarchy and MonoBehaviour
// messages. Scenes and prefabs are not written, so Find, FindChild, GetChild and GetComponent make
// blank objects and components when asked for ones that are not there (see shared STANDIN.md).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get => objectName; set => objectName = value; }

		static bool IsNull(Object o) => o is null || o.destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override bool Equals(object o) => o is Object other ? this == other : o is null && IsNull(this);
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>A GameObject goes at the end of the frame with its children; anything else (a sprite,
		/// a material, a component) is marked destroyed at once.</summary>
		public static void Destroy(Object obj)
		{
			if (obj is GameObject go)
			{
				go.dying = true;
				Runner.destroyQueue.Add(go);
			}
			else if (obj is Component c && c.gameObject != null) c.gameObject.RemoveComponent(c);
			else if (!(obj is null)) obj.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			go.transform.Root.gameObject.keep = true;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

		/// <summary>Clones a GameObject (or the object of a component): an active root object named
		/// "name(Clone)" with components of the same classes, children cloned alike, transforms copied.</summary>
		public static Object Instantiate(Object original)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			GameObject clone = Clone(source, source.name + "(Clone)", null);
			clone.SetActive(true);
			return original is Component c ? clone.components[source.components.IndexOf(c)] : clone;
		}

		static GameObject Clone(GameObject source, string name, Transform parent)
		{
			var clone = new GameObject(name, false);
			if (parent != null) clone.transform.SetParent(parent, false);
			clone.transform.CopyFrom(source.transform);
			foreach (Component c in source.components.Skip(1)) clone.AddComponent(c.GetType());
			foreach (Transform child in source.transform.children.ToList())
			{
				GameObject childClone = Clone(child.gameObject, child.gameObject.name, clone.transform);
				childClone.activeSelfFlag = child.gameObject.activeSelf;
			}
			return clone;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag;
		internal bool keep;
		internal bool isAsset;
		/// <summary>Destroy was called: it gets no more messages and goes at the end of the frame.</summary>
		internal bool dying;
		internal bool Dying => dying || (transform.parent != null && transform.parent.gameObject.Dying);
		public Transform transform { get; }
		public GameObject gameObject => this;

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool active, bool asset = false)
		{
			this.name = name;
			activeSelfFlag = active;
			isAsset = asset;
			transform = new RectTransform();
			transform.gameObject = this;
			components.Add(transform);
			if (!asset) Runner.objects.Add(this);
		}

		public bool activeSelf => activeSelfFlag;
		public bool activeInHierarchy => activeSelfFlag && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (activeInHierarchy && c is MonoBehaviour mb) mb.Wake();
			return c;
		}

		internal void RemoveComponent(Component c)
		{
			if (c is MonoBehaviour mb) mb.stopped = true;
			Runner.destroyQueue.Add(c);
		}

		/// <summary>The first component assignable to T; where there is none, a new T when T is a
		/// concrete component class, else null.</summary>
		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T t && !c.destroyed) return t;
			}
			if (typeof(Component).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract && !typeof(Transform).IsAssignableFrom(typeof(T)))
			{
				return (T)(object)AddComponent(typeof(T));
			}
			return default(T);
		}

		public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

		public void SetActive(bool value)
		{
			activeSelfFlag = value;
			if (activeInHierarchy) WakeAll();
		}

		void WakeAll()
		{
			foreach (Component c in components.ToList())
			{
				if (c is MonoBehaviour mb && !mb.awoken && activeInHierarchy) mb.Wake();
			}
			foreach (Transform child in transform.children.ToList())
			{
				if (child.gameObject.activeSelf) child.gameObject.WakeAll();
			}
		}

		/// <summary>Calls the named method, with the value where one is given, on every
		/// MonoBehaviour of this object that has it.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
			{
				mb.Call(methodName, value);
			}
		}

		/// <summary>The active object of that name; where there is none, a blank root object of that
		/// name (scenes are not written).</summary>
		public static GameObject Find(string name)
		{
			return Runner.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy) ?? new GameObject(name);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component { }

	public class Coroutine { }

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, stopped;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Finds a message method by name, public or private, the most derived class first.</summary>
		internal bool Call(string method, object arg = null)
		{
			var key = (GetType(), method + (arg == null ? "" : "/1"));
			if (!methods.TryGetValue(key, out MethodInfo info))
			{
				for (Type t = GetType(); t != null && info == null; t = t.BaseType)
				{
					info = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == method && m.GetParameters().Length == (arg == null ? 0 : 1));
				}
				methods[key] = info;
			}
			if (info == null) return false;
			try
			{
				info.Invoke(this, arg == null ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Runner.Log(e.InnerException);
			}
			return true;
		}

		internal void Wake()
		{
			awoken = true;
			Call("Awake");
		}

		public void Invoke(string methodName, float time)
		{
			Runner.invokes.Add((this, methodName, Time.time + time));
		}

		/// <summary>Runs the routine up to its first yield now, then one step a frame.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (Runner.Step(routine)) Runner.coroutines.Add((this, routine));
			return new Coroutine();
		}
	}

	public class Transform : Component
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Quaternion localRotation { get; set; }

		public Transform parent => parentTransform;
		public int childCount => children.Count;
		internal Transform Root => parentTransform == null ? this : parentTransform.Root;

		Vector3 LossyScale => parentTransform == null ? localScale : Scale(parentTransform.LossyScale, localScale);
		static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		static float Div(float a, float b) => b == 0 ? a : a / b;

		/// <summary>World position: the parents' positions and scales applied (rotation is not).</summary>
		public Vector3 position
		{
			get => parentTransform == null ? localPosition : parentTransform.position + Scale(parentTransform.LossyScale, localPosition);
			set
			{
				if (parentTransform == null) { localPosition = value; return; }
				Vector3 d = value - parentTransform.position, s = parentTransform.LossyScale;
				localPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
			}
		}

		public void SetParent(Transform newParent) => SetParent(newParent, true);

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 world = position;
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
			if (worldPositionStays) position = world;
			if (gameObject.activeInHierarchy) gameObject.SetActive(true);
		}

		public void SetAsLastSibling()
		{
			if (parentTransform == null) return;
			parentTransform.children.Remove(this);
			parentTransform.children.Add(this);
		}

		public void Translate(Vector3 translation) => position = position + translation;

		/// <summary>The child of that name; the first time it is asked for, a blank child.</summary>
		public Transform FindChild(string childName)
		{
			return children.FirstOrDefault(c => c.gameObject.name == childName) ?? MakeChild(childName);
		}

		/// <summary>The child at that index; a blank child is made where there is none yet.</summary>
		public Transform GetChild(int index)
		{
			while (children.Count <= index) MakeChild("GameObject");
			return children[index];
		}

		Transform MakeChild(string childName)
		{
			var child = new GameObject(childName, true, gameObject.isAsset);
			child.transform.SetParent(this, false);
			return child.transform;
		}

		internal void CopyFrom(Transform t)
		{
			localPosition = t.localPosition;
			localScale = t.localScale;
			localRotation = t.localRotation;
			if (this is RectTransform r && t is RectTransform s)
			{
				r.sizeDelta = s.sizeDelta;
				r.anchoredPosition = s.anchoredPosition;
			}
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; }
		public Vector2 anchoredPosition { get; set; }
	}
}
