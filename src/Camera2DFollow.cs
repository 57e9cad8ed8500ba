using UnityEngine;

/// <summary>
/// Keeps the target in view: the camera takes its x and y and keeps its own z.
/// </summary>
public class Camera2DFollow : MonoBehaviour
{
    public Transform target;
    public Rigidbody2D targetBody;

    void LateUpdate()
    {
        if (target == null) return;
        transform.position = new Vector3(target.position.x, target.position.y, transform.position.z);
    }
}
