using UnityEngine;

public class ShredderTrack : MonoBehaviour {
    [SerializeField] private Transform startPoint;
    [SerializeField] private Transform endPoint;
    [SerializeField] private float speed;

    public bool endReached;

    // Moves back and forth between startpoint and endpoint
    void Update() {
        // Startpoint towards endpoint
        if (!endReached) {
            transform.position = Vector2.MoveTowards(transform.position, endPoint.position, speed * Time.deltaTime);
        }
        // Endpoint towards startpoint
        else {
            transform.position = Vector2.MoveTowards(transform.position, startPoint.position, speed * Time.deltaTime);
        }

        // Switch direction
        if (transform.position == startPoint.position) {
            endReached = false;
        }
        // Switch direction
        else if (transform.position == endPoint.position) {
            endReached = true;
        }
    }
}
