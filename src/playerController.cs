/*
 * Drives a skateboarder from a set of key flags, all in FixedUpdate. PC axes and buttons set the
 * flags through pressButton at the start of each step, and extUpdate clears them at the end; on
 * mobile the flags stay set until releaseButton. Walking mode moves the body directly; while
 * grinding, rotation is frozen and newJump handles jumping off the rail. In skating mode, two
 * downward rays decide grounded. Ground steps handle pushing, braking, driving velocity along the
 * facing, and a one-time landing block that aligns to the ground, checks for bails and banks
 * pending trick points into score. Air steps handle spinning, recording direction inputs and
 * scoring tricks. Death switches to a ragdoll, and playerGrindScript writes isGrinding, landed,
 * dir, lastRot and timeInAir.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class playerController : MonoBehaviour
{
    public float maxSpeed = 5f;
    public float x;
    public float acceleration = 0.2f;
    public float decceleration = 0.3f;
    public float curSpeed;
    Vector3 vel = new Vector3(0f,0f,0f);
    Vector3 target;
    Rigidbody rigidbody;
    public Vector3 lastRot;
    /// <summary>
    /// Either +1 or -1: the direction of travel relative to transform.forward, flipped when a
    /// landing faces the other way.
    /// </summary>
    public int dir = 1;
    public bool isGrinding;
    public int spinSpeed = 5;
    public int turnSpeed = 2;
    public float baseRailSpeed = 3f;
    public bool walking;
    /// <summary>
    /// Upper limit for jumpChargeCur while jump is held; jumpChargeMin is the value it resets to
    /// after each launch.
    /// </summary>
    public float jumpCharge = 1f;
    private float jumpDelayCounter;
    public float jumpChargeMin = 1f;
    private bool jumpPressed;
    public bool landed;
    private float jumpChargeCur = 1f;
    public float jumpChargeAmount = 1f;
    public int jumpStrength = 10;
    public int railJumpMultiplier = 2;
    private bool jumping;
    public Animator animator;
    private int pushNum;
    public float jumpDelay = 0.2f;
    private float pushTime;
    public float timeBeforeDeath = 1f;
    public float pushInterval = 0.5f;
    private float pushFixTimer;
    public Transform headTransform;
    public Transform headTarget;

    private int airPoints;

    public int score;
    private int scoreToAdd;
    float trickStarted;
    float trickEnded;
    int curTrick;
    bool canDoTrick;
    float trickTimer;
    bool jumpStart;
    public float timeInAir;
    public bool autoAccelerate = true;
    /// <summary>
    /// Direction codes entered in the air (A=1, D=2, S=3, W=4), with no code repeated twice in a
    /// row.
    /// </summary>
    public List<int> trickQueue = new List<int>();
    /// <summary>
    /// These three arrays are indexed by trick code: 1-4 are single directions and 5-7 are combos,
    /// while 0 is the no-trick state held in curTrick.
    /// </summary>
    private string[] trickNames = {"x","Kickflip","Heelflip","Shuv-It","FS Shuv-It","Varial Kickflip","Varial Heelflip", "treflip"};
    private int[] trickPoints = {10,2,2,2,2,4,4,7};
    private float[] trickTimes = {0f, 0.583f, 0.6f, 0.75f, 0.75f, 0.75f, 0.667f, 0.8f};
    /// <summary>
    /// A trick counts as unfinished until trickTimes * trickError seconds after it starts, and a
    /// new trick is allowed after trickTimes * (1 - trickError) seconds.
    /// </summary>
    public float trickError = 0.7f;
    public float trickDelay = 0.1f;
    public float groundDist = 0.1f;
    private bool grounded = true;
    public bool onpc = true;

    private bool manny;

    float mannyBal;

    RaycastHit wallHit;

    RaycastHit groundHita;
    RaycastHit groundHitb;

    public bool dead;
    public bool ragdoll;
    public GameObject mesh;

    public Collider mainCollider;
    public Collider[] allColliders; 

    public bool keyW;
    public bool keyA;
    public bool keyS;
    public bool keyD;
    public bool keyJump;
    public bool keyGrind;

    /// <summary>
    /// On PC, the grind flag survives the end of a step at most once per grindcd seconds (see
    /// extUpdate).
    /// </summary>
    public float grindcd = 0.2f;

    public Text scoreText;
    public Text scoreTransitionText;

    public Text testText;

    /// <summary>
    /// Last lateral input: 1 for D, -1 for A; it keeps its value when neither key is held.
    /// </summary>
    public int balanceDir = 1;

    public playerGrindScript pgs;
    public float grindt;

    // Start is called before the first frame update
    void Start()
    {
        scoreText.text = score.ToString();
        rigidbody = GetComponent<Rigidbody>();
        mainCollider = GetComponent<Collider>();
        // Includes inactive children so the ragdoll colliders are found; setRagdoll(false) then
        // switches them off for normal play.
        allColliders = mesh.GetComponentsInChildren<Collider>(true);
        setRagdoll(false);
    }

    void FixedUpdate()
    {
        // Input is turned into key flags first so everything below reads one consistent set.
        pcConvertButtons();
        animator.SetBool("space", keyJump);
        Debug.DrawRay(transform.position, rigidbody.velocity, Color.yellow, 0.0f, false);
        if(!walking)
        {
        if(!isGrinding)
        {
        animator.SetInteger("push", pushNum);
        
        // The push value reaches the animator for one step only, then resets.
        if(pushNum != 0)
        {
            pushNum = 0;
        }

        Debug.DrawRay(transform.position, transform.forward * dir * 200, Color.green, 0.0f, false);
        
        if(!dead)
        {
        // Grounded when either down ray, 1 unit ahead or 0.5 behind the centre, hits within
        // groundDist.
        grounded = Physics.Raycast(transform.position + transform.forward * 1f, -transform.up, groundDist)
        || Physics.Raycast(transform.position + transform.forward * -0.5f, -transform.up, groundDist);

        // The head looks at a point built from position minus velocity, with the whole vector
        // scaled by clamp(speed / 5, 1, 2); for example, speed 7.5 gives 1.5. This is applied only
        // when the signed angle from velocity to the travel facing, times dir, is positive.
        Vector3 headLookRelative = transform.position - rigidbody.velocity;

        Debug.Log(rigidbody.velocity.magnitude);
        float headMulti = Mathf.Clamp(rigidbody.velocity.magnitude/5, 1, 2);
        headLookRelative *= headMulti;

        if((Vector3.SignedAngle(rigidbody.velocity, dir * transform.forward, transform.up) * dir) > 0)
        {
            headTarget.LookAt(headLookRelative);
            headTransform.rotation = Quaternion.RotateTowards(headTransform.rotation, headTarget.rotation, 1000 * Time.deltaTime); 
        }

        if(grounded)
        {
            //grounded
            if(curSpeed < maxSpeed && pushTime >= pushInterval)
            {
                curSpeed += acceleration * maxSpeed * Time.deltaTime;
                if(curSpeed > maxSpeed)
                {
                    curSpeed = maxSpeed;
                }
                pushNum = dir;
                pushTime = 0;
            }
            if(keyS)
            {
                // Braking subtracts only while a full step remains, so curSpeed never goes
                // negative; resetting pushTime delays the next push.
                if(curSpeed > maxSpeed * decceleration * Time.deltaTime)
                    {
                        curSpeed -= maxSpeed * decceleration * Time.deltaTime;
                        pushTime = 0;
                    }
            }

            // Push time advances at 0x, 1x or 2x speed, depending on W and autoAccelerate.
            pushTime += Time.deltaTime * (boolToInt(keyW) + boolToInt(autoAccelerate));

            airPoints = 0;

            if(Physics.Raycast(transform.position, transform.forward * dir, out wallHit, 0f))
            {
                if(Vector3.Dot(transform.forward, wallHit.normal) < 0.8f)
                {
                    rigidbody.rotation = rigidbody.rotation * Quaternion.Euler(new Vector3(1,90,1));
                }
            }
            animator.SetInteger("trick", 0);
            // newJump charges while jump is held and launches on release.
            jumpDelayCounter += 1 *  Time.deltaTime;
            newJump();
            
            // timeInAir is zeroed only in the landing block, so a positive value here means this
            // is the first grounded step after the air; the queued inputs are dropped.
            if(timeInAir > 0)
            {
                trickQueue.Clear();
            }

            if(!jumping && landed)
            {
                if(curSpeed > 0)
                {
                    // Velocity follows the facing times dir at curSpeed * deltaTime. Because
                    // grounded is true here, the term multiplied by !grounded is 0 and y follows
                    // the facing's slope; the added -up then presses the board onto the surface.
                    rigidbody.velocity = new Vector3(transform.forward.x * dir, transform.forward.y * dir * boolToInt(grounded) * boolToInt(landed) + rigidbody.velocity.y * boolToInt(!grounded) / curSpeed, transform.forward.z * dir ) * curSpeed * Time.deltaTime;
                    rigidbody.velocity += -((transform.up) * 1);
                }
            }

            // Runs once per landing: landed is set below and only cleared by leaving the ground or
            // by stopGrind.
            if(!landed)
            {
                animator.SetBool("grounded", true);

                // If the facing now opposes the one saved before takeoff (dot < 0), as after a
                // half spin, dir flips and the board rides the other way.
                if(Vector3.Dot(transform.forward, lastRot) < 0)
                {
                    dir *= -1;    
                }
                animator.SetInteger("dir", dir);

                bool hita = Physics.Raycast(transform.position + transform.forward * 1f, -transform.up, out groundHita, groundDist + 0.2f);
                bool hitb = Physics.Raycast(transform.position + transform.forward * -0.5f, -transform.up, out groundHitb, groundDist + 0.2f);

                // Tilts the body so its up axis matches the average normal of whichever of the two
                // slightly longer rays hit; with a single hit, that normal is used alone.
                Quaternion diff = Quaternion.FromToRotation(rigidbody.transform.up, (groundHita.normal * boolToInt(hita) + groundHitb.normal * boolToInt(hitb))/(boolToInt(hita) + boolToInt(hitb)));

                rigidbody.rotation = diff * rigidbody.rotation;

                Debug.DrawRay(groundHita.normal, groundHita.normal * 5, Color.green, 5f, false);
                Debug.DrawRay(groundHitb.normal, groundHitb.normal * 5, Color.green, 5f, false);

                // Bail check: a trick younger than trickTimes * trickError kills the rider if
                // total airtime exceeds timeBeforeDeath. Example: a Kickflip gives 0.583 * 0.7 ≈
                // 0.41 s.
                if(curTrick != 0 && timeInAir - trickStarted < trickTimes[curTrick] * trickError)
                {
                    if(timeInAir > timeBeforeDeath)
                    {
                        dead = true;
                    }
                }
                
                timeInAir = 0;

                // Air trick points are only banked on a clean landing; a landing that kills discards
                // them.
                if(dead)
                {
                    scoreToAdd = 0;
                }
                combineScore();

                landed = true;
                jumping = false;
                curTrick = 0;
                canDoTrick = true;
                animator.SetBool("jumping", false);
                animator.SetBool("landed", true);
            }

            // Saved every grounded step, so the landing check compares against the facing at
            // takeoff.
            lastRot = transform.forward;

            }

            // Ground turning scales with curSpeed / maxSpeed, so a stopped board does not turn; A
            // gives -1 and D gives +1 around the local y axis.
            target = new Vector3(0, boolToInt(keyA) * -1 + boolToInt(keyD), 0) * curSpeed / maxSpeed * turnSpeed * Time.deltaTime;
            // Physics spin is cleared so rotation comes only from target.
            rigidbody.angularVelocity = new Vector3(0f, 0f, 0f);

            if(!grounded)
            {
                animator.SetBool("grounded", false);
                landed = false;

                RaycastHit hit;
                // Close to the ground below (within groundDist * 2) and tilted more than 45° from
                // upright means a crash.
                if(Physics.Raycast(transform.position, -Vector3.up, out hit, groundDist * 2))
                {
                    if(Vector3.Angle(-Vector3.up, -transform.up) > 45)
                    { 
                       dead = true;
                    }
                }
                Debug.Log(Vector3.Angle(-Vector3.up, -transform.up));

                // After 0.1 s in the air, A/D spin at spinSpeed regardless of speed.
                if(timeInAir > .1)
                {
                    jumpDelayCounter = 0f;
                    target = new Vector3(0, boolToInt(keyA) * -1 + boolToInt(keyD), 0) * spinSpeed * Time.deltaTime;
                }

                // Allows the next trick once trickTimes[curTrick] * (1 - trickError) has passed
                // since the last one started; for a Kickflip that is 0.583 * 0.3 ≈ 0.17 s.
                if((timeInAir - trickStarted > trickTimes[curTrick] * (1 - trickError)))
                {
                    animator.SetInteger("trick", 0);
                    canDoTrick = true;                        
                }

                timeInAir += 1 *  Time.deltaTime;
                    
                string trickq = "";
                int trickBut = 0;
                int trickButNet = 0;

                    int lastQueued = 0;

                    if(trickQueue.Count > 0)
                    {
                        lastQueued = trickQueue[trickQueue.Count - 1];
                    }

                // The first held key in the order A, D, S, W is queued, skipped if it equals the
                // last entry, so holding a key adds it once.
                if(keyA)
                {
                    if(lastQueued != 1)
                    {
                    trickQueue.Add(1);   
                    }
                } else

                if(keyD)
                {
                    if(lastQueued != 2)
                    {
                    trickQueue.Add(2); 
                    }
                } else

                if(keyS)
                {
                    if(lastQueued != 3)
                    {
                        trickQueue.Add(3); 
                    }
                }else

                if(keyW)
                {
                    if(lastQueued != 4)
                    {
                        trickQueue.Add(4); 
                    }
                } 
                
                 trickq = string.Join(",",trickQueue.ToArray());
  
                    
                // A trick fires on a fresh jump press (jumpStart is re-armed only on release),
                // with a non-empty queue, canDoTrick set, and airtime above trickDelay.
                if(keyJump)
                    {
                    if(jumpStart)
                    {
                    if(trickQueue.Count > 0)
                    {
                        if(canDoTrick)
                        {
                            if(timeInAir > trickDelay)
                            {
                                // Combos are matched on the tail of the queue string: S,A,S gives
                                // 7; otherwise S,A gives 5 and W,D gives 6. With no combo, the
                                // last queued direction is used. Example: queue 4,3,1 ends with
                                // "3,1", giving code 5 for 4 points.
                                if(trickq.EndsWith("3,1,3"))
                                {
                                    trickQueue.Add(7);
                                    trickBut = 7;                                
                                }
                                else 
                                {
                                    if(trickq.EndsWith("3,1"))
                                {
                                        trickQueue.Add(5);    
                                        trickBut = 5; 
                                }
                                if(trickq.EndsWith("4,2"))
                                {
                                    trickQueue.Add(6);  
                                    trickBut = 6;                                
                                }
                                }
                                
                                if(trickBut != 0)
                                {
                                    trickButNet = trickBut;
                                }
                                else
                                {
                                    trickButNet = trickQueue[trickQueue.Count - 1];
                                }
                                
                                // Points go into the pending total and are only added to score on
                                // landing.
                                addScore(trickPoints[trickButNet]);
                                Debug.Log("Did a " + trickNames[trickButNet] + "!");
                                animator.SetInteger("trick", trickButNet);
                                // The airtime at the start is kept for the bail check and the
                                // next-trick timing.
                                trickStarted = timeInAir;
                                curTrick = trickButNet;
                                trickQueue.Clear();
                                canDoTrick = false;
                                jumpStart = false;
                            }
                        }  
                    }
                    }
                    }
                
            } 
            
            if(!keyJump)
            {
                jumpStart = true;
            }

            // Rotation is applied only when there is turn or spin input.
            if(target != new Vector3(0,0,0))
            {
            rigidbody.rotation = rigidbody.rotation * Quaternion.Euler(target);
            }
        } else {
            // The ragdoll is switched on once per death.
            if(!ragdoll)
            {
                ragdoll = true;
                setRagdoll(true);
            }
        }
        }
        else
        {
            // While grinding the rail owns position, so rotation is frozen, the trick cleared, and
            // newJump lets the player jump off.
            rigidbody.angularVelocity = new Vector3(0f, 0f, 0f);
            curTrick = 0;
            newJump(false);
        }
        } else 
        {
            // Walking mode: W/S move along the facing, D/A sideways to it and jump/grind along y,
            // each scaled by speed.
            rigidbody.velocity  = new Vector3(
            transform.forward.x * (boolToInt(keyW) - boolToInt(keyS)) + transform.forward.z * (boolToInt(keyD) - boolToInt(keyA)), 
            transform.forward.y * (boolToInt(keyJump) - boolToInt(keyGrind)),
            transform.forward.z * (boolToInt(keyW) - boolToInt(keyS)) - transform.forward.x * (boolToInt(keyD) - boolToInt(keyA)))
            * curSpeed * Time.deltaTime;
        }

        // Runs every step, in walking mode too, so the score label and key flags stay in step.
        extUpdate();
    }

    void pushFix()
    {
    }

    /// <summary>
    /// Holding jump raises jumpChargeCur by jumpChargeAmount per second up to jumpCharge. Releasing
    /// with charge above jumpChargeMin launches once, and jumpPressed blocks further launches until
    /// jump is held again. Ground launch is jumpStrength * jumpChargeCur; for example, 10 * 1 gives
    /// an upward change of 10. A rail launch first ends the grind and uses jumpStrength *
    /// railJumpMultiplier * jumpChargeCur / jumpCharge.
    /// </summary>
    void newJump(bool outOfGrind = false)
    {
        if(keyJump)
        {
            if(jumpChargeCur < jumpCharge)
            {
                jumpChargeCur += Time.deltaTime * jumpChargeAmount;
            }
            jumpPressed = false;
        } else if(jumpChargeCur > jumpChargeMin & !jumpPressed)
        {
            animator.SetBool("landed", false);
            if(isGrinding)
            {
                pgs.stopGrind();
                rigidbody.AddForce((jumpStrength * railJumpMultiplier * jumpChargeCur/jumpCharge) * Vector3.up, ForceMode.VelocityChange);  
            }
            else
            {
                rigidbody.AddForce((jumpStrength * jumpChargeCur) * Vector3.up, ForceMode.VelocityChange);  
            }
            animator.SetBool("jumping", true);
            jumping = true;
            jumpPressed = true;
            jumpChargeCur = jumpChargeMin;
        }
    }

    void jump(bool outOfGrind = false)
    {
        if(keyJump & !jumpPressed)
        {
            if(isGrinding)
            {
                pgs.stopGrind();
                rigidbody.AddForce(transform.up * jumpStrength * railJumpMultiplier, ForceMode.VelocityChange);  
            }
            else
            {
                rigidbody.AddForce(transform.up * jumpStrength, ForceMode.VelocityChange);  
            }
            animator.SetBool("grounded", false);
            animator.SetBool("jumping", true);
            jumping = true;
            jumpPressed = true;
        }
        if(keyJump)
        {
            jumpPressed = false;
        }
    }

    /// <summary>
    /// Turns the animator off and the child colliders on, makes their bodies non-kinematic and the
    /// main body kinematic, then copies the main velocity into each part with vertical speed ×7.
    /// Enabling adds 200 mass to each part; disabling adds 0.
    /// </summary>
    public void setRagdoll(bool rag)
    {
        GetComponent<Animator>().enabled = !rag;
        if(rag)
        {
            animator.SetBool("dead", true);
            animator.SetBool("grounded", true);
        }
        foreach(Collider col in allColliders)
        {
            col.gameObject.GetComponent<Rigidbody>().mass = col.gameObject.GetComponent<Rigidbody>().mass + 200 * boolToInt(rag);
            col.enabled = rag;
            col.gameObject.GetComponent<Rigidbody>().isKinematic = !rag;
            col.gameObject.GetComponent<Rigidbody>().velocity = new Vector3(rigidbody.velocity.x, rigidbody.velocity.y * 7, rigidbody.velocity.z);
        }
        mainCollider.gameObject.GetComponent<Rigidbody>().isKinematic = rag;
    }

    /// <summary>
    /// Adds to the pending total and shows it in the transition label.
    /// </summary>
    public void addScore(int num)
    {
        scoreToAdd += num;
        scoreTransitionText.text = scoreToAdd.ToString();
    }
    
    /// <summary>
    /// Banks the pending total into score and clears the transition label.
    /// </summary>
    public void combineScore()
    {
        score += scoreToAdd;
        scoreToAdd = 0;
        scoreTransitionText.text = "";
    }

    /// <summary>
    /// Maps PC input to button codes: 0 W, 1 A, 2 S, 3 D, 4 jump, 5 grind. It only sets flags, and
    /// extUpdate clears them.
    /// </summary>
    public void pcConvertButtons()
    {
        if(Input.GetAxis("Horizontal") > 0)
        {
            pressButton(3);
        }

        if(Input.GetAxis("Horizontal") < 0)
        {
            pressButton(1);
        }

        if(Input.GetAxis("Vertical") > 0)
        {
            pressButton(0);
        }
        
        if(Input.GetAxis("Vertical") < 0)
        {
            pressButton(2);
        }

        if(Input.GetButton("Jump"))
        {
            pressButton(4);
        }

        if(Input.GetButton("Grind"))
        {
            pressButton(5);
        }
    }

    public void releaseButton(int num)
    {
        if(num == 0)
        {
            keyW = false;
        }
        if(num == 1)
        {
            keyA = false;
        }
        if(num == 2)
        {
            keyS = false;
        }
        if(num == 3)
        {
            keyD = false;
        }
        if(num == 4)
        {
            keyJump = false;
        }
        if(num == 5)
        {
            keyGrind = false;
        }
    }

    public void pressButton(int num)
    {
        if(num == 0)
        {
            keyW = true;
        }
        if(num == 1)
        {
            keyA = true;
        }
        if(num == 2)
        {
            keyS = true;
        }

        if(num == 3)
        {
            keyD = true;
        }
        if(num == 4)
        {
            keyJump = true;
        }
        if(num == 5)
        {
            keyGrind = true;
        }
    }

    /// <summary>
    /// keyGrind is left alone here; extUpdate applies its cooldown instead.
    /// </summary>
    public void resetButtons()
    {
        keyW = false;
        keyA = false;
        keyS = false;
        keyD = false;
        keyJump = false;
    }

    public int boolToInt(bool b)
    {
        int ret = 0;
        if(b)
        {
            ret = 1;
        }
        return ret;
    }

    void extUpdate()
    {
        scoreText.text = score.ToString();

        if(keyD)
        {
            balanceDir = 1;
        } else if(keyA)
        {
            balanceDir = -1;
        }


        // On PC, keyGrind stays set after the step only when grindt has reached grindcd; grindt
        // then restarts. Example: with grindcd 0.2 and 0.02 s steps, that happens about once every
        // 11 steps.
        if(onpc)
        {
            resetButtons();
            if(grindt < grindcd)
            {
                keyGrind = false;
            }
            else {
                grindt = 0f;
            }
            grindt += Time.deltaTime;
        }
    }

}
