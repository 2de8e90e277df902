using UnityEngine;

public class curveTest : MonoBehaviour
{
    public Transform pointA;
    public Transform pointB;

    public Transform progress;

    float interpAmount;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Never reset, so progress reaches pointB after one second and stays there because Lerp
        // clamps at 1.
        interpAmount += Time.deltaTime;
        progress.position = Vector3.Lerp(pointA.position, pointB.position, interpAmount);
    }
}
