// Stand-in for the Unity engine's 2D physics, audio and camera components: the members the game's
// scripts call, plus the wheel radius that the plain physics step reads (Engine.Physics).
using System;

namespace UnityEngine {

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float angularVelocity;
		public Vector2 centerOfMass;
		public float drag;
	}

	public struct JointMotor2D {
		public float motorSpeed;
		public float maxMotorTorque;
	}

	// Drives the Rigidbody2D on its own object: degrees per second times the wheel radius.
	public class WheelJoint2D : Behaviour {
		public JointMotor2D motor;
		public bool useMotor;
		public float wheelRadius;
	}

	public class BoxCollider2D : Behaviour {
		public bool isTrigger;
		public Vector2 size = Vector2.one;
	}

	// No sound device here: playing and stopping print one line each.
	public class AudioSource : Behaviour {
		public float pitch = 1;

		public void Play() {
			Console.WriteLine("AudioSource.Play: " + gameObject.name);
		}

		public void Stop() {
			Console.WriteLine("AudioSource.Stop: " + gameObject.name);
		}
	}

	public static class AudioListener {
		public static float volume = 1;
	}

	// An orthographic camera: orthographicSize is half the view's height in world units.
	public class Camera : Behaviour {
		public float orthographicSize = 5;

		public static Camera main {
			get {
				GameObject camera = GameObject.FindWithTag("MainCamera");
				return camera ? camera.GetComponent<Camera>() : null;
			}
		}

		public float GetScreenWidth() {
			return Screen.width;
		}

		public float GetScreenHeight() {
			return Screen.height;
		}

		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 p = position - transform.position;
			float halfWidth = orthographicSize * Screen.width / Screen.height;
			return new Vector3((p.x / halfWidth + 1) * Screen.width / 2, (p.y / orthographicSize + 1) * Screen.height / 2, p.z);
		}
	}
}
