// Unity's part, played for the start: each scene that the game loads, built in code from the game's scripts
// with their serialized fields set as the scene would. Art is left out.
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene in code. Register maps scene names to builder methods in Engine.scenes, and
/// the engine runs the matching builder when that scene loads. Obj makes an object with a name,
/// parent, activeness, tag and position, and Body adds a box collider to it. Add attaches a
/// component and fills its fields by reflection from name and value pairs. Level builds what every
/// playable scene shares and leaves the player, its movement, the finish, the prefab holder and the
/// three ability buttons in static fields, so Tutorial and BloodyForest call it first and then read
/// those fields. Contacts present at the start go into restingContacts for the host to deliver
/// after the load.
/// </summary>
public static class Scenes
{
    // Contacts that are there when a scene starts (who touches what, and the contact normal for the first)
    public static readonly List<(string a, string b, Vector2 normal)> restingContacts = new List<(string, string, Vector2)>();

    /// <summary>
    /// Set by Level and read by the builders that call it, so these fields hold the objects of the
    /// scene built most recently.
    /// </summary>
    private static GameObject prefabs, player, finish;
    private static PlayerMovement movement;
    private static Button jumpButton, flyButton, gravityButton;

    public static void Register()
    {
        Engine.scenes["MainMenu"] = MainMenu;
        Engine.scenes["Rename"] = Rename;
        Engine.scenes["LevelSelect"] = LevelSelect;
        Engine.scenes["Tutorial"] = Tutorial;
        Engine.scenes["BloodyForest"] = BloodyForest;
        // FieryDepths has no builder of its own: it is the shared level with level number 2 and
        // three golden meatballs.
        Engine.scenes["FieryDepths"] = () => Level(2, 3);
    }

    static GameObject Obj(string name, GameObject parent = null, bool active = true, string tag = "Untagged", float x = 0f, float y = 0f)
    {
        GameObject o = new GameObject(name) { tag = tag };
        o.transform.position = new Vector3(x, y, 0f);
        o.transform.SetParent(parent?.transform);
        o.SetActive(active);
        return o;
    }

