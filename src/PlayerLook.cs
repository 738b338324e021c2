/*
 * First-person look. Mouse axes, and optional keyboard axes, yaw the player body and pitch this
 * transform. Pitch accumulates in xRotation and is clamped between minRotation and maxRotation.
 * OptionsMenu writes the mouse sensitivities at runtime.
 */
using UnityEngine;

public class PlayerLook : MonoBehaviour
{
    public float mouseSensibilityX = 2, mouseSensibilityY = 2;
    public float minRotation = -90, maxRotation = 90;


    [Header("Keyboard Camera Movement")]
    public bool allowKeyboardViewMovement;
    public Transform playerBody;
    public float keySensibilityX = 100, keySensibilityY = 100;
    public string horizontalView = "ViewHorizontal", verticalView = "ViewVertical";

    float xRotation;

    void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;
    }

    void Update()
    {
        // Mouse axes are already this frame's movement, so they are not scaled by deltaTime;
        // timeScale keeps the view still while the pause menu has frozen time.
        float mouseX = Input.GetAxis("Mouse X") * mouseSensibilityX * Time.timeScale;
        float mouseY = Input.GetAxis("Mouse Y") * mouseSensibilityY * Time.timeScale;


        // Subtracting makes an upward mouse move tilt the view up. With the default limits, an
        // accumulated pitch of -95 clamps to -90.
        xRotation -= mouseY;
        xRotation = Mathf.Clamp(xRotation, minRotation, maxRotation);

        transform.localRotation = Quaternion.Euler(xRotation, 0, 0);
        playerBody.Rotate(Vector3.up * mouseX);


        if (allowKeyboardViewMovement)
        {
            // Keyboard axes are rates, so unlike the mouse they are scaled by deltaTime. Since
            // deltaTime is 0 while timeScale is 0, they also stop during pause.
            float viewX = Input.GetAxis(horizontalView) * keySensibilityX * Time.deltaTime;
            float viewY = Input.GetAxis(verticalView) * keySensibilityY * Time.deltaTime;


            xRotation -= viewY;
            xRotation = Mathf.Clamp(xRotation, minRotation, maxRotation);

            transform.localRotation = Quaternion.Euler(xRotation, 0, 0);
            playerBody.Rotate(Vector3.up * viewX);
        }




    }
}
