/*
 * Runs the menu, the time-trial clock and the game-over flow by polling playerController.dead
 * every frame. While the player is dead it stores the high score (time trial only) and money,
 * shows the PC or mobile game-over canvas depending on onpc, and reloads the scene on the Restart
 * button. While alive in time-trial mode the timer counts up, the label shows the seconds left,
 * and passing roundTime sets dead. startGame and the panel methods switch the canvases.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class gameManager : MonoBehaviour
{
    public playerController playerController;
    public GameObject player;
    public GameObject gameOverCanvas;
    public GameObject gameOverMobileCanvas;
    public GameObject menuCanvas;
    public GameObject tutorialCanvas;
    public GameObject trickCanvas;
    public GameObject mobileControlsCanvas;

    public GameObject timerDetails;
    public Text highScoreText;
    public Text timerText;
    int gameMode;
    public float timer;
    public int roundTime = 60;

    int curMoney;

    // Start is called before the first frame update
    void Start()
    {
        gameOverCanvas.SetActive(false);
        highScoreText.text = PlayerPrefs.GetInt("highscore", 0).ToString();
        // Money is read once; the game-over write adds the score to this snapshot, so writing it
        // every dead frame stores the same total instead of adding the score again each frame.
        curMoney = PlayerPrefs.GetInt("money", 0);
        mobileControlsCanvas.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if(playerController.dead)
        {
            // Only time-trial runs (mode 1) can set a new high score.
            if(playerController.score > PlayerPrefs.GetInt("highscore", 0) && gameMode == 1)
            {
                PlayerPrefs.SetInt("highscore", playerController.score);
            } 
                // Repeated every frame while dead; the result is always curMoney + score.
                PlayerPrefs.SetInt("money", curMoney + playerController.score);
            if(playerController.onpc)
            {
                gameOverCanvas.SetActive(true);
            }
            else 
            {
                gameOverMobileCanvas.SetActive(true);
            }

            if(Input.GetButton("Restart"))
            {
                restartt();
            }
        }
        else 
        {
            if(gameMode == 1)
            {
            // Example with roundTime 60: at timer 12.4 the label shows 48; once timer passes 60
            // dead is set and the next frame takes the game-over branch.
            if(timer > roundTime)
            {
                playerController.dead = true;
            }
                timerText.text = (roundTime - Mathf.Floor(timer)).ToString();
                timer += Time.deltaTime;
            }
        }
    }

    public void clearHighScore()
    {
        PlayerPrefs.SetInt("highscore", 0);
        highScoreText.text = "0";
    }

    public void startGame(int mode)
    {
        // 0 is endless, 1 is timeTrial
        menuCanvas.SetActive(false);
        player.SetActive(true);
        gameMode = mode;
        // Time trial blanks the timer label until Update fills it; other modes show timerDetails
        // instead.
        if(mode == 1)
        {
            timerText.text = " ";
        }
        else
        {
            timerDetails.SetActive(true);
        }
        // Touch controls appear only when the player is not on PC.
        if(!playerController.onpc)
        {
            mobileControlsCanvas.SetActive(true);
        }
    }

    public void hidePanels()
    {
        tutorialCanvas.SetActive(false);
        trickCanvas.SetActive(false);
    }

    public void showPanel(int num)
    {
        // 0 opens the tutorial panel; any other number opens the trick panel.
        if(num == 0)
        {
            tutorialCanvas.SetActive(true);
        }
        else 
        {
            trickCanvas.SetActive(true);
        }
    }

    public void restartt()
    {
        // Reloading the scene resets every value held here and on the player, including timer and
        // dead.
        SceneManager.LoadScene("map1", LoadSceneMode.Single);
    }
}