    // A component with its serialized fields, given as name, value, name, value...
    static T Add<T>(GameObject o, params object[] fields) where T : Component, new()
    {
        T component = o.AddComponent<T>();
        // Each name is looked up among T's public and non-public instance fields and set to the
        // value that follows it, so the value must already have the field's type: a float field
        // takes 5f, not 5. A name that isn't found makes GetField return null, and an odd number
        // of arguments runs past the array; both throw.
        for (int i = 0; i < fields.Length; i += 2)
            typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, fields[i + 1]);
        return component;
    }

    static GameObject Body(string name, string tag, float x, float y, bool trigger = false, GameObject parent = null, bool active = true)
    {
        GameObject o = Obj(name, parent, active, tag, x, y);
        Add<BoxCollider2D>(o, "isTrigger", trigger);
        return o;
    }

    static Button Button(string name, GameObject parent = null) => Add<Button>(Obj(name, parent));
    static TextMeshProUGUI Text(string name, GameObject parent = null) => Add<TextMeshProUGUI>(Obj(name, parent));

    /// <summary>
    /// Each scene's fade gets its own root object, FadeOverlay, holding the CanvasGroup that the
    /// Fading on o drives.
    /// </summary>
    static void Fade(GameObject o) => Add<Fading>(o, "blackOverlay", Add<CanvasGroup>(Obj("FadeOverlay")));

    static void MainMenu()
    {
        GameObject menu = Obj("MainMenu");
        // The error box and the leaderboard, statistics and credits panels start inactive; inside
        // the leaderboards, ForestPanel is active and DepthsPanel is not.
        GameObject errorBox = Obj("ErrorBox", null, false);
        GameObject leaderboards = Obj("LeaderboardsPanel", null, false);
        GameObject forest = Obj("ForestPanel", leaderboards);
        GameObject depths = Obj("DepthsPanel", leaderboards, false);
        GameObject credits = Obj("CreditsPanel", null, false);
        // The field names must match MainMenu's declared fields exactly, capitals included, as
        // with ErrorBox.
        Add<MainMenu>(menu, "meatballAnimator", Add<Animator>(Obj("Meatball")), "ErrorBox", errorBox, "closeErrorBox", Button("CloseErrorBox", errorBox),
            "playButton", Button("PlayButton"), "leaderboardButton", Button("LeaderboardsButton"), "statisticsButton", Button("StatisticsButton"),
            "creditsButton", Button("CreditsButton"), "quitButton", Button("QuitButton"),
            "leaderboardPanel", leaderboards, "statisticsPanel", Obj("StatisticsPanel", null, false), "creditsPanel", credits);
        Fade(menu);

        Add<LeaderboardsUI>(leaderboards, "leaderboardsGroup", leaderboards, "forestPanel", forest, "depthsPanel", depths,
            "forestButton", Button("ForestButton", leaderboards), "depthsButton", Button("DepthsButton", leaderboards),
            "returnButton", Button("LeaderboardsReturn", leaderboards),
            "bloodyForestTime", Text("ForestYourBest", forest), "FieryDepthsTime", Text("DepthsYourBest", depths));

        // There are five score rows per level, numbered from 1: ForestScore1 to ForestScore5 and
        // DepthsScore1 to DepthsScore5.
        TextMeshProUGUI[] forestScores = new TextMeshProUGUI[5], depthsScores = new TextMeshProUGUI[5];
        for (int i = 0; i < 5; i++)
        {
            forestScores[i] = Text("ForestScore" + (i + 1), forest);
            depthsScores[i] = Text("DepthsScore" + (i + 1), depths);
        }
        GameObject scores = Obj("HighScores");
        // This HighScores object carries the menu's score lists and getScoresAtBeginning; the one
        // that Level builds carries world record texts and inGameScore instead.
        Add<DisplayLeaderboard>(scores, "errorMessageBox", errorBox, "bloodyForestScores", forestScores, "fieryDepthsScores", depthsScores);
        Add<HighScores>(scores, "getScoresAtBeginning", true);

        Add<Credits>(credits, "creditsUI", credits, "musicLink", Button("MusicLink", credits), "returnButton", Button("CreditsReturn", credits));
    }

    static void Rename()
    {
        GameObject rename = Obj("Rename");
        Add<Rename>(rename, "nameInputField", Add<InputField>(Obj("NameInput")), "readyButton", Button("ReadyButton"), "errorMessage", Text("ErrorMessage"));
        Fade(rename);
    }

    static void LevelSelect()
    {
        GameObject select = Obj("LevelSelect");
        Button fieryDepths = Button("FieryDepthsButton");
        fieryDepths.interactable = false;
        Add<LevelSelect>(select, "playButton", Button("PlayButton"), "returnButton", Button("ReturnButton"),
            "tutorial", Button("TutorialButton"), "bloodyForest", Button("BloodyForestButton"), "fieryDepths", fieryDepths,
            "levelNameText", Text("LevelName"), "bestTimeText", Text("BestTime"), "goldenMeatballsText", Text("GoldenMeatballs"), "deathText", Text("Deaths"));
        Fade(select);
    }

    static GameObject Slime(string name, float x, bool follow, GameObject parent = null)
    {
        // Both checks are trigger children of the slime: for a slime at x 25 the ground check sits
        // at (25, -0.5) and the wall check at (24.5, 0).
        GameObject slime = Body(name, "Slime", x, 0f, false, parent);
        Add<Rigidbody2D>(slime);
        Add<SpriteRenderer>(slime);
        Add<TouchDie>(slime);
        Add<Slime>(slime, "followPlayer", follow);
        Add<SlimeGroundCheck>(Body(name + "GroundCheck", "Untagged", x, -0.5f, true, slime));
        Add<SlimeWallCheck>(Body(name + "WallCheck", "Untagged", x - 0.5f, 0f, true, slime));
        // Only a slime placed at the root starts resting on the ground; the one built under
        // Prefabs as the boss's add gets no resting contact.
        if (parent == null) restingContacts.Add((name + "GroundCheck", "Ground", new Vector2(0f, 1f)));
        return slime;
    }

    // What every level holds: the player, the GameHandler and its UI, and the hazards, enemies and traps
    static void Level(int level, int meatballCount)
    {
        // An inactive holder for templates: the explosion, the cannon balls and the slime add sit
        // under it and stay inactive in the hierarchy.
        prefabs = Obj("Prefabs", null, false);
        GameObject start = Obj("StartPosition");
        // The ground lies one unit under the player's start at the origin, with a wall three units
        // to the right.
        Body("Ground", "Untagged", 0f, -1f);
        Body("Wall", "Untagged", 3f, 1f);
        player = Body("Player", "Player", 0f, 0f);
        movement = Add<PlayerMovement>(player);
        Add<Rigidbody2D>(player);
        Add<SpriteRenderer>(player);
        Add<Animator>(player);
        // The player begins resting on the ground with the normal pointing up, so the host's Touch
        // clears any downward velocity at load.
        restingContacts.Add(("Player", "Ground", new Vector2(0f, 1f)));

        GameObject gameUI = Obj("GameUI");
        GameObject pause = Obj("PauseScreen", null, false);
        GameObject stats = Obj("StatisticScreen", null, false);
        GameObject splash = Obj("DeathSplash", null, false);
        Add<Animator>(splash);
        GameObject[] meatballs = new GameObject[meatballCount];
        for (int i = 0; i < meatballCount; i++)
        {
            // Meatball i, counted from zero, is named GoldenMeatball_level_(i+1), saved under that
            // same name and placed at x 5 + 3i, y 2: Level(1, 4) puts GoldenMeatball_1_1 at x 5
            // and GoldenMeatball_1_4 at x 14.
            string name = "GoldenMeatball_" + level + "_" + (i + 1);
            meatballs[i] = Body(name, "Untagged", 5f + 3f * i, 2f, true);
            Add<GoldenMeatball>(meatballs[i], "playerPrefsName", name);
        }
        Add<GameHandler>(Obj("GameHandler", null, true, "GameHandler"), "playerMovement", movement, "player", player, "playerDeathSplash", splash,
            "startPosition", start.transform, "GoalVortex", Obj("GoalVortex", null, false), "statisticScreen", stats,
            "currentTime", Text("CurrentTime", stats), "previousRecord", Text("PreviousRecord", stats), "newRecordText", Obj("NewRecordText", stats, false),
            "timerText", Text("TimerText", gameUI), "deathText", Text("DeathText", gameUI), "checkPointToggle", Add<Toggle>(Obj("CheckPointToggle", gameUI)),
            "meatballs", meatballs);

        GameObject scores = Obj("HighScores");
        Add<DisplayLeaderboard>(scores, "worldRecordText", Text("WorldRecord", stats), "worldRecordNotice", Obj("WorldRecordNotice", stats, false));
        Add<HighScores>(scores, "inGameScore", true);

        GameObject ui = Obj("UI");
        jumpButton = Button("JumpButton", gameUI);
        flyButton = Button("FlyButton", gameUI);
        gravityButton = Button("GravityButton", gameUI);
        // Of the markers under the three ability buttons, only the jump one starts active.
        Add<UI>(ui, "playerMovement", movement, "gameUI", gameUI, "pauseScreen", pause,
            "jumpButton", jumpButton, "flyButtonButton", flyButton, "gravityButton", gravityButton,
            "jumpButtonActive", Obj("JumpButtonActive", jumpButton.gameObject), "flyButtonButtonActive", Obj("FlyButtonActive", flyButton.gameObject, false),
            "gravityButtonActive", Obj("GravityButtonActive", gravityButton.gameObject, false),
            "pauseButton", Button("PauseButton", gameUI), "continueButton", Button("ContinueButton", pause),
            "restartButton", Button("RestartButton", pause), "quitButton", Button("QuitButton", pause), "returnButton", Button("ReturnButton", stats));
        Add<Paused>(ui, "pauseScreen", pause);
        Fade(ui);

        GameObject camera = Obj("Camera");
        // The camera's x and y are what the host measures sprite visibility against.
        camera.transform.position = new Vector3(0f, 0f, -10f);
        Add<CameraFollow>(camera, "player", player.transform, "minPosition", new Vector3(0f, 0f, -10f), "maxPosition", new Vector3(60f, 20f, -10f));

        GameObject checkPoint = Body("CheckPoint", "Untagged", 20f, 0f, true);
        Add<SpriteRenderer>(checkPoint);
        Add<Animator>(checkPoint);
        // The active-checkpoint marker is a separate inactive root object at the checkpoint's
        // place.
        Add<CheckPoint>(checkPoint, "activeCheckPoint", Obj("CheckPointActive", null, false, "Untagged", 20f, 0f));
        finish = Body("Finish", "Untagged", 60f, 0f, true);
        Add<Finish>(finish);
        Add<TouchDie>(Body("Spike", "Spike", 10f, 0f));

        GameObject explosion = Obj("Explosion", prefabs);
        Add<Animator>(explosion);
        GameObject ball = Body("CannonBall", "CannonBall", 0f, 0f, false, prefabs);
        Add<CannonBall>(ball, "movementSpeed", 5f, "explosionPrefab", explosion);
        GameObject cannon = Obj("Cannon", null, true, "Untagged", 15f, 3f);
        cannon.transform.rotation = Quaternion.Euler(0f, 180f, 0f); // Fires to the left
        // The shooting point sits one unit to the left of the cannon, on the side it fires to.
        Add<Cannon>(cannon, "shootingPoint", Obj("ShootingPoint", cannon, true, "Untagged", 14f, 3f), "cannonBall", ball);

        Slime("Slime", 25f, false);
        Slime("FollowSlime", 28f, true);

        GameObject tree = Obj("TreeSpike", null, true, "Untagged", 35f, 5f);
        Add<SpriteRenderer>(tree);
        GameObject spikes = Obj("TreeSpikes", tree, true, "Untagged", 35f, 5f);
        for (int i = 1; i <= 2; i++)
        {
            // Both falling spikes start inactive at the tree's spot under TreeSpikes, each told
            // its tree and a speed of 6.
            GameObject spike = Body("TreeSpikeSingle" + i, "Untagged", 35f, 5f, false, spikes, false);
            spike.transform.rotation = Quaternion.Euler(0f, 0f, 180f); // Falls down
            Add<TreeSpikeSingle>(spike, "parent", tree, "movementSpeed", 6f);
        }
        Add<TreeSpike>(tree, "Spikes", spikes);

        GameObject shredder = Body("Shredder", "Untagged", 40f, 0f);
        Add<TouchDie>(shredder);
        // The shredder runs between markers at x 40 and x 45 at speed 2.
        Add<ShredderTrack>(shredder, "startPoint", Obj("ShredderStart", null, true, "Untagged", 40f, 0f).transform,
            "endPoint", Obj("ShredderEnd", null, true, "Untagged", 45f, 0f).transform, "speed", 2f);
    }

    static void Tutorial()
    {
        // Level 0 with one meatball, GoldenMeatball_0_1, is built first because the tutorial takes
        // the movement and the three buttons from it.
        Level(0, 1);
        GameObject background = Obj("TutorialBackground");
        Tutorial tutorial = Add<Tutorial>(Obj("Tutorial"), "playerMovement", movement,
            "jumpButton", jumpButton.gameObject, "flyButton", flyButton.gameObject, "gravityButton", gravityButton.gameObject,
            "tutorialText", Text("TutorialText"), "tutorialBackground", background);
        // Eight triggers, six units apart, hand the tutorial their step: step 1 at x 6 up to step
        // 8 at x 48.
        for (int step = 1; step <= 8; step++)
            Add<TutorialTrigger>(Body("TutorialTrigger" + step, "Untagged", step * 6f, 0f, true), "tutorial", tutorial, "step", step);
    }

    static void BloodyForest()
    {
        Level(1, 4);
        finish.SetActive(false); // The boss opens the goal
        GameObject bossUI = Obj("BossUI", null, false);
        // The boss fight sits near the end: its trigger at x 50, and the boss and its cannon track
        // at x 55, with the track six units up and its shooting point one below it.
        GameObject bossTrigger = Body("ForestBossTrigger", "Untagged", 50f, 0f, true);
        GameObject track = Obj("BossCannonTrack", null, true, "Untagged", 55f, 6f);
        GameObject bossBall = Body("BossCannonBall", "CannonBall", 0f, 0f, false, prefabs);
        // The explosion template comes from Level's prefabs, found by name; Engine.Find also finds
        // inactive objects.
        Add<CannonBall>(bossBall, "movementSpeed", 5f, "explosionPrefab", Engine.Find("Explosion"));
        Add<Cannon>(track, "fireDelay", 3f, "shootingPoint", Obj("BossShootingPoint", track, true, "Untagged", 55f, 5f), "cannonBall", bossBall);
        track.transform.rotation = Quaternion.Euler(0f, 0f, -90f); // Fires down onto the boss

        // A fifth golden meatball, inactive and not among the four given to the GameHandler, is
        // handed to the boss.
        GameObject meatball = Body("GoldenMeatball_1_5", "Untagged", 0f, 0f, true, null, false);
        Add<GoldenMeatball>(meatball, "playerPrefsName", "GoldenMeatball_1_5");

        GameObject boss = Body("ForestSlimeBoss", "Slime", 55f, 0f, false, null, false);
        Add<Rigidbody2D>(boss);
        Add<SpriteRenderer>(boss);
        Add<TouchDie>(boss);
        Add<Slime>(boss, "followPlayer", true, "isBoss", true);
        // The add is a following slime built under Prefabs, so it stays inactive and gets no
        // resting contact.
        Add<ForestSlimeBoss>(boss, "cannonTrack", track, "enemyPrefab", Slime("SlimeAdd", 0f, true, prefabs), "bossTrigger", bossTrigger,
            "levelGoal", finish, "goldenMeatball", meatball, "BossUI", bossUI);
        Add<ForestBossTrigger>(bossTrigger, "boss", boss, "BossUI", bossUI);

        GameObject follower = Obj("BossFollower", null, true, "Untagged", -20f, 5f);
        // The follower starts at x -20, more than 9 units from the camera, so its sprite is not
        // visible at the start.
        Add<BossFollow>(follower, "isVisibleObject", Add<SpriteRenderer>(follower), "movementSpeed", 2f);
    }
}
