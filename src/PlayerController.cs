/*
 * Moves the player's Rigidbody from a velocity vector kept in local axes. Update reads input and
 * picks walk or run speed. It also switches the collider, feet and camera between standing and
 * crouching, standing back up only when no Solid layer is overhead. FixedUpdate writes the stored
 * velocity to the Rigidbody, then moves each horizontal axis toward the input or brakes it, and
 * applies gravity and jumping. Crouching sets a fixed forward slide speed. After release, that
 * speed decays as extra forward speed. Player reads readOnlyVelocity and compares the collider
 * height with crouchHeight.
 */
using System;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    Rigidbody playerRb;

    [Header("Velocity")]
    public float acceleration;
    float actualMaxVelocity;
    public float maxVelocity, maxVelocityRunning = 1;
    [Min(0)]
    public float stopForceMultiplier = 1;

    [Header("Jumping")]
    public float jumpHeight;
    public float gravity;
    public LayerMask solid;

    [Header("Couching")]
    bool isCrouching;
    public CapsuleCollider playerCollider;
    public Transform foots;
    public float checkingRadius;
    public float footsPositionNormal, footsPositionCrouching;
    public Transform playerCamera;
    public float cameraPosNormal, cameraPosCrouching;
    public float normalHeight = 2, crouchHeight = 1;
    public float crouchVelocity;
    float afterCrouchVelocity;
    [Min(0)]
    public float afterCrouchStopMultiplier;
    public float detectRoofDistance;

    [Header("Animations")]
    public Animator camAnimator;
    public string moving = "isMoving";

    public AudioSource footstepsAS;
    public AudioClip[] footstepsAC;


    bool isGrounded;
    Vector3 velocity;
    Vector2 inputs;

    public Vector3 readOnlyVelocity;
    public bool readOnlyIsRunning;

    // Start is called before the first frame update
    void Start()
    {
        playerRb = GetComponent<Rigidbody>();

        foots.localPosition = new Vector3(0, footsPositionNormal, 0);

        playerCamera.localPosition = new Vector3(0, cameraPosNormal, 0);
    }

    // Update is called once per frame
    void Update()
    {
        // Player uses the x and z of this copy to judge whether the player is moving.
        readOnlyVelocity = velocity;

        if ((inputs.x != 0 || inputs.y != 0) && !isCrouching)
            camAnimator.SetBool(moving, true);
        else
            camAnimator.SetBool(moving, false);

        // A new random footstep clip starts only after the previous one finishes, so the step rate
        // follows clip length.
        if (inputs.x != 0 || inputs.y != 0)
            if (!isCrouching && isGrounded && !footstepsAS.isPlaying)
            {
                footstepsAS.clip = footstepsAC[UnityEngine.Random.Range(0, footstepsAC.Length)];
                footstepsAS.Play();
            }

        Inputs();
    }

    void FixedUpdate()
    {
        // The velocity is applied before this step changes it, so input reaches the body one
        // physics step later. The horizontal parts are scaled by the step time and y is not. For
        // example, x = 250 at a 0.02 s step moves 5 units per second.
        playerRb.velocity = transform.right * velocity.x * Time.deltaTime + transform.up * velocity.y + transform.forward * velocity.z * Time.deltaTime;

        if (!isCrouching)
        {
            // With input, x accelerates toward ±actualMaxVelocity. Without input, it brakes by
            // acceleration * stopForceMultiplier and clamps at 0, so it cannot cross zero. For
            // example, acceleration 10, multiplier 2 and x = 15 give 15 - 20, clamped to 0.
            if (inputs.x != 0)
                velocity.x = Mathf.Clamp(
                    velocity.x + acceleration * inputs.x,
                    -actualMaxVelocity, actualMaxVelocity);

            else if (velocity.x < 0)
                velocity.x = Mathf.Clamp(
                    velocity.x + acceleration * stopForceMultiplier,
                    -actualMaxVelocity, 0);

            else if (velocity.x > 0)
                velocity.x = Mathf.Clamp(
                    velocity.x - acceleration * stopForceMultiplier,
                    0, actualMaxVelocity);



            // Forward and back movement on z follows the same accelerate-or-brake rule.
            if (inputs.y != 0)
                velocity.z = Mathf.Clamp(
                    velocity.z + acceleration * inputs.y,
                     -actualMaxVelocity, actualMaxVelocity);

            else if (velocity.z < 0)
                velocity.z = Mathf.Clamp(
                    velocity.z + acceleration * stopForceMultiplier,
                    -actualMaxVelocity, 0);

            else if (velocity.z > 0)
                velocity.z = Mathf.Clamp(
                    velocity.z - acceleration * stopForceMultiplier,
                    0, actualMaxVelocity);

            // The slide carry-over is added after clamping, so z can exceed actualMaxVelocity
            // while the carry-over decays.
            velocity.z += afterCrouchVelocity;


            // Decays by sqrt(crouchVelocity) * afterCrouchStopMultiplier per step. For example,
            // crouchVelocity 100 with multiplier 1 loses 10 per step and ends after 10 steps. It
            // may dip below zero for one step before being zeroed.
            if (afterCrouchVelocity > 0)
                afterCrouchVelocity -= Mathf.Sqrt(crouchVelocity) * afterCrouchStopMultiplier;

            else
                afterCrouchVelocity = 0;
        }
        else
        {
            // Crouching replaces input with a fixed forward slide at crouchVelocity and primes the
            // carry-over for after release.
            velocity.x = 0;
            velocity.z = crouchVelocity;
            afterCrouchVelocity = crouchVelocity;
        }

        // Grounded means a Solid collider lies within checkingRadius of the feet point.
        isGrounded = Physics.CheckSphere(foots.transform.position, checkingRadius, solid);

        // Caps downward speed at -2 while grounded, so falling speed does not build up on the
        // ground.
        if (isGrounded && velocity.y < -2)

            velocity.y = -2;

        velocity.y -= gravity * Time.deltaTime;

        // Holding Space jumps on every grounded step. sqrt(2 * jumpHeight * gravity) is the launch
        // speed that reaches jumpHeight. For example, height 2 and gravity 9.81 give about 6.26.
        if (Input.GetKey(KeyCode.Space) && isGrounded)

            velocity.y = Mathf.Sqrt(jumpHeight * -2 * -gravity);


    }

    void Inputs()
    {
        inputs.x = Input.GetAxisRaw("Horizontal");
        inputs.y = Input.GetAxisRaw("Vertical");


        if (Input.GetKey(KeyCode.LeftShift))
        {
            actualMaxVelocity = maxVelocityRunning;
            readOnlyIsRunning = true;
        }
        else
        {
            actualMaxVelocity = maxVelocity;
            readOnlyIsRunning = false;
        }


        // Crouching applies at once. Standing back up waits until no Solid surface lies within
        // detectRoofDistance above.
        if (Input.GetKey(KeyCode.LeftControl))
        {
            playerCollider.height = crouchHeight;
            foots.localPosition = new Vector3(0, footsPositionCrouching, 0);
            playerCamera.localPosition = new Vector3(0, cameraPosCrouching, 0);
            isCrouching = true;

            readOnlyIsRunning = true;
        }
        else if (!Physics.Raycast(transform.position, Vector3.up, detectRoofDistance, solid))
        {
            playerCollider.height = normalHeight;
            foots.localPosition = new Vector3(0, footsPositionNormal, 0);
            playerCamera.localPosition = new Vector3(0, cameraPosNormal, 0);
            isCrouching = false;
            if (actualMaxVelocity != maxVelocity)
                readOnlyIsRunning = true;
        }

    }

    /// <summary>
    /// Adds to the local-axis velocity. FixedUpdate then scales the horizontal parts by the step
    /// time, like input speed.
    /// </summary>
    public void addVelocity(Vector3 velocityAdd)
    {
        velocity += velocityAdd;
    }
}
