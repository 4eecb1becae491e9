// Stand-in for Unity's GameObject: a named object with components and children, active or not, in the scene or a prefab asset.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		internal readonly bool isAsset;
		bool active = true;

		public GameObject(string name) : this(name, false)
		{
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			if (!asset)
			{
				Host.objects.Add(this);
			}
		}

		public Transform transform { get; }

		public bool activeSelf
		{
			get { return active; }
		}

		public bool activeInHierarchy
		{
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (active == value)
			{
				return;
			}
			bool before = activeInHierarchy;
			active = value;
			if (before != activeInHierarchy && !isAsset)
			{
				Activate(value);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent require in type.GetCustomAttributes<RequireComponent>(true))
			{
				if (GetComponent(require.type) == null)
				{
					AddComponent(require.type);
				}
			}
			Component component = Attach(type);
			if (component is Behaviour behaviour && !isAsset && activeInHierarchy)
			{
				behaviour.Wake();
			}
			return component;
		}

		public T GetComponent<T>() where T : class
		{
			return GetComponent(typeof(T)) as T;
		}

		public Component GetComponent(Type type)
		{
			return components.Find(type.IsInstanceOfType);
		}

		/// <summary>
		/// Calls the method of that name, private ones too, on every behaviour of this object.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component component in components.ToArray())
			{
				// A method that no behaviour declares is skipped silently here, whereas Unity's
				// SendMessage by default logs an error when no receiver is found.
				if (component is Behaviour behaviour && !behaviour.destroyed)
				{
					Host.Send(behaviour, methodName, value);
				}
			}
		}

		public static GameObject Find(string name)
		{
			// Matches the whole name only; Unity's Find also accepts a slash-separated path
			// through the hierarchy.
			return Host.objects.Find(go => go.name == name && go.activeInHierarchy);
		}

		internal Component Attach(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		/// <summary>
		/// Sends Awake and OnEnable, or OnDisable, through this object and its active children.
		/// </summary>
		internal void Activate(bool value)
		{
			foreach (Component component in components.ToArray())
			{
				if (component is Behaviour behaviour && !behaviour.destroyed)
				{
					if (value)
					{
						behaviour.Wake();
					}
					else
					{
						behaviour.SendDisable();
					}
				}
			}
			foreach (Transform child in transform.children.ToArray())
			{
				if (child.gameObject.active)
				{
					child.gameObject.Activate(value);
				}
			}
		}

		internal void DestroyTree()
		{
			if (destroyed)
			{
				return;
			}
			foreach (Transform child in transform.children.ToArray())
			{
				child.gameObject.DestroyTree();
			}
			foreach (Component component in components.ToArray())
			{
				if (component is Behaviour behaviour)
				{
					behaviour.SendDisable();
					Host.Send(behaviour, "OnDestroy");
				}
				component.destroyed = true;
			}
			transform.parent = null;
			destroyed = true;
			Host.objects.Remove(this);
		}

		internal static GameObject CloneTree(GameObject source, Dictionary<Object, Object> copies)
		{
			GameObject copy = new GameObject(source.name);
			copy.active = source.active;
			copies[source] = copy;
			copies[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component component in source.components)
			{
				if (component is Transform)
				{
					continue;
				}
				Component clone = copy.Attach(component.GetType());
				if (component is Behaviour behaviour)
				{
					((Behaviour)clone).isEnabled = behaviour.isEnabled;
				}
				copies[component] = clone;
			}
			foreach (Transform child in source.transform.children)
			{
				CloneTree(child.gameObject, copies).transform.parent = copy.transform;
			}
			return copy;
		}

		/// <summary>
		/// Copies the public fields of each copied component; a reference inside the tree points at its copy.
		/// </summary>
		internal static void CopyFields(Dictionary<Object, Object> copies)
		{
			foreach (KeyValuePair<Object, Object> pair in copies)
			{
				if (!(pair.Key is Component) || pair.Key is Transform)
				{
					continue;
				}
				// Every public field is copied, but no private one, whereas Unity's Instantiate
				// also copies private SerializeField fields and skips NonSerialized ones.
				foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				{
					object value = field.GetValue(pair.Key);
					if (value is Object reference && copies.TryGetValue(reference, out Object copy))
					{
						value = copy;
					}
					field.SetValue(pair.Value, value);
				}
			}
		}
	}
}
