// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform). Plain, written from the game's calls: no rendering, no physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }
		internal bool destroyed;

		/// <summary>
		/// A GameObject is copied with its whole hierarchy, added to the scene and awoken; any
		/// other object is copied as it is.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			return original.Copy();
		}

		internal virtual Object Copy()
		{
			return (Object)MemberwiseClone();
		}

		/// <summary>Done at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			EngineLoop.destroyQueue.Add(obj);
		}

		/// <summary>The object of that root component survives a scene load.</summary>
		public static void DontDestroyOnLoad(Object obj)
		{
			((Component)obj).gameObject.keep = true;
		}

		/// <summary>The components of type T on active objects of the scene.</summary>
		public static T[] FindObjectsOfType<T>()
		{
			return EngineLoop.AllObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<T>()).ToArray();
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool keep;
		bool active = true;
		public int layer;
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = Add(new Transform());
			EngineLoop.roots.Add(this);
		}

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return active && (transform.parent == null ? EngineLoop.roots.Contains(this) : transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			active = value;
			Wake();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = Add(new T());
			if (component is MonoBehaviour behaviour && activeInHierarchy)
			{
				behaviour.DoAwake();
			}
			return component;
		}

		T Add<T>(T component) where T : Component
		{
			component.gameObject = this;
			component.addedFrame = EngineLoop.frame;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public Component GetComponent(string type)
		{
			return components.FirstOrDefault(c => c.GetType().Name == type);
		}

		public T[] GetComponents<T>()
		{
			return components.OfType<T>().ToArray();
		}

		/// <summary>An active object of the scene with that name, or null.</summary>
		public static GameObject Find(string name)
		{
			return EngineLoop.AllObjects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
		}

		/// <summary>Calls the method of that name, private or not, on every component that has one.</summary>
		public void SendMessage(string methodName, object value)
		{
			bool received = false;
			foreach (Component component in components.ToArray())
			{
				MethodInfo method = EngineLoop.Method(component.GetType(), methodName);
				if (method != null)
				{
					received = true;
					EngineLoop.Invoke(component, method, value);
				}
			}
			if (!received)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		/// <summary>Awakes the behaviours of this object and its children once they are active in the scene.</summary>
		internal void Wake()
		{
			if (!activeInHierarchy)
			{
				return;
			}
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
			{
				behaviour.DoAwake();
			}
			foreach (Transform child in transform)
			{
				child.gameObject.Wake();
			}
		}

		internal override Object Copy()
		{
			GameObject copy = CopyTree(null);
			EngineLoop.roots.Add(copy);
			copy.Wake();
			return copy;
		}

		GameObject CopyTree(Transform parent)
		{
			GameObject copy = (GameObject)MemberwiseClone();
			copy.components = new List<Component>();
			foreach (Component component in components)
			{
				Component componentCopy = copy.Add(component.CopyTo());
				if (componentCopy is Transform copiedTransform)
				{
					copy.transform = copiedTransform;
				}
			}
			copy.transform.children = new List<Transform>();
			copy.transform.Attach(parent);
			foreach (Transform child in transform)
			{
				child.gameObject.CopyTree(copy.transform);
			}
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		internal int addedFrame;

		public Transform transform { get { return gameObject.transform; } }

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		/// <summary>A copy that shares no list with this component.</summary>
		internal virtual Component CopyTo()
		{
			Component copy = (Component)MemberwiseClone();
			copy.destroyed = false;
			foreach (FieldInfo field in EngineLoop.Fields(GetType()))
			{
				if (field.GetValue(copy) is IList list && field.FieldType.IsGenericType)
				{
					field.SetValue(copy, Activator.CreateInstance(field.FieldType, list));
				}
			}
			return copy;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		/// <summary>Runs the coroutine at once up to its first yield, then resumes it frame by frame.</summary>
		public void StartCoroutine(IEnumerator routine)
		{
			EngineLoop.Coroutine coroutine = new EngineLoop.Coroutine { owner = this, body = routine };
			if (coroutine.Step())
			{
				EngineLoop.coroutines.Add(coroutine);
			}
		}

		internal void DoAwake()
		{
			if (!awoken)
			{
				awoken = true;
				EngineLoop.Call(this, "Awake");
			}
		}

		internal override Component CopyTo()
		{
			MonoBehaviour copy = (MonoBehaviour)base.CopyTo();
			copy.awoken = false;
			copy.started = false;
			return copy;
		}
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; }
		public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

		/// <summary>Only the local values are kept: re-parenting keeps them as they are.</summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Detach();
				Attach(value);
				if (value == null)
				{
					EngineLoop.roots.Add(gameObject);
				}
				gameObject.Wake();
			}
		}

		/// <summary>Takes the object out of its parent's children, or out of the scene's roots.</summary>
		internal void Detach()
		{
			if (parentTransform == null)
			{
				EngineLoop.roots.Remove(gameObject);
			}
			else
			{
				parentTransform.children.Remove(this);
			}
		}

		internal void Attach(Transform newParent)
		{
			parentTransform = newParent;
			if (newParent != null)
			{
				newParent.children.Add(this);
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		/// <summary>A direct child by name, or null.</summary>
		public Transform FindChild(string childName)
		{
			return children.FirstOrDefault(child => child.name == childName);
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}
	}
}
