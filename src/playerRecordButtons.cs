/*
 * Records and replays six boolean inputs of a playerController, sampled on a grid of timeStep
 * seconds. startRecording resets the clock and stores the player's pose, then Update copies the
 * controller's keys into each newly reached slot. startPlaying resets the clock, restores that
 * pose, and Update writes the stored keys back into the controller. Each start method sets its own
 * flag and clears the other, so the two modes don't run together.
 */
using UnityEngine;

public class playerRecordButtons : MonoBehaviour
{
    public bool record = true;
    public bool save = true;
    public bool play = true;
    public float timeStep = 0.1f;
    public float timeToRecord = 60f;
    public float maxLen = 0f;
    Vector3 startPos = new Vector3(0, 0, 0);
    Quaternion startRot = new Quaternion(1, 1, 1, 1);

    public bool recording = false;
    public bool playing = false;

    public playerController playerController;

    bool[] keyW,
        keyA,
        keyS,
        keyD,
        keyJump,
        keyGrind;
        
    float time = 0;
    float lastTime = 0;

    // Start is called before the first frame update
    void Start()
    {
        // maxLen is the last slot index. With timeToRecord 60 and timeStep 0.1 it is 600, so each
        // array gets 601 slots.
        maxLen = Mathf.Round(timeToRecord/timeStep);
        int len = Mathf.Max(0, (int)maxLen + 1);
        keyW = new bool[len];
        keyA = new bool[len];
        keyS = new bool[len];
        keyD = new bool[len];
        keyJump = new bool[len];
        keyGrind = new bool[len];
    }

    // Update is called once per frame
    void Update()
    {
        if(recording)
        {
            // time counts steps rather than seconds, and its floor is the slot index. After 0.25 s
            // with timeStep 0.1, time is 2.5 and frame is 2.
            time += Time.deltaTime / timeStep;
            int frame = Mathf.RoundToInt(Mathf.Floor(time));

            // Once frame passes maxLen nothing more is written, but time keeps growing.
            if(frame <= maxLen)
            {
                // lastTime holds the previous fractional time, so a slot is written only on the
                // first Update that reaches it. If one Update jumps several steps, the slots in
                // between keep their old values.
                if(frame > lastTime)
                {
                    keyW[frame] = playerController.keyW;
                    keyA[frame] = playerController.keyA;
                    keyS[frame] = playerController.keyS;
                    keyD[frame] = playerController.keyD;
                    keyJump[frame] = playerController.keyJump;
                    keyGrind[frame] = playerController.keyGrind;
                }
            }

            // This stores the fractional time, not the frame index.
            lastTime = time;
        }
        if(playing)
        {
            time += Time.deltaTime / timeStep;
            int frame = Mathf.RoundToInt(Mathf.Floor(time));

            if(frame <= maxLen)
            {
                if(frame > lastTime)
                {
                    playerController.keyW = keyW[frame];
                    playerController.keyA = keyA[frame];
                    playerController.keyS = keyS[frame];
                    playerController.keyD = keyD[frame];
                    playerController.keyJump = keyJump[frame];
                    playerController.keyGrind = keyGrind[frame];
                }
            }

            lastTime = time;

        }
    }

    public void startRecording()
    {
        time = 0;
        recording = true;
        playing = false;

        // Storing the pose here lets startPlaying put the player back at the same start before the
        // replayed inputs begin.
        startPos = playerController.transform.position;
        startRot = playerController.transform.rotation;
    }

    public void startPlaying()
    {
        time = 0;
        playing = true;
        recording = false;
        playerController.transform.position = startPos;
        playerController.transform.rotation = startRot;
    }
}
