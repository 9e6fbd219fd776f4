/*
 * Plays FieryDepths, BloodyForest and Tutorial through Play's commands and checks the gameplay:
 * PlayerMovement's moves, deaths and respawns, checkpoints, golden meatballs, the finish screen,
 * pause, enemies, the boss, tutorial triggers and the camera. Each test opens with Play.Start,
 * which clears saved settings, so death counts, best times and collected meatballs are read
 * straight from PlayerPrefs. The two numbers of a touch command behave as the contact normal
 * PlayerMovement classifies. Waits of 1.3 s after a scene change cover one fade, 1.25 s at
 * Fading's default speed.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class LevelTests
{
    /// <summary>
    /// Read fresh on each use, so each assertion sees the velocity after the last command.
    /// </summary>
    static Vector2 Velocity => Get<Rigidbody2D>("Player").velocity;

    [Fact]
    public void ThePlayerMovesJumpsAndSwitchesAbilitiesByButtonsAndKeys()
    {
        Start("FieryDepths");
        PlayerMovement movement = Get<PlayerMovement>("Player");
        // Each hold is released before the next, since D and LeftArrow together cancel to
        // direction 0 in PlayerMovement.
        Do("hold D");
        Assert.True(Velocity.x > 0f);
        Do("release D", "hold LeftArrow");
        Assert.True(Velocity.x < 0f);
        Do("release LeftArrow", "hold Space");
        Assert.True(Velocity.y > 0f);
        Do("release Space", "click FlyButton");
        // Choosing one ability turns the others off, whether by button or by key.
        Assert.True(movement.ability_fly && !movement.ability_jump && Active("FlyButtonActive") && !Active("JumpButtonActive"));
        Do("key Alpha3");
        Assert.True(movement.ability_gravity && !movement.ability_fly && Active("GravityButtonActive") && !Active("FlyButtonActive"));
        Do("key Keypad1");
        Assert.True(movement.ability_jump && !movement.ability_gravity && Active("JumpButtonActive"));
    }

    [Fact]
    public void ATapJumpsLowerAndTripleJumpGivesTwoAirJumpsThenFloatSlowsTheFall()
    {
        Start("FieryDepths");
        // Stepping off a second ground while still on the first keeps a ground jump
        Do("touch Player Wall 0 1", "leave Player Wall", "hold Space");
        float held = Velocity.y;
        Do("release Space");
        // Releasing Space while rising halves velocity.y, e.g. 12 to 6 at the default jumpForce.
        Assert.Equal(held / 2f, Velocity.y);

        // Off all grounds, with jumpsLeft last refilled to airJumps; velocity is zeroed before
        // each press so each reading is one jump alone.
        Do("leave Player Ground");
        float[] jumps = new float[3];
        for (int i = 0; i < 3; i++)
        {
            Get<Rigidbody2D>("Player").velocity = new Vector2(0f, 0f);
            Do("hold Space");
            jumps[i] = Velocity.y;
            Do("release Space");
        }
        // Two air jumps at full force, then the third press finds jumpsLeft at 0 and leaves y at
        // 0.
        Assert.Equal(new[] { held, held, 0f }, jumps);

        Do("key Alpha2", "hold Space");
        // Alpha2 selects fly; holding Space while falling sets y to -floatSpeed, with defaults -1,
        // inside the bound of -held/4 = -3.
        Assert.True(Velocity.y < 0f && Velocity.y > -held / 4f);
    }

    [Fact]
    public void PushingIntoAWallSlidesAndJumpsOffItAndGravityFlipsUntilDeath()
    {
        Start("FieryDepths");
        // (-1,0) puts a wall on the right. Touching Ground sideways adds it to walls too, and
        // leaving it removes it from both sets, so only Wall remains and D presses into it.
        Do("leave Player Ground", "touch Player Wall -1 0", "touch Player Ground -1 0", "leave Player Ground", "hold D");
        Assert.True(Velocity.y < 0f && Get<Animator>("Player").GetBool("WallSlideRight"));
        Do("key Space");
        // The wall jump: x is -wallJumpForce, away from the wall on the right, and y is
        // +jumpForce.
        Assert.True(Velocity.x < 0f && Velocity.y > 0f);

        // Alpha3 selects gravity, so Space flips it instead of jumping.
        Do("leave Player Wall", "release D", "key Alpha3", "key Space");
        Assert.Equal(new Vector2(0f, 9.81f), Physics2D.gravity);
        Assert.True(Get<PlayerMovement>("Player").upSideDown);
        Assert.Equal(180f, Host.Find("Player").transform.rotation.eulerAngles.z);
        // Upside down, a normal of (0,-1) counts as ground, and a ground jump sets y to
        // -jumpForce.
        Do("touch Player Ground 0 -1", "key Alpha1", "hold Space");
        Assert.True(Velocity.y < 0f);

        Do("touch Player Spike", "wait 1.1");
        // These match the values GravityDeathReset sets: gravity down, not flipped, rotation and
        // vertical speed zero.
        Assert.Equal(new Vector2(0f, -9.81f), Physics2D.gravity);
        Assert.False(Get<PlayerMovement>("Player").upSideDown);
        Assert.Equal((0f, 0f), (Host.Find("Player").transform.rotation.eulerAngles.z, Velocity.y));
    }

    [Fact]
    public void AHazardKillsThePlayerOnceWhoRespawnsAtTheStartAndIsCounted()
    {
        Start("FieryDepths");
        // The second touch during the death adds no second count, as Deaths shows 1.
        Do("move Player 12 0", "touch Player Spike", "touch Player Spike");
        Assert.True(Active("DeathSplash") && !Get<SpriteRenderer>("Player").enabled);
        Do("wait 1");
        Assert.Equal(new Vector3(0f, 0f, 0f), Position("Player"));
        Assert.Equal("Deaths: 1", Text("DeathText"));
        Assert.StartsWith("00:00:0", Text("TimerText"));

        Do("wait 1.9", "touch Player CannonBall(Clone)", "wait 1");
        Do("move Player 30 0", "touch Player TreeSpikeSingle1", "wait 1");
        // Three hazards, a spike, a cannonball and a tree spike, give three deaths, also saved
        // under the level's own key.
        Assert.Equal("Deaths: 3", Text("DeathText"));
        Assert.Equal(3, PlayerPrefs.GetInt("death_FieryDepths"));
    }

    [Fact]
    public void CheckpointsMoveTheSpawnPointUnlessTheSavedToggleDisablesThem()
    {
        // A saved ON disables checkpoints and shows as the toggle on.
        Start("FieryDepths", prefs: () => PlayerPrefs.SetString("checkPointsDisabled", "ON"));
        Assert.True(Get<UnityEngine.UI.Toggle>("CheckPointToggle").isOn);
        Do("touch Player CheckPoint");
        Assert.False(Active("CheckPointActive"));

        Do("click CheckPointToggle");
        Assert.Equal("OFF", PlayerPrefs.GetString("checkPointsDisabled"));
        Do("wait 1", "touch Player CheckPoint", "touch Player Spike", "wait 1");
        Assert.True(Active("CheckPointActive"));
        Assert.Equal(new Vector3(20f, 0f, 0f), Position("Player"));
        // The first six characters are minutes and seconds, so this needs at least one whole
        // second on the timer: a checkpoint respawn does not restart it as the start respawn did.
        Assert.NotEqual("00:00:000", Text("TimerText").Substring(0, 6) + "000");
    }

    [Fact]
    public void GoldenMeatballsAreSavedAtACheckpointPutBackOnDeathAndStayGoneOnceSaved()
    {
        Start("BloodyForest");
        // Dying with no checkpoint since the pickup puts the meatball back and saves nothing.
        Do("touch Player GoldenMeatball_1_1", "touch Player Spike", "wait 1");
        Assert.True(Active("GoldenMeatball_1_1"));
        Assert.False(PlayerPrefs.HasKey("GoldenMeatball_1_1"));

        // A checkpoint after the pickup saves it as Done, and it stays gone after the next death.
        Do("touch Player GoldenMeatball_1_1", "touch Player CheckPoint", "touch Player Spike", "wait 1");
        Assert.Equal("Done", PlayerPrefs.GetString("GoldenMeatball_1_1"));
        Assert.False(Active("GoldenMeatball_1_1"));
    }

    [Fact]
    public void TheFinishShowsTheTimeAndTheBestKeptBeatenOrFirstSetWithoutUploadingFromTheTutorial()
    {
        // No saved time shows dashes and sets a record; 0.01 s is not beaten and is kept; 100 s is
        // beaten and shows as 01:40:000.
        foreach ((float previous, string shown, bool record) in new[] { (0f, "-- : -- : ---", true), (0.01f, "00:00:010", false), (100f, "01:40:000", true) })
        {
            Start("Tutorial", prefs: () => { if (previous > 0f) PlayerPrefs.SetFloat("time_Tutorial", previous); });
            Do("touch Player Finish", "wait 5.4");
            // At 5.4 s the vortex shows but not yet the statistics screen, which appears by 5.6 s.
            Assert.True(Active("GoalVortex") && !Active("Player") && !Active("StatisticScreen"));
            Do("wait 0.2");
            Assert.StartsWith("Your Time\n00:00:0", Text("CurrentTime"));
            Assert.Equal("Personal Best\n" + shown, Text("PreviousRecord"));
            Assert.Equal(record, Active("NewRecordText"));
            Assert.Equal(record, PlayerPrefs.GetFloat("time_Tutorial") != previous);
            // A Tutorial finish uploads nothing, so no world record text appears.
            Assert.Equal("", Text("WorldRecord"));
        }
        Do("click ReturnButton", "wait 1.3");
        Assert.Equal("LevelSelect", Scene);
    }

    [Fact]
    public void PauseFreezesTheTimerAndOffersContinueRestartAndQuit()
    {
        Start("FieryDepths");
        Do("click PauseButton");
        string time = Text("TimerText");
        Do("wait 1");
        Assert.True(Active("PauseScreen") && !Active("GameUI") && time == Text("TimerText"));
        Do("click ContinueButton", "wait 1");
        Assert.True(!Active("PauseScreen") && time != Text("TimerText"));
        Do("key Escape", "click RestartButton", "wait 1.3");
        // Restarting goes through the game, not Play.Start, so timeScale 1 here shows the game set
        // it back after pausing.
        Assert.Equal(("FieryDepths", 1f), (Scene, Time.timeScale));
        Do("key Escape", "click QuitButton", "wait 1.3");
        Assert.Equal("LevelSelect", Scene);
    }

    [Fact]
    public void TheCannonFiresAndSlimesWalkTurnFollowAndDieToDeadlyThings()
    {
        Start("FieryDepths");
        Do("wait 2");
        float fired = Position("CannonBall(Clone)").x;
        Do("wait 0.2");
        Assert.True(Position("CannonBall(Clone)").x < fired);
        Do("touch CannonBall(Clone) Ground");
        Assert.Contains(Engine.objects, o => o.name == "Explosion(Clone)");
        Assert.DoesNotContain(Engine.objects, o => o.name == "CannonBall(Clone)");

        float walked = Position("Slime").x;
        Do("wait 0.5");
        float turned = Position("Slime").x;
        Do("touch SlimeWallCheck Ground", "leave SlimeWallCheck Ground", "wait 0.5");
        // The product of two successive moves is negative only if the slime reversed after its
        // wall check touched ground.
        Assert.True((turned - walked) * (Position("Slime").x - turned) < 0f);

        Do("move Player 40 0");
        Assert.Equal(180f, Host.Find("FollowSlime").transform.rotation.eulerAngles.y);
        Do("wait 5");
        Assert.NotEqual(0f, Get<Rigidbody2D>("FollowSlime").velocity.y);

        Do("touch FollowSlime Spike");
        // A Spike leaves FollowSlime alive with its collider on, while the Shredder and a
        // cannonball hide the slimes' sprites.
        Assert.True(Get<BoxCollider2D>("FollowSlime").enabled);
        Do("touch FollowSlime Shredder", "touch Slime CannonBall");
        Assert.False(Get<SpriteRenderer>("FollowSlime").enabled || Get<SpriteRenderer>("Slime").enabled);
    }

    [Fact]
    public void TreeSpikesLaunchNearThePlayerTheShredderMovesAndAllResetOnDeath()
    {
        Start("FieryDepths");
        Do("wait 1");
        Assert.Equal(42f, Position("Shredder").x, 0.1f);
        Do("wait 2");
        // From 42 at 1 s to 43.5 to 44.5 at 3 s: about 1 unit per second.
        Assert.InRange(Position("Shredder").x, 43.5f, 44.5f);
        Do("move Player 30 0", "wait 0.5");
        // The player near x 30 launches the single spike and hides the hanging one.
        Assert.True(Active("TreeSpikeSingle1") && !Get<SpriteRenderer>("TreeSpike").enabled);
        Assert.True(Position("TreeSpikeSingle1").y < 5f);
        Do("touch Slime Shredder", "touch Player Spike");
        Assert.False(Active("TreeSpikeSingle1"));
        Assert.True(Get<SpriteRenderer>("TreeSpike").enabled && Get<SpriteRenderer>("Slime").enabled);
        // A player death resets the spikes and brings the shredded slime back at (25,0,0).
        Assert.Equal(new Vector3(25f, 0f, 0f), Position("Slime"));
        // Back on its ground, the slime walks on instead of turning each frame
        Do("wait 1.5");
        float respawned = Position("Slime").x;
        Do("wait 0.5");
        // Toward negative x at about 1 unit per second: 0.5 in 0.5 s.
        Assert.Equal(respawned - 0.5f, Position("Slime").x, 0.05f);
    }

    [Fact]
    public void TheForestBossLosesALifeAndSpawnsTwoSlimesPerCannonballResetsOnDeathAndOpensTheGoal()
    {
        Start("BloodyForest");
        int Adds() => Engine.objects.Count(o => o.name == "SlimeAdd(Clone)");
        // One hit leaves the boss alive and spawns two SlimeAdd(Clone).
        Do("touch Player ForestBossTrigger", "wait 3", "touch BossCannonBall(Clone) ForestSlimeBoss");
        Assert.True(Active("ForestSlimeBoss") && Active("BossUI"));
        Assert.Equal(2, Adds());

        Do("touch Player Spike", "wait 1");
        Assert.False(Active("ForestSlimeBoss") || Active("BossUI"));
        Assert.Equal(0, Adds());

        Do("touch Player ForestBossTrigger");
        // After the reset, five hits 3 s apart remove the boss, its cannon track and the adds.
        for (int hit = 0; hit < 5; hit++) Do("wait 3", "touch BossCannonBall(Clone) ForestSlimeBoss");
        Assert.DoesNotContain(Engine.objects, o => o.name == "ForestSlimeBoss" || o.name == "BossCannonTrack" || o.name == "SlimeAdd(Clone)");
        Assert.True(Active("Finish"));
        // The beaten boss leaves a GoldenMeatball_1_5 clone whose pickup is saved under the key
        // without the clone suffix.
        Do("touch Player GoldenMeatball_1_5(Clone)");
        Assert.True(PlayerPrefs.HasKey("GoldenMeatball_1_5"));
    }

    [Fact]
    public void TheBossFollowerChasesThePlayerFasterOffScreen()
    {
        Start("BloodyForest");
        float start = Position("BossFollower").x;
        Do("wait 1");
        // The first second covers 6 to 7.5 units; moved to x -3, the next second covers only 1.5
        // to 2.5.
        Assert.InRange(Position("BossFollower").x - start, 6f, 7.5f);
        Do("move BossFollower -3 0");
        Do("wait 1");
        Assert.InRange(Position("BossFollower").x + 3f, 1.5f, 2.5f);
    }

    [Fact]
    public void TutorialTriggersShowTheirStepsAndRevealTheAbilityButtons()
    {
        Start("Tutorial");
        Assert.False(Get<PlayerMovement>("Player").ability_jump || Active("JumpButton") || Active("FlyButton") || Active("GravityButton"));
        Do("touch Player TutorialTrigger1");
        Assert.StartsWith("You can jump by pressing spacebar", Text("TutorialText"));
        Do("touch Player TutorialTrigger3");
        Assert.True(Active("JumpButton"));
        Do("touch Player TutorialTrigger4");
        Assert.False(Active("TutorialBackground"));
        Do("touch Player TutorialTrigger5", "touch Player TutorialTrigger6");
        Assert.True(Active("TutorialBackground") && Active("FlyButton") && Active("GravityButton"));
        Assert.StartsWith("Your final ability", Text("TutorialText"));
        Do("touch Player TutorialTrigger8", "wait 1");
        Assert.StartsWith("These are golden meatballs", Text("TutorialText"));
        // Trigger 8 is gone once used, while trigger 7, never touched, remains.
        Assert.True(Engine.Find("TutorialTrigger8") == null && Engine.Find("TutorialTrigger7") != null);
    }

    [Fact]
    public void TheCameraFollowsThePlayerInsideItsBounds()
    {
        Start("FieryDepths");
        Do("move Player 30 4", "wait 2");
        // Inside its bounds the camera takes the player's x and y, keeping z at -10; at (100,-5)
        // it stops at x 60 and y 0.
        Assert.Equal(new Vector3(30f, 4f, -10f), Position("Camera"));
        Do("move Player 100 -5", "wait 2");
        Assert.Equal(new Vector3(60f, 0f, -10f), Position("Camera"));
    }
}
