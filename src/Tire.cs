/*
 * Drives a wheel joint from the shared pedal value each time TireUpdate is called. The motor
 * starts each call switched off. It is switched on only when the pedal is positive and the body is
 * not falling fast while moving right. If the pedal is zero or negative, the wheel rolls freely.
 */
using UnityEngine;

public class Tire : MonoBehaviour {

	private JointMotor2D tempMotor;

	float thresholdToDive = -0.8f;
	float maxTorque = 14f;

	private float maxMotorSpeed = 4000f;

	private Rigidbody2D rigidbody2D;
	public WheelJoint2D wheelJoint;	
	
	void Awake() {
		rigidbody2D = GetComponent<Rigidbody2D>();
	}

	void Start() {

		tempMotor = new JointMotor2D();

		// The torque set in Start is set again before each use, because the motor struct is copied
		// into the joint.
		tempMotor.maxMotorTorque = maxTorque;
	}

	public void TireUpdate() {

		wheelJoint.useMotor = false;

		if(rigidbody2D.velocity.y < thresholdToDive && rigidbody2D.velocity.x > 0) {
			wheelJoint.useMotor = false;
			tempMotor.motorSpeed = 0f;
		}
		else if (Pedal.value > 0) {
			// Negative speed drives the wheel forward in the joint's sense. A pedal value of 0.25
			// gives Lerp(0, 4000, 0.25) = 1000, so the speed is -1000; Lerp clamps, so values
			// above 1 cap at -4000.
			tempMotor.motorSpeed = (DoNewMotorspeed(Pedal.value)) * -1;
			tempMotor.maxMotorTorque = maxTorque;
			wheelJoint.motor = tempMotor;
			wheelJoint.useMotor = true;
		}
	}

	private float DoNewMotorspeed(float acceleration) {
		return Mathf.Lerp(0f, maxMotorSpeed, acceleration);
	}
}
