using UnityEngine;

public class cameraMove : MonoBehaviour
{
    public float speed = 1;
    public float distToMove = 0.1f;

    public Transform target;

    public bool rotation;

    public float rotSpeed = 1;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        // Inside distToMove the camera stops chasing, which avoids jitter when already at the
        // target.
        if(Vector3.Distance(transform.position, target.position) > distToMove)
        {
            // Time.deltaTime inside FixedUpdate returns the fixed step, so speed is in units per
            // second.
            transform.position = Vector3.MoveTowards(transform.position, target.position, speed * Time.deltaTime);
        }
        if(rotation)
        {
            transform.rotation = Quaternion.RotateTowards(transform.rotation, target.transform.rotation, rotSpeed * Time.deltaTime);
        }
    }
}
