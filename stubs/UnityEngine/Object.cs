// Stand-in for the Unity engine's scene graph (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform): only the members the game's scripts call, not the engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public class Object {
		public string name;
		internal bool destroyed;

		// False once destroyed, as in Unity.
		public static implicit operator bool(Object o) {
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		internal Object Copy() {
			return (Object)MemberwiseClone();
		}

		/// <summary>
		/// Only GameObjects are accepted here, while Unity also clones a component together with
		/// its object.
		/// </summary>
		public static Object Instantiate(Object original) {
			return Engine.Wake(Engine.Clone((GameObject)original, null));
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject clone = Engine.Clone((GameObject)original, null);
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			return Engine.Wake(clone);
		}

		public static void Destroy(Object obj) {
			Engine.destroyQueue.Add(obj);
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		internal List<Component> components = new List<Component>();
		bool active = true;

		public Transform transform { get; internal set; }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

		// Host side: new GameObject(name, typeof(RectTransform)) makes a UI object.
		public GameObject(string name, params Type[] componentTypes) {
			this.name = name;
			transform = (Transform)Attach(componentTypes.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
			Engine.objects.Add(this);
		}

		internal Component Attach(Component component) {
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T AddComponent<T>() where T : Component, new() {
			return (T)Attach(new T());
		}

		/// <summary>
		/// Deactivating calls nothing here, where Unity calls OnDisable on the scripts that go
		/// inactive.
		/// </summary>
		public void SetActive(bool value) {
			bool wasActive = activeInHierarchy;
			active = value;
			if(!wasActive && activeInHierarchy) {
				Engine.Wake(this);
			}
		}

		public T GetComponent<T>() {
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>() {
			return components.OfType<T>().ToArray();
		}

		// Itself and its active descendants.
		public T[] GetComponentsInChildren<T>() {
			return Engine.Tree(this).SelectMany(g => g.components.OfType<T>()).ToArray();
		}

		public T GetComponentInChildren<T>() {
			return GetComponentsInChildren<T>().FirstOrDefault();
		}

		/// <summary>
		/// A tag that is not defined gives null here, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindWithTag(string tag) {
			return Engine.Scene().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		}
	}

	public class Component : Object {
		internal bool awoken;
		internal bool started;

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Rigidbody2D rigidbody2D { get { return gameObject.rigidbody2D; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		public void SendMessageUpwards(string methodName, SendMessageOptions options) {
			SendMessageUpwards(methodName, null, options);
		}

		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			List<GameObject> path = new List<GameObject>();
			for(Transform t = transform; t != null; t = t.parent) {
				path.Add(t.gameObject);
			}
			Engine.Send(path, methodName, value, options);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options) {
			BroadcastMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			Engine.Send(Engine.Tree(gameObject).ToList(), methodName, parameter, options);
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {

		public void Invoke(string methodName, float time) {
			InvokeRepeating(methodName, time, 0);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			Engine.invokes.Add(new Engine.Invocation { target = this, method = methodName, time = Time.time + time, rate = repeatRate });
		}

		public void CancelInvoke() {
			Engine.invokes.RemoveAll(i => i.target == this);
		}

		public void CancelInvoke(string methodName) {
			Engine.invokes.RemoveAll(i => i.target == this && i.method == methodName);
		}

		public bool IsInvoking(string methodName) {
			return Engine.invokes.Exists(i => i.target == this && i.method == methodName);
		}
	}

	// Positions are world = parent's world + local: a parent's rotation and scale do not move its children.
	public class Transform : Component {
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Quaternion rotation {
			// Euler angles are added here, where Unity multiplies quaternions; the two agree for
			// turns about z alone.
			get { return parentTransform == null ? localRotation : Quaternion.Euler(parentTransform.rotation.eulerAngles + localRotation.eulerAngles); }
			set { localRotation = parentTransform == null ? value : Quaternion.Euler(value.eulerAngles - parentTransform.rotation.eulerAngles); }
		}

		public Transform parent {
			get { return parentTransform; }
			set { SetParent(value); }
		}

		public void SetParent(Transform newParent, bool worldPositionStays = true) {
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			if(parentTransform != null) {
				parentTransform.children.Remove(this);
			}
			parentTransform = newParent;
			if(newParent != null) {
				newParent.children.Add(this);
			}
			if(worldPositionStays) {
				position = worldPosition;
				rotation = worldRotation;
			}
		}

		// Hangs a fresh copy under newParent, keeping its local values.
		internal void Detach(Transform newParent) {
			children = new List<Transform>();
			parentTransform = newParent;
			if(newParent != null) {
				newParent.children.Add(this);
			}
		}

		public void Rotate(Vector3 eulers) {
			localRotation = Quaternion.Euler(localRotation.eulerAngles + eulers);
		}
	}

	public class RectTransform : Transform {
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;
	}
}
