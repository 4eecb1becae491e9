// Stand-ins for Unity's Component, Behaviour, MonoBehaviour and Transform.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>() where T : class
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;
		internal bool awake;
		internal bool started;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
				{
					return;
				}
				if (!value)
				{
					SendDisable();
				}
				isEnabled = value;
				if (value && awake && gameObject.activeInHierarchy)
				{
					Host.Send(this, "OnEnable");
				}
			}
		}

		internal void Wake()
		{
			if (!awake)
			{
				awake = true;
				Host.Send(this, "Awake");
			}
			if (isEnabled && !destroyed)
			{
				Host.Send(this, "OnEnable");
			}
		}

		internal void SendDisable()
		{
			if (awake && isEnabled && gameObject.activeInHierarchy && !destroyed)
			{
				Host.Send(this, "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time)
		{
			Host.invokes.Add(new Host.Invocation { owner = this, method = methodName, due = Time.time + time });
		}

		public void CancelInvoke(string methodName)
		{
			Host.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
		}

		public void StartCoroutine(IEnumerator routine)
		{
			// Nothing is returned here, unlike Unity, which returns a Coroutine; the first step
			// runs at once, as in Unity.
			Host.StartCoroutine(this, routine);
		}

		/// <summary>
		/// Stops this behaviour's coroutines that the iterator method of that name made.
		/// </summary>
		public void StopCoroutine(string methodName)
		{
			Host.routines.RemoveAll(r => r.owner == this && r.iterator.GetType().Name.StartsWith("<" + methodName + ">"));
		}
	}

	public sealed class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		internal Transform()
		{
		}

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				// Reparenting here keeps localPosition, unlike Unity's parent setter, which keeps
				// the world position and changes the local one.
				if (parentTransform != null)
				{
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if (value != null)
				{
					value.children.Add(this);
				}
			}
		}

		public Vector3 localPosition { get; set; }

		public Quaternion localRotation { get; set; } = Quaternion.identity;

		public Vector3 localScale { get; set; } = Vector3.one;

		/// <summary>
		/// The parents' positions added up; rotation and scale are not applied.
		/// </summary>
		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
		}
	}
}
