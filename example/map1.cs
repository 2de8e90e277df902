/*
 * Builds scene map1 as plain GameObjects, setting each component field directly. load registers
 * build under "map1", requests that scene and runs the pending load at once, so the objects exist
 * and active behaviours have had Start before Main prints. build creates the ground, the player
 * with its controller, grind script, animator, head, cosmetics and board, then two rails, the game
 * manager with its canvases and texts, the wardrobe, the cameras and two test objects. It ends by
 * deactivating the player and several canvases.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

// Scene map1, built in code with the values its inspector would hold; the art is left blank.
public static class map1
{
    /// <summary>
    /// Every name here must match a name given to make in build, because screen looks each one up
    /// with find and would throw on a null.
    /// </summary>
    public static string[] canvases = { "menu", "tutorial", "tricks", "gameOver", "gameOverMobile", "mobileControls", "timerDetails" };

    public static void load(bool mobile)
    {
        // The builder closes over mobile, so a later LoadScene("map1") from any script rebuilds
        // the scene with the same layout.
        SceneManager.register("map1", () => build(mobile));
        SceneManager.LoadScene("map1", LoadSceneMode.Single);
        // Clears Engine.objects, runs build and then Start, instead of waiting for the end of a
        // first frame.
        SceneManager.loadPending();
    }

    /// <summary>
    /// Coordinates are world coordinates, because the position is set before parenting and the
    /// parent setter keeps world position. For example, cap at (0, 1.8, 0) under head at (0, 1.6,
    /// 0) ends with a local position of (0, 0.2, 0).
    /// </summary>
    static GameObject make(string name, GameObject parent, float x, float y, float z)
    {
        GameObject made = new GameObject(name);
        made.transform.position = new Vector3(x, y, z);
        if(parent != null)
        {
            made.transform.parent = parent.transform;
        }
        return made;
    }

    static Text text(string name, GameObject parent)
    {
        return make(name, parent, 0, 0, 0).AddComponent<Text>();
    }

    static Material material(string name)
    {
        return new Material { name = name };
    }

    /// <summary>
    /// At least two points are needed, since pointA and pointB read points[0] and points[1]. The
    /// point and progress objects are children of the rail, while target is parented to the player,
    /// so each rail adds its own target under the player.
    /// </summary>
    static railHandler rail(string name, GameObject player, params Vector3[] points)
    {
        railHandler rail = make(name, null, 0, 0, 0).AddComponent<railHandler>();
        rail.points = new Transform[points.Length];
        for(int i = 0; i < points.Length; i++)
        {
            rail.points[i] = make(name + "Point" + i, rail.gameObject, points[i].x, points[i].y, points[i].z).transform;
        }
        rail.pointA = rail.points[0];
        rail.pointB = rail.points[1];
        rail.progress = make(name + "Progress", rail.gameObject, 0, 0, 0).transform;
        rail.target = make(name + "Target", player, 0, 0, 0).transform;
        return rail;
    }

    static void build(bool mobile)
    {
        // The box is 1 high and centred at y -0.5, so its top face is at -0.5 + 1/2 = 0, where
        // physicsStep stops falling bodies.
        make("ground", null, 0, -0.5f, 0).AddComponent<Collider>().size = new Vector3(1000, 1, 1000);

        GameObject player = make("player", null, 0, 0, 0);
        playerController controller = player.AddComponent<playerController>();
        playerGrindScript pgs = player.AddComponent<playerGrindScript>();
        player.AddComponent<playerRecordButtons>().playerController = controller;
        player.AddComponent<Rigidbody>();
        player.AddComponent<Collider>().size = new Vector3(0.5f, 1, 1.5f);
        controller.animator = player.AddComponent<Animator>();
        controller.onpc = !mobile;
        controller.maxSpeed = 250;
        controller.acceleration = 5;
        controller.turnSpeed = 100;
        controller.spinSpeed = 300;
        controller.jumpCharge = 1.5f;
        controller.jumpStrength = 4;
        controller.pgs = pgs;
        controller.mesh = make("mesh", player, 0, 0, 0);
        for(int i = 0; i < 2; i++)
        {
            GameObject part = make("ragdollPart" + i, controller.mesh, 0, 0.5f + i, 0);
            part.AddComponent<Collider>().size = new Vector3(0.3f, 0.3f, 0.3f);
            part.AddComponent<Rigidbody>();
        }
        GameObject head = make("head", player, 0, 1.6f, 0);
        controller.headTransform = head.transform;
        controller.headTarget = make("headTarget", player, 0, 1.6f, 0).transform;
        // All four are children of head and start inactive. Their order matches cosmeticTypes
        // below: cap and beanie are type 0, glasses type 1 and chain type 2.
        GameObject[] cosmetics = { make("cap", head, 0, 1.8f, 0), make("beanie", head, 0, 1.8f, 0), make("glasses", head, 0, 1.6f, 0.1f), make("chain", head, 0, 1.4f, 0) };
        foreach(GameObject cosmetic in cosmetics)
        {
            cosmetic.SetActive(false);
        }
        GameObject board = make("board", player, 0, 0.1f, 0);
        // screen prints slot 2, which is "blank" until something replaces it.
        board.AddComponent<Renderer>().materials = new Material[] { material("grip"), material("trucks"), material("blank") };
        GameObject cameraTarget = make("cameraTarget", player, 0, 2, -4);

        pgs.playerController = controller;
        // rail1 runs along z from 10 to 20 at x 0, and rail2 has three points at x 3. The grind
        // script starts on rails[0].
        pgs.rails = new railHandler[] { rail("rail1", player, new Vector3(0, 0.3f, 10), new Vector3(0, 0.3f, 20)), rail("rail2", player, new Vector3(3, 0.3f, 10), new Vector3(3, 0.3f, 14), new Vector3(3, 0.3f, 22)) };
        pgs.railHandler = pgs.rails[0];

        gameManager game = make("game", null, 0, 0, 0).AddComponent<gameManager>();
        game.playerController = controller;
        game.player = player;
        game.menuCanvas = make("menu", null, 0, 0, 0);
        game.tutorialCanvas = make("tutorial", null, 0, 0, 0);
        game.trickCanvas = make("tricks", null, 0, 0, 0);
        game.gameOverCanvas = make("gameOver", null, 0, 0, 0);
        game.gameOverMobileCanvas = make("gameOverMobile", null, 0, 0, 0);
        game.mobileControlsCanvas = make("mobileControls", null, 0, 0, 0);
        game.timerDetails = make("timerDetails", null, 0, 0, 0);
        GameObject hud = make("hud", null, 0, 0, 0);
        // highScore and money sit under the menu canvas, so they drop out of the printed texts
        // whenever menu is inactive. timer, score and trickPoints sit under hud, which is never
        // hidden here.
        game.highScoreText = text("highScore", game.menuCanvas);
        game.timerText = text("timer", hud);
        controller.scoreText = text("score", hud);
        controller.scoreTransitionText = text("trickPoints", hud);

        cosmeticHandler wardrobe = make("wardrobe", null, 0, 0, 0).AddComponent<cosmeticHandler>();
        wardrobe.moneyText = text("money", game.menuCanvas);
        wardrobe.head = head;
        wardrobe.board = board;
        wardrobe.cosmetics = cosmetics;
        wardrobe.cosmeticTypes = new int[] { 0, 0, 1, 2 };
        wardrobe.graphics = new Material[] { material("graphic0"), material("graphic1"), material("graphic2") };

        GameObject mainCamera = make("mainCamera", null, 0, 5, -10);
        cameraMove follow = mainCamera.AddComponent<cameraMove>();
        follow.target = cameraTarget.transform;
        follow.speed = 5;
        mainCamera.AddComponent<ShaderEffect>().effectMaterial = material("effect");
        make("trickCamera", null, 5, 1, 5).AddComponent<trickCamera>().target = player.transform;

        // This object has a Rigidbody but no collider of its own. At x -20 it lies over the
        // ground; its first fall step goes from y 0 to below the top at 0, so physicsStep sets it
        // back to y 0 unless something else moves it.
        make("testBoard", null, -20, 0, 0).AddComponent<boardMovement>().gameObject.AddComponent<Rigidbody>();
        curveTest curve = make("curveTest", null, 0, 0, 0).AddComponent<curveTest>();
        curve.pointA = make("curvePointA", curve.gameObject, 10, 0, -10).transform;
        curve.pointB = make("curvePointB", curve.gameObject, 20, 0, -10).transform;
        curve.progress = make("curveProgress", curve.gameObject, 10, 0, -10).transform;

        // Hiding the player also hides everything parented under it, including the rails' targets.
        // Their behaviours get no Start or frames, and their colliders are ignored, until the
        // player is activated. The menu, gameOver and mobileControls canvases stay active whatever
        // mobile is.
        foreach(GameObject hidden in new GameObject[] { player, game.tutorialCanvas, game.trickCanvas, game.gameOverMobileCanvas, game.timerDetails })
        {
            hidden.SetActive(false);
        }
    }
}
