/*
 * Stops all linear and angular motion of its 2D rigidbody when sent ResetVelocity.
 */
using UnityEngine;

public class VelocityReset : MonoBehaviour {

	void ResetVelocity() {
		rigidbody2D.velocity = Vector3.zero;
		rigidbody2D.angularVelocity = 0f;
	}
}
