/*
 * Spins its object about the z axis at 200 degrees per second, independent of frame rate.
 */
using UnityEngine;

public class RotateImageObject : MonoBehaviour {

	float speed = 200f;
	private Transform transform;

	void Awake() {
		transform = GetComponent<Transform>();
	}

	void Update() {
		transform.Rotate(Vector3.forward * Time.deltaTime * speed);
	}
}
