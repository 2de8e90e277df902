/*
 * Moves a progress transform along a polyline of points. When not grinding, each FixedUpdate picks
 * the segment starting at the point nearest target and projects target onto it to place progress.
 * startGrind switches to advancing interpAmount along the segment in direction dir and steps to
 * neighbouring segments at the ends. stopGrind returns to projection.
 */
using UnityEngine;

public class railHandler : MonoBehaviour
{
    public bool active;
    public Transform pointA;
    public Transform pointB;
    public Transform[] points;    
    /// <summary>
    /// Only pb gets an initial value of 1, and pa starts at 0.
    /// </summary>
    public int pa, pb = 1;
    public float speedMultiplier = 1;
    public float railSpeed = 1;

    public Transform progress;
    public Transform target;

    /// <summary>
    /// Forward grinding moves to the next segment at 0.99. Backward grinding moves to the previous
    /// one at 0.01.
    /// </summary>
    public float interpEnd = 0.99f;
    public float interpAmount;
    public int dir = 1;
    float speedFix;

    bool isGrinding = false;

    // Start is called before the first frame update
    void Start()
    {
    }

    void FixedUpdate()
    {
        if(!isGrinding)
        {
            if( points.Length > 2 )
            {
                nearestPoints();
                // When the nearest point is the last one, the previous point is used instead so pb
                // stays in range. With 5 points and nearest index 4, pa is 3 and pb is 4.
                if( pa == points.Length-1)
                    pa--;
                
                pb = pa + 1;
            }
            else
            {
                pb = 1;
                pa = 0;
            }


            float ang = Vector3.Angle(pointA.position-target.position, pointA.position-pointB.position);
            // Cosine times the distance from A gives the length of target's projection onto A→B,
            // and dividing by the segment length turns it into a fraction. For a 10-unit segment
            // with target 6 units from A at 60°, this gives 3/10 = 0.3.
            interpAmount = Mathf.Cos(ang * Mathf.Deg2Rad) * Vector3.Distance(pointA.position, target.position) / Vector3.Distance(pointA.position, pointB.position);
            // Clamping keeps progress between the two points when target lies past either end.
            interpAmount = Mathf.Clamp(interpAmount, 0, 1);

            progress.position = Vector3.Lerp(pointA.position, pointB.position, interpAmount);
        }

        // The projection above used the pair set in the previous FixedUpdate.
        pointA = points[pa];
        pointB = points[pb];
            
        if(isGrinding)
        {
            interpAmount += Time.deltaTime * speedMultiplier * railSpeed * dir * speedFix;
            progress.position = Vector3.Lerp(points[pa].position, points[pb].position, interpAmount);
        
            // Rotates by at most Time.deltaTime degrees per step.
            progress.rotation = Quaternion.RotateTowards(progress.rotation, target.transform.rotation, Time.deltaTime);


            if(interpAmount >= interpEnd && dir == 1)
            {
                // On the last segment there is no step. interpAmount keeps growing, and Lerp
                // clamps progress at the end point.
                if(pb < points.Length-1)
                {
                    pa++;
                    pb++;
                    interpAmount = 0;
                }
            }
            else if(interpAmount <= 1-interpEnd && dir == -1)
            {
                if(pa > 0)
                {
                    pa--;
                    pb--;
                    // Moving backward, the new segment starts at its far end.
                    interpAmount = 1;
                }
            }

            // Scales speed by the first segment's length over the current one's, so speed along
            // the rail stays even. For a 2-unit first segment and a 4-unit current one, speedFix
            // is 0.5.
            speedFix = Vector3.Distance(points[0].position, points[1].position) / Vector3.Distance(points[pa].position, points[pb].position);
        }




        // active is cleared every physics step, so once set it stays true for at most one step.
        active = false;
        
    }

    /// <summary>
    /// Segment switching only checks dir values of 1 and -1.
    /// </summary>
    public void startGrind(int direction)
    {
        dir = direction;
        isGrinding = true;
    }

    public void stopGrind()
    {
        isGrinding = false;
    }

    /// <summary>
    /// Scans every point and sets pa to the nearest one. If no point is within 1000 units, pa is
    /// left unchanged.
    /// </summary>
    void nearestPoints()
    {
        float lenTarget = 1000;

        for (int i = 0; i <= points.Length-1; i++)
        {
            float len = Vector3.Distance(target.position, points[i].position);
            if( len < lenTarget )
            {
                pa = i;
                lenTarget = len;
            }
        }
    }
}
