/*
 * Holds a single follow camera behind a target. Mouse drags change its yaw and height, and it
 * eases toward the target's height. Drag begin and end toggle a flag. While that flag is set,
 * Update applies the per-frame mouse delta. LateUpdate then rebuilds the camera position from
 * lookAtAngle, height and distance, and aims at the target.
 */
using UnityEngine;

public class CamFollow : MonoBehaviour
{

    public float distance = 2.75f;
    public float height = 2.5f;
    public float heightDamping = 2.0f;

    public Transform target;
    public float rotationDamping;
    public float lookAtAngle;

    public static CamFollow current;
    private Animator anim;

    private bool Isdrag;
    private Vector3 m_vPrePos;

    void Awake()
    {

        // A second instance only logs an error; current keeps pointing at the first.
        if (current == null)
        {
            current = this;
        }
        else
        {
            Debug.LogError("Not Single camFollow");
        }
        anim = GetComponent<Animator>();
    }
    public void ShakingCam()
    {

    }
    public void OnDragBegin()
    {
        m_vPrePos = Input.mousePosition;
        Isdrag = true;
    }
    public void OnDragEnd()
    {
        m_vPrePos = Input.mousePosition;
        Isdrag = false;
    }
    /// <summary>
    /// m_vPrePos is reset after each step, so each frame applies only that frame's movement.
    /// Example: a 100 px horizontal drag turns lookAtAngle by 28 degrees, and a 10 px upward drag
    /// lowers height by 1.2. Height stays within 1 to 6.
    /// </summary>
    public void OnDrag()
    {
        Vector3 vDrag = Input.mousePosition - m_vPrePos;
        lookAtAngle += vDrag.x * 0.28f;
        height -= vDrag.y * 0.12f;
        height = Mathf.Clamp(height, 1, 6);
        m_vPrePos = Input.mousePosition;
    }
    void Update()
    {
        if (Isdrag)
        {
            OnDrag();
        }
    }
    void LateUpdate()
    {

        // Early out if we don't have a target
        if (!target) return;

        // Calculate the current rotation angles
        float wantedRotationAngle = target.eulerAngles.y;
        float wantedHeight = target.position.y + height;

        // The lerp result is not stored back into lookAtAngle, so each frame gives the same fixed
        // blend toward the target's yaw. With rotationDamping at its default of 0, the camera yaw
        // is exactly lookAtAngle.
        float currentRotationAngle = lookAtAngle;
        float currentHeight = transform.position.y;
        // Damp the rotation around the y-axis
        currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);

        // Damp the height
        currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

        // Convert the angle into a rotation
        Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

        // Set the position of the camera on the x-z plane to:
        // distance meters behind the target
        transform.position = target.position;
        // Steps back by distance along the rotated forward. The y is then replaced by the damped
        // height.
        transform.position -= currentRotation * Vector3.forward * distance;

        // Set the height of the camera
        transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);

        // Always look at the target
        transform.LookAt(target);
    }
}
