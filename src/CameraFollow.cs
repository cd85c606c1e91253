using UnityEngine;

/// <summary>
/// Keeps the camera at its starting offset from the target (the car). StartPosition puts it back
/// where it started.
/// </summary>
public class CameraFollow : MonoBehaviour {

	public Transform target;
	Vector3 startPosition;
	Vector3 offset;

	void Awake() {
		startPosition = transform.position;
		offset = startPosition - target.position;
	}

	void LateUpdate() {
		transform.position = target.position + offset;
	}

	public void StartPosition() {
		transform.position = startPosition;
	}
}
