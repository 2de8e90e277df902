using UnityEngine;

public class trickCamera : MonoBehaviour
{
    public Transform target;
    public Vector3 dir;
    public float rotSpeed = 1;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    void FixedUpdate()
    {
        // Direction is stored each physics step before the camera turns toward the target.
        dir = target.position - transform.position;
        transform.LookAt(target.position);
    }
}
