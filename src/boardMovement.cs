using UnityEngine;

public class boardMovement : MonoBehaviour
{
    public int speed = 20;
    Rigidbody rigidbody;
    // Start is called before the first frame update
    void Start()
    {
        rigidbody = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        // Overwrites the whole velocity each frame, so gravity and any sideways motion are
        // cleared; only forward/back input moves the board.
        rigidbody.velocity = new Vector3(0f, 0f, Input.GetAxis("Vertical")) * speed;
    }
}
