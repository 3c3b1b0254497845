/*
 * Turns a 2D stick vector into movement values relative to a view direction: a speed from 0 to 1
 * and a signed turn amount from -1 to 1. The view direction comes from a camera Transform or an
 * explicit vector. The second and third overloads also return the world move direction.
 */
using UnityEngine;

public class JoystickToEvents : MonoBehaviour
{

    public static void Do(
    Transform root,
    Transform camera,
    ref float speed,
    ref float direction,
        UnityEngine.Vector2 JoyDir)
    {
        Vector3 characterDirection = root.forward;
        Vector3 moveDir;

        float x = JoyDir.x;
        float y = JoyDir.y;
        moveDir = new Vector3(x, 0, y);

        Vector3 cameraDirection = camera.forward;
        cameraDirection.y = 0.0f;
        // The camera forward is flattened to the ground. Stick up then means away from the camera,
        // and stick right means the camera's right.
        Quaternion referentialShift = Quaternion.FromToRotation(Vector3.forward, cameraDirection);
        Vector3 moveDirection = referentialShift * moveDir;

        Vector2 inputMoveDirection = new Vector2(x,y);
        // Speed is the stick magnitude clamped to 1. Example: (0.3, 0.4) gives 0.5. At 0.01 or
        // less, direction is forced to 0.
        speed = Mathf.Clamp(inputMoveDirection.magnitude, 0f, 1f);

        if (speed > 0.01f)
        {
            Vector3 axis = Vector3.Cross(characterDirection, moveDirection);
            // Unsigned angle divided by 180, with the sign from the cross product's y; a turn to
            // the right is positive. Example: character and camera both face +z and the stick is
            // (1, 0). The move is +x, the angle is 90 degrees and the cross y is +1, so direction
            // is +0.5.
            direction = Vector3.Angle(characterDirection, moveDirection) / 180f * (axis.y < 0 ? -1 : 1);
        }
        else
        {
            direction = 0.0f;
        }
    }

    /// <summary>
    /// Same computation as the overload above, but it also returns the camera-relative move vector.
    /// That vector is not normalised: its length equals the raw stick magnitude.
    /// </summary>
    public static void Do(
    Transform root,
    Transform camera,
    ref float speed,
    ref float direction,
    out Vector3 MoveDir,
        UnityEngine.Vector2 JoyDir)
    {
        Vector3 characterDirection = root.forward;

        float x = JoyDir.x;
        float y = JoyDir.y;
        Vector3 moveDir = new Vector3(x, 0, y);

        Vector3 cameraDirection = camera.forward;
        cameraDirection.y = 0.0f;
        Quaternion referentialShift = Quaternion.FromToRotation(Vector3.forward, cameraDirection);
        MoveDir = referentialShift * moveDir;

        Vector2 inputMoveDirection = new Vector2(x, y);
        speed = Mathf.Clamp(inputMoveDirection.magnitude, 0f, 1f);

        if (speed > 0.01f)
        {
            Vector3 axis = Vector3.Cross(characterDirection, MoveDir);
            direction = Vector3.Angle(characterDirection, MoveDir) / 180f * (axis.y < 0 ? -1 : 1);
        }
        else
        {
            direction = 0.0f;
        }
    }
    /// <summary>
    /// Uses Dir in place of the camera forward, with its y also zeroed before the rotation is
    /// built.
    /// </summary>
    public static void DoDir(
    Transform root,
    Vector3 Dir,
    ref float speed,
    ref float direction,
    out Vector3 MoveDir,
        UnityEngine.Vector2 JoyDir)
    {
        Vector3 characterDirection = root.forward;

        float x = JoyDir.x;
        float y = JoyDir.y;
        Vector3 moveDir = new Vector3(x, 0, y);

        Vector3 cameraDirection = Dir;
        cameraDirection.y = 0.0f;
        Quaternion referentialShift = Quaternion.FromToRotation(Vector3.forward, cameraDirection);
        MoveDir = referentialShift * moveDir;

        Vector2 inputMoveDirection = new Vector2(x, y);
        speed = Mathf.Clamp(inputMoveDirection.magnitude, 0f, 1f);

        if (speed > 0.01f)
        {
            Vector3 axis = Vector3.Cross(characterDirection, MoveDir);
            direction = Vector3.Angle(characterDirection, MoveDir) / 180f * (axis.y < 0 ? -1 : 1);
        }
        else
        {
            direction = 0.0f;
        }
    }
}
