/*
 * Rotates its object about z in proportion to the pedal; Lerp clamps, so a value of 0.5 gives 22.5
 * degrees and negative values give 0.
 */
using UnityEngine;

public class Pointer : MonoBehaviour {

	private Transform transform;

	void Awake() {
		transform = GetComponent<Transform>();
	}

	void Update() {
		Quaternion angleToRot = transform.localRotation;
		Vector3 euler = angleToRot.eulerAngles;
		euler.z = Mathf.Lerp(0f, 45f, Pedal.value);

		angleToRot.eulerAngles = euler;
		transform.localRotation = angleToRot;
	}
}
