// Stand-in for the Unity engine's scene objects: Unity does not run here. Written from the callers
// in src/ and example/; Engine.cs plays the frames.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		/// <summary>
		/// A null reference is false, as in if(Effect&amp;&amp;…).
		/// </summary>
		public static implicit operator bool(Object o)
		{
			// Only null gives false in this stub; in Unity, an object that has been destroyed is
			// false as well.
			return o != null;
		}

		/// <summary>
		/// Copies a prefab with its components and children into the scene, placed at position and
		/// rotation.
		/// </summary>
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = Copy(original);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		static GameObject Copy(GameObject original)
		{
			GameObject copy = new GameObject(original.name);
			Transform from = original.transform;
			copy.transform.localPosition = from.localPosition;
			copy.transform.localRotation = from.localRotation;
			copy.transform.localScale = from.localScale;
			foreach(Component c in original.components)
			{
				if(c is Transform)continue;
				// MemberwiseClone copies fields as they are, so references to the original's own
				// children and the started flag carry over. Unity points such references at the
				// copy's children and runs Start on each copy.
				Component clone = (Component)c.MemberwiseClone();
				clone.gameObject = copy;
				copy.components.Add(clone);
			}
			foreach(Transform child in from.children)
			{
				Copy(child.gameObject).transform.parent = copy.transform;
			}
			return copy;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.scene.Add(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : class
		{
			foreach(Component c in components)
			{
				if(c is T t)return t;
			}
			return null;
		}

		/// <summary>
		/// This object's components first, then its children's, depth first.
		/// </summary>
		public T[] GetComponentsInChildren<T>() where T : class
		{
			List<T> found = new List<T>();
			Collect(found);
			return found.ToArray();
		}

		void Collect<T>(List<T> found) where T : class
		{
			foreach(Component c in components)
			{
				if(c is T t)found.Add(t);
			}
			foreach(Transform child in transform.children)
			{
				child.gameObject.Collect(found);
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() where T : class
		{
			return gameObject.GetComponent<T>();
		}

	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		/// <summary>
		/// Calls methodName on this behaviour once delay seconds of game time have passed.
		/// </summary>
		public void Invoke(string methodName, float delay)
		{
			Engine.invokes.Add(new Engine.Pending { target = this, method = methodName, time = Time.time + delay });
		}
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);

		/// <summary>
		/// Setting it keeps the local position, rotation and scale.
		/// </summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				// Unity's parent setter keeps the world position, rotation and scale. This one
				// keeps the local values, so the world pose moves with the new parent.
				if(parentTransform != null)parentTransform.children.Remove(this);
				parentTransform = value;
				if(value != null)value.children.Add(this);
			}
		}

		Vector3 ToParent(Vector3 p)
		{
			return localPosition + localRotation * new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
		}

		Vector3 ToWorld(Vector3 p)
		{
			return parent == null ? ToParent(p) : parent.ToWorld(ToParent(p));
		}

		Vector3 ToLocal(Vector3 world)
		{
			Vector3 p = localRotation.inverse * ((parent == null ? world : parent.ToLocal(world)) - localPosition);
			return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
		}

		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.ToWorld(localPosition); }
			set { localPosition = parent == null ? value : parent.ToLocal(value); }
		}

		public Quaternion rotation
		{
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : parent.rotation.inverse * value; }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
	}
}
