/*
 * Drives the player's car physics, with PlayerUpdate and PlayerFixedUpdate called by another
 * object rather than by Unity itself. Each physics step sets engine pitch from speed and pedal,
 * damps or forces angular velocity, and times how long the car stays upside down, resetting it
 * upright after the limit. Parent objects are told about flip warnings, resets and stopping
 * through SendMessageUpwards, while children receive ResetVelocity by broadcast.
 */
using UnityEngine;

public class Car : MonoBehaviour {
    
    private Transform transform;
    private Rigidbody2D rigidbody2D;
    private AudioSource audioSource;
    public WheelJoint2D motorJoint;

    private Tire tireComponent;

    private Rigidbody2D[] allRigidbodies;

    private float pitchLevel = 0.5f;

    public AnimationCurve angVeloCurve;

    private const float flipMaxAngle = 250f;
    private const float flipMinAngle = 80f;
    private float flipHelpLimit = 1.7f;
    private float flipTimer;
    private bool flipped;

    private const float warningMaxAngle = 148f;
    private const float warningMinAngle = 55f;
    private const float warningMinVelocity = 15f;
    private const int disableWarningDistance = 1200;
    private bool warningEnabled = true;

    /// <summary>
    /// Awake caches every child Rigidbody2D, including the car body itself, so CarReset can stop
    /// the whole vehicle.
    /// </summary>
    void Awake()
    {
        transform = GetComponent<Transform>();
        rigidbody2D = GetComponent<Rigidbody2D>();
        allRigidbodies = transform.gameObject.GetComponentsInChildren<Rigidbody2D>();
        audioSource = GetComponent<AudioSource>();
        tireComponent = GetComponent<Tire>();
    }

    public void PlayerUpdate()
    {
        tireComponent.TireUpdate();
    }

    public void PlayerFixedUpdate()
    {
        float sqrVelo = rigidbody2D.velocity.sqrMagnitude;    // assign speed by velocity
        // Pitch never drops below pitchLevel, e.g. sqrVelo 14 with full pedal gives max(1, 2 + 3)
        // * 0.5 = 2.5.
        audioSource.pitch = Mathf.Max(1, sqrVelo / 7 + 3 * Pedal.value) * pitchLevel;

        // Any leftward motion forces a fixed backward spin, overriding the damping branches below.
        if (rigidbody2D.velocity.x < 0)
        {
            rigidbody2D.angularVelocity = -30;
        }
        else if (rigidbody2D.angularVelocity > 10 && sqrVelo < 9)
        {
            // Slow, spinning car: x reaches only 0.9 here because sqrVelo stays under 9, and the
            // curve value scales the spin.
            float x = Mathf.Min(sqrVelo * 0.1f, 1);
            float addAngVelo = angVeloCurve.Evaluate(x);
            rigidbody2D.angularVelocity = rigidbody2D.angularVelocity * addAngVelo;
        }
        else if (rigidbody2D.angularVelocity > 50)      // limit angular velocity
        {
            // Releasing the pedal kills spin entirely, while full pedal keeps 70% of it each step.
            rigidbody2D.angularVelocity = rigidbody2D.angularVelocity * Mathf.Lerp(0, 0.7f, Pedal.value);
        }

        // if car fliped start timer
        if (!flipped && transform.rotation.eulerAngles.z > flipMinAngle && transform.rotation.eulerAngles.z < flipMaxAngle)
        {
            flipTimer += Time.fixedDeltaTime;
            // Time accumulates only while the z angle stays between 80 and 250 degrees; leaving
            // that range clears it.
            if (flipTimer >= flipHelpLimit)
                CarReset();
        }
        else if (flipTimer != 0)
        {
            flipTimer = 0;
        }

        // if car almost fliped and not moving == send warning
        if (warningEnabled && 
            sqrVelo < warningMinVelocity &&
            transform.rotation.eulerAngles.z > warningMinAngle &&
            transform.rotation.eulerAngles.z < warningMaxAngle)
        {
            // Fires every step while slow (sqrVelo under 15) and tilted between 55 and 148
            // degrees.
            SendMessageUpwards("EnableFlipWarning");
        }

        // check if player stopped during flip after crash
        if (GameController.CurrentGameState == GameController.GameState.PreTimeOut)
        {
            // Negative x velocity also counts as stopped, and the message repeats each step.
            if (rigidbody2D.velocity.x < 0.3f)
            {
                SendMessageUpwards("CarStopped");
            }
        }
    }

    void CarReset()
    {
        // Resetting is skipped while the game is paused.
        if (Time.timeScale == 0)
            return;

        SendMessageUpwards("PlayerReseted");
        
        // set car components to 0 velocity
        transform.position = new Vector2(transform.position.x, transform.position.y + 0.3f);
        transform.rotation = Quaternion.identity;

        // The car's own body is in allRigidbodies too, so it is zeroed here before getting its
        // forward push.
        foreach (Rigidbody2D c in allRigidbodies)
        {
            c.velocity = Vector3.zero;
            c.angularVelocity = 0;
        }

        // set initial non zero velocity
        rigidbody2D.velocity = new Vector2(2, 0);
        rigidbody2D.angularVelocity = 0;
        
        BroadcastMessage("ResetVelocity");
        InitFlip();
    }

    void InitFlip()
    {
        flipped = false;
        flipTimer = 0;
    }
    
    public void PreTimeOut()
    {
        ResetMotor();
    }

    void ResetMotor()
    {
        // JointMotor2D is a struct, so a fresh copy with zero speed must be assigned back to the
        // joint.
        JointMotor2D motor = new JointMotor2D();
        motor.motorSpeed = 0;
        motorJoint.motor = motor;
    }
    
    public void GameOver()
    {
        InitFlip();
        ResetMotor();
        // A missing key reads as 0, so warnings stay on until a record beyond 1200 is saved.
        if (PlayerPrefs.GetInt("Record Distance") > disableWarningDistance)
        {
            warningEnabled = false;
            SendMessageUpwards("DestroyFlipWarning");
        }
    }
}
