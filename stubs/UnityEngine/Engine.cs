// Stand-in for the Unity engine's player loop: scenes that a host registers and loads, the lifecycle
// calls and messages by name, Invoke timers, destroys, a plain physics step and the host's own calls
// (load a scene, run a frame with held input, find an object, send a message to every script).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public static class Engine {

		internal class Invocation {
			public MonoBehaviour target;
			public string method;
			public float time;
			public float rate;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static int pendingLevel = -1;
		static Dictionary<int, Action> builders = new Dictionary<int, Action>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static HashSet<(BoxCollider2D, Rigidbody2D)> inside = new HashSet<(BoxCollider2D, Rigidbody2D)>();
		static bool building;
		static float fixedTime;

		public static int loadedLevel { get; private set; }

		public static void RegisterScene(int index, Action build) {
			builders[index] = build;
		}

		// Clears the scene, builds scene index with its builder, then wakes every active object.
		public static void LoadScene(int index) {
			// Old objects are dropped without OnDisable or OnDestroy, which Unity calls on
			// everything it unloads.
			objects.Where(g => g.transform.parent == null).ToList().ForEach(Remove);
			objects.Clear();
			invokes.Clear();
			inside.Clear();
			destroyQueue.Clear();
			Time.timeSinceLevelLoad = 0;
			loadedLevel = index;
			building = true;
			builders[index]();
			building = false;
			foreach(GameObject root in Scene().Where(g => g.transform.parent == null).ToList()) {
				Wake(root);
			}
		}

		// One frame: fixed steps with physics, Update, due Invokes, LateUpdate, then destroys and loads.
		public static void Frame(float deltaTime, IEnumerable<string> held) {
			Input.NextFrame(held);
			float scaled = deltaTime * Time.timeScale;
			Time.time += scaled;
			Time.timeSinceLevelLoad += scaled;
			RunStarts();
			// Runs every fixed step that the elapsed time covers, with no cap like Unity's maximum
			// allowed timestep. The 1e-5 slack lets a step that float rounding leaves just short
			// still run.
			for(fixedTime += scaled; fixedTime >= Time.fixedDeltaTime - 1e-5f; fixedTime -= Time.fixedDeltaTime) {
				Time.deltaTime = Time.fixedDeltaTime;
				CallAll("FixedUpdate");
				Physics(Time.fixedDeltaTime);
			}
			Time.deltaTime = scaled;
			RunStarts();
			CallAll("Update");
			for(Invocation due = NextDue(); due != null; due = NextDue()) {
				if(due.rate > 0) {
					due.time += due.rate;
				}
				else {
					invokes.Remove(due);
				}
				Call(due.target, due.method, null);
			}
			CallAll("LateUpdate");
			foreach(Object obj in destroyQueue.ToList()) {
				Remove(obj);
			}
			destroyQueue.Clear();
			Input.EndFrame();
			if(pendingLevel >= 0) {
				int level = pendingLevel;
				pendingLevel = -1;
				LoadScene(level);
			}
		}

		// Every object of the scene, active or not: roots in the order made, each followed by its children.
		public static IEnumerable<GameObject> Scene() {
			return objects.Where(g => g.transform.parent == null && !g.destroyed).SelectMany(g => Tree(g, false)).ToList();
		}

		public static GameObject Find(string name) {
			return Scene().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		// As the engine sends OnApplicationFocus, OnApplicationPause and OnApplicationQuit.
		public static void SendToAll(string methodName, object value) {
			foreach(Component c in ActiveComponents()) {
				Call(c, methodName, value);
			}
		}

		internal static IEnumerable<GameObject> Tree(GameObject root, bool activeOnly = true) {
			yield return root;
			foreach(Transform child in root.transform.children.ToList()) {
				if((child.gameObject.activeSelf || !activeOnly) && !child.gameObject.destroyed) {
					foreach(GameObject g in Tree(child.gameObject, activeOnly)) {
						yield return g;
					}
				}
			}
		}

		internal static GameObject Clone(GameObject original, Transform parent) {
			GameObject clone = new GameObject(parent == null ? original.name + "(Clone)" : original.name);
			clone.tag = original.tag;
			clone.components.Clear();
			foreach(Component c in original.components) {
				Component copy = (Component)c.Copy();
				copy.awoken = false;
				copy.started = false;
				clone.Attach(copy);
				if(copy is Transform t) {
					clone.transform = t;
					t.Detach(parent);
				}
			}
			foreach(Transform child in original.transform.children) {
				Clone(child.gameObject, clone.transform);
			}
			clone.SetActive(original.activeSelf);
			return clone;
		}

		// Awake (first time) and OnEnable for each component of the object's active part.
		internal static GameObject Wake(GameObject root) {
			if(building || !root.activeInHierarchy) {
				return root;
			}
			foreach(GameObject g in Tree(root).ToList()) {
				foreach(Component c in g.components.ToList()) {
					if(!c.awoken) {
						c.awoken = true;
						Call(c, "Awake", null);
					}
					if(c is Behaviour b && b.enabled) {
						Call(c, "OnEnable", null);
					}
				}
			}
			return root;
		}

		internal static void Send(List<GameObject> receivers, string methodName, object value, SendMessageOptions options) {
			bool received = false;
			foreach(GameObject g in receivers.Where(g => g.activeInHierarchy)) {
				foreach(Component c in g.components.ToList()) {
					received |= Call(c, methodName, value);
				}
			}
			if(!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		// Calls a script's method by name, private or public, with no parameter or one; an exception is printed.
		static bool Call(Component c, string methodName, object value) {
			if(!(c is MonoBehaviour) || c.destroyed) {
				return false;
			}
			(Type, string) key = (c.GetType(), methodName);
			if(!methods.TryGetValue(key, out MethodInfo method)) {
				for(Type t = c.GetType(); method == null && t != null; t = t.BaseType) {
					method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length <= 1);
				}
				methods[key] = method;
			}
			if(method == null) {
				return false;
			}
			try {
				method.Invoke(c, method.GetParameters().Length == 0 ? null : new object[] { value });
			}
			catch(TargetInvocationException e) {
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		static IEnumerable<Component> ActiveComponents() {
			return Scene().Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList();
		}

		static void RunStarts() {
			foreach(Component c in ActiveComponents()) {
				if(c is MonoBehaviour m && m.enabled && !c.started && c.awoken) {
					c.started = true;
					Call(c, "Start", null);
				}
			}
		}

		static void CallAll(string methodName) {
			foreach(Component c in ActiveComponents()) {
				if(c is MonoBehaviour m && m.enabled && c.started && c.gameObject.activeInHierarchy) {
					Call(c, methodName, null);
				}
			}
		}

		static Invocation NextDue() {
			invokes.RemoveAll(i => i.target.destroyed);
			return invokes.Where(i => i.time <= Time.time + 1e-5f).OrderBy(i => i.time).FirstOrDefault();
		}

		/// <summary>
		/// Marks objects and components destroyed without calling OnDisable or OnDestroy, unlike
		/// Unity, which calls both.
		/// </summary>
		static void Remove(Object obj) {
			if(obj is GameObject g) {
				foreach(GameObject part in Tree(g, false).ToList()) {
					part.destroyed = true;
					part.components.ForEach(c => c.destroyed = true);
				}
				g.transform.SetParent(null);
			}
			else if(obj is Component c) {
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else {
				obj.destroyed = true;
			}
		}

		// No gravity and no collisions: drag, wheel motors, motion, then trigger boxes.
		static void Physics(float dt) {
			List<Component> active = ActiveComponents().ToList();
			List<Rigidbody2D> bodies = active.OfType<Rigidbody2D>().ToList();
			foreach(Rigidbody2D body in bodies) {
				body.velocity = body.velocity * Mathf.Max(0, 1 - body.drag * dt);
			}
			foreach(WheelJoint2D joint in active.OfType<WheelJoint2D>().Where(j => j.useMotor)) {
				Rigidbody2D body = joint.GetComponent<Rigidbody2D>();
				// Unlike Unity's wheel joint, which turns the connected body with torque up to
				// maxMotorTorque, this sets the x velocity of the joint's own body outright:
				// motorSpeed 360 with radius 0.1 gives about -0.63 per second.
				body.velocity = new Vector2(-joint.motor.motorSpeed * Mathf.Deg2Rad * joint.wheelRadius, body.velocity.y);
			}
			foreach(Rigidbody2D body in bodies) {
				body.transform.position += (Vector3)(body.velocity * dt);
				body.transform.Rotate(new Vector3(0, 0, body.angularVelocity * dt));
			}
			// Only OnTriggerEnter2D is sent, with a null argument and a body's position as its
			// only point. Unity also sends OnTriggerStay2D and OnTriggerExit2D and passes the
			// other Collider2D.
			foreach(BoxCollider2D box in active.OfType<BoxCollider2D>().Where(b => b.isTrigger)) {
				foreach(Rigidbody2D body in bodies) {
					Vector3 p = body.transform.position - box.transform.position;
					bool isInside = Math.Abs(p.x) <= box.size.x / 2 && Math.Abs(p.y) <= box.size.y / 2;
					if(!isInside) {
						inside.Remove((box, body));
					}
					else if(inside.Add((box, body)) && box.gameObject.activeInHierarchy) {
						Send(new List<GameObject> { box.gameObject }, "OnTriggerEnter2D", null, SendMessageOptions.DontRequireReceiver);
					}
				}
			}
		}
	}
}
