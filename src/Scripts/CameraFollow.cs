/*
 * Eases the camera toward the player's x and y in fixed steps, then clamps each axis between
 * minPosition and maxPosition.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {
    [SerializeField] private float smoothSpeed = 10f;
    [SerializeField] private Transform player;

    private Vector3 desiredPosition;

    [Header("Min")]
    [SerializeField] private Vector3 minPosition;

    [Header("Max")]
    [SerializeField] private Vector3 maxPosition;

    void FixedUpdate() {
        desiredPosition = new Vector3(player.transform.position.x, player.transform.position.y, this.gameObject.transform.position.z);

        // In FixedUpdate deltaTime is the fixed step, so with 10 and a 0.02 step the camera closes
        // 20% of the gap each step.
        this.gameObject.transform.position = Vector3.Lerp(this.gameObject.transform.position, desiredPosition, smoothSpeed * Time.deltaTime);

        // z is clamped too, so the min and max z must include the camera's own z.
        transform.position = new Vector3(Mathf.Clamp(transform.position.x, minPosition.x, maxPosition.x), Mathf.Clamp(transform.position.y, minPosition.y, maxPosition.y), Mathf.Clamp(transform.position.z, minPosition.z, maxPosition.z));
    }
}
