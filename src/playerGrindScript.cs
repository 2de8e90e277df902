/*
 * Attaches the player to rails and detaches them. When not grinding, each physics step picks the
 * rail whose progress marker is nearest, moves that rail's target to the player, and starts a
 * grind once the grind flag is set, the cooldown has passed and the player is within maxDist.
 * While grinding, each step pins the player's rigidbody to the rail's progress marker with zero
 * velocity and passes the speed ratio to the rail. The grind ends when balance leaves ±balanceEnd
 * or the player nears the rail's far end. stopGrind hands control back by setting playerController
 * fields so its next step treats the player as airborne.
 */
using UnityEngine;


public class playerGrindScript : MonoBehaviour
{
    public playerController playerController;
    public railHandler railHandler;
    public float balance;
    private float lastSpd;
    private bool isGrinding;
    private float speedStore;
    private int dir;
    public float bailPercent = 0.9f;
    private float grindCD;
    public float maxDist = 0.9f;
    public float balanceMultiplier = 1f;
    int balanceDir = 1;

    public float balanceEnd = 1f;
    public float grindDelay = 0.2f;

    public railHandler[] rails; 

    // Start is called before the first frame update
    void Start()
    {

    }

    void FixedUpdate()
    {
        // The nearest rail is picked only while not grinding, so the rail in use stays until the
        // grind ends.
        if(!isGrinding)
        {
            nearestRail();
        }
        // The current rail is marked active every step, whether or not a grind is running.
        railHandler.active = true;
        if(isGrinding)
        {
            // Example: curSpeed 3 of maxSpeed 5 gives a multiplier of 0.6.
            railHandler.speedMultiplier = playerController.curSpeed / playerController.maxSpeed;

            Transform grindTransform = railHandler.progress;
            // Overwritten every step so physics cannot carry the player off the rail.
            playerController.GetComponent<Rigidbody>().position = grindTransform.position;
            playerController.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 0f);

            if(balance < -balanceEnd || balance > balanceEnd)
            {
                stopGrind();
            }
        } else 
        {
            if(playerController.keyGrind)
            {
                // grindCD restarts at 0 in stopGrind, so a new grind is blocked for grindDelay
                // seconds after leaving a rail.
                if(grindCD > grindDelay)
                {
                    if(Vector3.Distance(playerController.transform.position, railHandler.progress.transform.position) < maxDist)
                    {
                        startGrind();
                    }
                }
            }
            if(grindCD < grindDelay)
            {
                grindCD += Time.deltaTime;
            }
            // The rail's target follows the player while not grinding.
            railHandler.target.transform.position = playerController.transform.position;
        }
        
        if(isGrinding)
        {
            // End-of-rail exit: going forward, past bailPercent of the segment where pb is the
            // last index of points. Going backward, past bailPercent from the other end while pa
            // is 0.
            if(dir == 1)
            {
                if(railHandler.interpAmount > bailPercent)
                {
                    if(railHandler.pb == railHandler.points.Length - 1)
                    {
                        stopGrind();
                    }
                }
            } else if(dir == -1)
            {
                if((1f - railHandler.interpAmount) > bailPercent)
                {
                    if(railHandler.pa == 0)
                    {
                        stopGrind();
                    }
                }
            }
        }
    }

    public void startGrind()
    {
        speedStore = playerController.curSpeed;
        isGrinding = true;
        playerController.isGrinding = true;
        // Moving against the A-to-B direction (negative dot) grinds with dir -1.
        if(Vector3.Dot(playerController.GetComponent<Rigidbody>().velocity, railHandler.pointB.transform.position - railHandler.pointA.transform.position) < 0)
        {
            dir = -1;
        }
        else
        {
            dir = 1;
        }
        railHandler.startGrind(dir);
        playerController.animator.SetInteger("trick", 0);
        playerController.animator.SetBool("grounded", true);
        // Trick state from the air is cleared so nothing carries over into the grind.
        playerController.trickQueue.Clear();
    }

    public void stopGrind()
    {
        isGrinding = false;
        playerController.isGrinding = false;
        grindCD = 0;
        railHandler.stopGrind();
        // Exit velocity points from the player toward pointB with magnitude curSpeed / 50, times
        // the rail's dir; for example, curSpeed 5 gives 0.1.
        playerController.GetComponent<Rigidbody>().velocity = (railHandler.pointB.transform.position - playerController.transform.position).normalized * (playerController.curSpeed / 50) * railHandler.dir;
        playerController.dir = 1; 
        // With landed false, the player's next grounded step runs its landing block. lastRot along
        // the rail drives the dir flip there, and timeInAir starting at trickDelay lets a trick
        // fire right after leaving the rail.
        playerController.landed = false;
        playerController.lastRot = railHandler.dir * railHandler.pointB.transform.position - railHandler.dir * railHandler.pointA.transform.position;
        playerController.timeInAir = playerController.trickDelay;
    }

    private void nearestRail()
    {
        // Only rails closer than 1000 units can be picked; if none is, the current rail is kept,
        // and on equal distances the earlier rail in the array wins.
        float shortestDist = 1000f;

        foreach (railHandler railHold in rails)
        {
            float distHold = Vector3.Distance(playerController.transform.position, railHold.progress.position); 
            if(distHold < shortestDist)
            {
               railHandler = railHold;
               shortestDist = distHold;
            }
        }
    }
}
