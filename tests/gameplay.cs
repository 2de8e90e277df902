/*
 * Plays scripted rounds of the game and checks the rider, the UI and the saved PlayerPrefs
 * afterwards. Every test starts from the base class's freshly loaded map and its own PlayerPrefs
 * file. It drives play by sending lines to run: a leading number is a count of frames, optionally
 * with keys held, and "click" lines name an object, a method and an argument. The grind, jump and
 * land helpers loop frames until a flag changes or a cap is reached, so a stuck rider fails the
 * assertion that follows instead of hanging the test.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class gameplay : scene
{
    [Fact]
    public void aRoundStartsWithTheMobileControlsOnlyOnTouch()
    {
        // Mode 0 is the plain round; the time-trial test passes 1 instead.
        run("click game startGame 0");
        Assert.False(shown("menu"));
        Assert.True(shown("player"));
        Assert.False(shown("mobileControls"));

        // Reloading with true gives the touch setup, so the second start must show the controls
        // that the first start hid.
        map1.load(true);
        run("click game startGame 0");
        Assert.True(shown("mobileControls"));
    }

    [Fact]
    public void ridingPushesUpToMaxSpeedBrakesAndTurns()
    {
        run("click game startGame 0");
        // This run is 100 frames with no key, which gives the baseline from pushing alone. With W
        // held, the next 100 frames must add more than 1.5 times that baseline: a baseline of 2
        // needs a speed above 5.
        run("100");
        float pushed = rider.curSpeed;
        run("100 W");
        Assert.True(rider.curSpeed - pushed > pushed * 1.5f);
        run("300 W");
        // Exact equality means the speed clamps at maxSpeed rather than only approaching it.
        Assert.Equal(rider.maxSpeed, rider.curSpeed);
        Assert.True(rider.transform.position.z > 10);

        run("20 D");
        Assert.True(rider.transform.forward.x > 0.3f);
        // A is held twice as long as D was, so the rider must swing past straight ahead to the
        // other side.
        run("40 A");
        Assert.True(rider.transform.forward.x < -0.3f);

        run("10 S");
        Assert.True(rider.curSpeed < rider.maxSpeed);
        run("300 S");
        // The range lets braking settle near zero without requiring an exact stop.
        Assert.InRange(rider.curSpeed, 0f, 1.5f);
    }

    [Theory]
    [InlineData("A", 1)]
    [InlineData("D", 2)]
    [InlineData("S", 3)]
    [InlineData("W", 4)]
    [InlineData("S A", 5)]
    [InlineData("W D", 6)]
    [InlineData("S A S", 7)]
    public void aChargedJumpLiftsAndTricksScoreOnLanding(string keys, int trick)
    {
        run("click game startGame 0");
        run("10");
        // "S A" splits into two taps after the charged jump and the 10 airborne frames.
        jump(10, keys.Split(' '));
        Assert.True(rider.transform.position.y > 1);
        run("1 Jump");
        Assert.Equal(trick, rider.animator.GetInteger("trick"));
        // The trick's points appear in trickPoints but are not added to score until landing clears
        // that text.
        Assert.Equal(0, rider.score);
        Assert.NotEqual("", get<Text>("trickPoints").text);

        land();
        Assert.False(rider.dead);
        Assert.True(rider.score > 0);
        Assert.Equal("", get<Text>("trickPoints").text);
    }

    [Fact]
    public void anUnfinishedTrickKillsOnlyAfterALongAirtime()
    {
        run("click game startGame 0");
        run("10");
        // An uncharged jump with a 35-frame A trick must still land safely.
        run("1 Jump");
        run("1");
        run("35 A");
        run("1 Jump");
        land();
        Assert.False(rider.dead);

        jump(10, "A", "Jump");
        land();
        // This and the previous jump differ only in the wait before the trick, 10 frames against
        // 45, and only the longer one kills.
        jump(45, "A", "Jump");
        land();
        run("5");
        Assert.True(rider.dead);
        Assert.True(rider.ragdoll);
        Assert.False(rider.animator.enabled);
        // A non-kinematic ragdoll part shows that physics has taken over from the animator.
        Assert.False(get<Rigidbody>("ragdollPart0").isKinematic);
        Assert.True(shown("gameOver"));
        Assert.True(rider.score > 0);
        Assert.Equal(rider.score, PlayerPrefs.GetInt("money", 0));
        // This mode adds the score to money but leaves highscore at 0; the time trial does the
        // reverse.
        Assert.Equal(0, PlayerPrefs.GetInt("highscore", 0));
    }

    [Fact]
    public void onTouchTheMobileGameOverShows()
    {
        map1.load(true);
        run("click game startGame 0");
        // The button presses follow the timing of jump(45, ...) above: a 25-frame hold, then 45
        // frames, then a trick.
        run("click player pressButton 4");
        run("25");
        run("click player releaseButton 4");
        run("45");
        run("click player pressButton 1");
        run("1");
        run("click player pressButton 4");
        run("1");
        land();
        run("1");
        Assert.True(rider.dead);
        Assert.True(shown("gameOverMobile"));
        Assert.False(shown("gameOver"));
    }

    [Fact]
    public void grindingTravelsTheNearerRailAndLeavesAtItsEndOrByJumping()
    {
        playerGrindScript pgs = get<playerGrindScript>("player");
        run("click game startGame 0");
        while(rider.transform.position.z < 11)
        {
            run("1 W");
        }
        grind();
        Assert.True(rider.isGrinding);
        Assert.Same(pgs.rails[0], pgs.railHandler);
        // Moving the rider next to where the second rail is picked up later must not switch rails
        // mid-grind.
        rider.transform.position = new Vector3(3, 0.3f, rider.transform.position.z);
        run("1");
        Assert.Same(pgs.rails[0], pgs.railHandler);
        for(int i = 0; i < 500 && rider.isGrinding; i++)
        {
            run("1");
        }
        Assert.False(rider.isGrinding);
        Assert.True(rider.transform.position.z > 19);

        rider.transform.position = new Vector3(3, 0, 9.6f);
        grind();
        Assert.Same(pgs.rails[1], pgs.railHandler);
        // Set equality ignores order and repeats but fails on any skipped or extra value of pa.
        HashSet<int> segments = new HashSet<int>();
        for(int i = 0; i < 500 && rider.isGrinding; i++)
        {
            segments.Add(pgs.railHandler.pa);
            run("1");
        }
        Assert.Equal(new HashSet<int> { 0, 1 }, segments);
        Assert.True(rider.transform.position.z > 21);

        rider.transform.position = new Vector3(3, 0, 11);
        grind();
        // Jump held for 25 frames keeps the rider on the rail; the frame after the key is released
        // throws the rider upward.
        run("25 Jump");
        Assert.True(rider.isGrinding);
        run("1");
        Assert.False(rider.isGrinding);
        Assert.True(rider.GetComponent<Rigidbody>().velocity.y > 5);
    }

    /// <summary>
    /// Holds Grind one frame at a time, for at most 30 frames, and stops as soon as the rider
    /// attaches; callers assert isGrinding themselves.
    /// </summary>
    void grind()
    {
        for(int i = 0; i < 30 && !rider.isGrinding; i++)
        {
            run("1 Grind");
        }
    }

    [Fact]
    public void aTimeTrialCountsDownEndsAndKeepsTheHighScore()
    {
        run("click game startGame 1");
        // After 60 frames the display reads 59, one less per 60 frames.
        run("60");
        Assert.Equal("59", get<Text>("timer").text);
        jump(10, "A", "Jump");
        land();
        // The cap bounds the loop if the timer never ends the round; the extra frame afterwards
        // lets the timer text reach 0.
        for(int i = 0; i < 3100 && !rider.dead; i++)
        {
            run("1");
        }
        run("1");
        Assert.Equal("0", get<Text>("timer").text);
        Assert.True(shown("gameOver"));
        Assert.Equal(rider.score, PlayerPrefs.GetInt("highscore", 0));

        run("1 Restart");
        Assert.False(shown("player"));
        // The single A trick scored 2, which the menu shows as the high score and which also ends
        // up as money.
        Assert.Equal("2", get<Text>("highScore").text);
        run("click game clearHighScore");
        Assert.Equal("0", get<Text>("highScore").text);
        // The cleared high score must stay 0 after the reload, while money keeps its 2.
        run("click game restartt");
        Assert.Equal("0", get<Text>("highScore").text);
        Assert.Equal(2, PlayerPrefs.GetInt("money", 0));
    }

    [Fact]
    public void theTutorialAndTrickPanelsShowAndHide()
    {
        run("click game showPanel 0");
        Assert.True(shown("tutorial"));
        run("click game showPanel 1");
        Assert.True(shown("tricks"));
        run("click game hidePanels");
        Assert.False(shown("tutorial") || shown("tricks"));
    }

    [Fact]
    public void theCamerasFollowAndTheFrameGoesThroughTheEffect()
    {
        Transform follow = Program.find("mainCamera").transform;
        Transform target = Program.find("cameraTarget").transform;
        float before = Vector3.Distance(follow.position, target.position);
        run("click game startGame 0");
        string screen = run("50");
        // Within 50 frames the main camera must close more than 4 units on its target.
        Assert.True(Vector3.Distance(follow.position, target.position) < before - 4);
        Transform trick = Program.find("trickCamera").transform;
        Assert.True(Vector3.Angle(trick.forward, rider.transform.position - trick.position) < 1);
        Assert.EndsWith("effect: effect", screen);
    }

    [Fact]
    public void theTestBoardMovesWithWAndSAndTheCurvePointReachesB()
    {
        Transform board = Program.find("testBoard").transform;
        run("10 W");
        float forward = board.position.z;
        Assert.True(forward > 3);
        run("10 S");
        Assert.True(board.position.z < forward - 3);
        run("60");
        // 60 frames are enough for curveProgress to sit exactly on curvePointB.
        Assert.Equal(Program.find("curvePointB").transform.position, Program.find("curveProgress").transform.position);
    }

    [Fact]
    public void theWardrobeSavesEverySlotAndTheBoardGraphicAcrossARestart()
    {
        PlayerPrefs.SetInt("money", 7);
        // The four selections, with one repeated, must leave exactly the two items shown in the
        // expected text.
        foreach(int cosmetic in new int[] { 2, 3, 1, 2 })
        {
            run("click wardrobe updateCosmetics " + cosmetic);
        }
        run("click wardrobe updateGraphics 1");
        Assert.Contains("| cosmetics: beanie chain | board: graphic1 |", run("1"));

        string screen = run("click game restartt");
        Assert.Contains("| cosmetics: beanie chain | board: graphic1 |", screen);
        // Money set before the test must survive the restart along with the wardrobe.
        Assert.Contains("money 7 $", screen);
    }

    [Fact]
    public void aRecordingPlaysBackTheSameButtonsFromTheStartPose()
    {
        map1.load(true);
        run("click game startGame 0");
        run("20");
        Vector3 start = rider.transform.position;
        run("click player startRecording");
        string[] clicks = { "pressButton 0", "pressButton 3", "releaseButton 0", "releaseButton 3", "pressButton 4" };
        List<string> recorded = new List<string>();
        foreach(string click in clicks)
        {
            run("click player " + click);
            // Each of the 5 clicks is followed by 12 frames, so 60 flag strings are recorded.
            for(int i = 0; i < 12; i++)
            {
                run("1");
                recorded.Add(flags());
            }
        }

        run("click player startPlaying");
        Assert.Equal(start, rider.transform.position);
        for(int frame = 0; frame < recorded.Count; frame++)
        {
            run("1");
            // Only frames 6 to 11 of each 12 are compared, which leaves playback the first six
            // frames after each button change to settle.
            if(frame % 12 >= 6)
            {
                Assert.Equal(recorded[frame], flags());
            }
        }
    }

    string flags()
    {
        // The leading "" turns the bool sequence into string concatenation, giving text such as
        // "TrueFalseFalseFalseFalseFalse".
        return "" + rider.keyW + rider.keyA + rider.keyS + rider.keyD + rider.keyJump + rider.keyGrind;
    }
}
