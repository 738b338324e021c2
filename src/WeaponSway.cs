using UnityEngine;

/// <summary>
/// Sways the sword against mouse movement and eases it back to where it rests.
/// </summary>
public class WeaponSway : MonoBehaviour
{
    public float amount = 0.02f, maxAmount = 0.06f, smooth = 6;

    Vector3 initialPosition;

    void Start()
    {
        initialPosition = transform.localPosition;
    }

    void Update()
    {
        // The sword lags behind the view, so it moves against the mouse, up to maxAmount.
        float movementX = Mathf.Clamp(-Input.GetAxis("Mouse X") * amount, -maxAmount, maxAmount);
        float movementY = Mathf.Clamp(-Input.GetAxis("Mouse Y") * amount, -maxAmount, maxAmount);

        Vector3 finalPosition = new Vector3(movementX, movementY, 0);
        transform.localPosition = Vector3.Lerp(transform.localPosition, finalPosition + initialPosition, Time.deltaTime * smooth);
    }
}
