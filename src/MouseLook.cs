/*
 * Turns the object with mouse movement each frame: horizontal motion yaws it, vertical motion
 * pitches it, and the enum selects which axes apply. Pitch accumulates in rotationY and is
 * clamped, while yaw is read back from the current rotation.
 */
using UnityEngine;

/// MouseLook rotates the transform based on the mouse delta.
/// Minimum and Maximum values can be used to constrain the possible rotation
[AddComponentMenu("Camera-Control/Mouse Look")]
public class MouseLook : MonoBehaviour
{
    public RotationAxes axes = RotationAxes.MouseXAndY;
    public float sensitivityX = 15F;
    public float sensitivityY = 15F;

    /// <summary>
    /// Update never reads minimumX or maximumX, so yaw is unbounded.
    /// </summary>
    public float minimumX = -360F;
    public float maximumX = 360F;

    public float minimumY = -60F;
    public float maximumY = 60F;

    float rotationY = 0F;

    void Update()
    {
        if (axes == RotationAxes.MouseXAndY)
        {
            // Yaw is added to the current euler y rather than stored in a field, so it wraps
            // freely.
            float rotationX = transform.localEulerAngles.y + Input.GetAxis("Mouse X") * sensitivityX;

            rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
            // With the default limits, an accumulated 75 is clamped to 60. Pitch is negated when
            // applied, so moving the mouse up tilts the view upward.
            rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);

            // Roll is always forced to 0.
            transform.localEulerAngles = new Vector3(-rotationY, rotationX, 0);
        }
        else if (axes == RotationAxes.MouseX)
        {
            transform.Rotate(0, Input.GetAxis("Mouse X") * sensitivityX, 0);
        }
        else
        {
            rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
            rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);

            transform.localEulerAngles = new Vector3(-rotationY, transform.localEulerAngles.y, 0);
        }
    }

    /// <summary>
    /// Freezing a Rigidbody's rotation stops physics from turning the object against the angles the
    /// mouse sets.
    /// </summary>
    void Start()
    {
        // Make the rigid body not change rotation
        if (GetComponent<Rigidbody>())
            GetComponent<Rigidbody>().freezeRotation = true;
    }

    public enum RotationAxes
    {
        MouseXAndY = 0,
        MouseX = 1,
        MouseY = 2
    }
}
