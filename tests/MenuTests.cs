/*
 * Drives the MainMenu, Rename and LevelSelect scenes through Play's commands: panels and the error
 * box, the name check and where it sends the player, level records and unlocks, leaderboards,
 * credits and fading between scenes. Passing null as the name plays a new player with no Username
 * saved. The error box shows because Play points the game's requests at a port where nothing
 * listens. Waits of 1.3 s cover one fade, which BeginFade reports as 1 / fadeSpeed, 1.25 s at
 * Fading's default.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class MenuTests
{
    [Fact]
    public void MainMenuOpensItsPanelsClosesTheErrorBoxAndSendsANewPlayerToRename()
    {
        Start("MainMenu", null);
        Until(() => Active("ErrorBox"));
        Do("click CloseErrorBox");
        Assert.False(Active("ErrorBox"));
        foreach ((string button, string panel) in new[] { ("LeaderboardsButton", "LeaderboardsPanel"), ("StatisticsButton", "StatisticsPanel"), ("CreditsButton", "CreditsPanel") })
        {
            Do("click " + button);
            Assert.True(Active(panel));
        }
        Do("click PlayButton", "wait 1.3");
        // With no saved name, Play leads to Rename.
        Assert.Equal("Rename", Scene);
    }

    [Fact]
    public void PlayWithASavedNameGoesToLevelSelectAndQuitFadesOutFirst()
    {
        Start("MainMenu");
        Do("click PlayButton", "wait 1.3");
        Assert.Equal("LevelSelect", Scene);

        Start("MainMenu");
        // Quit waits for the fade: nothing is logged at the click, the quit message only after 1.3
        // s.
        Assert.DoesNotContain("Application quit", Do("wait 1.3", "click QuitButton"));
        Assert.Contains("Application quit", Do("wait 1.3"));
        Assert.Equal(1f, Get<CanvasGroup>("FadeOverlay").alpha);
    }

    [Fact]
    public void AGoodNameIsSavedAndANewPlayerGoesToLevelSelect()
    {
        Start("Rename", null);
        // Underscore, dash and dot are accepted.
        Do("type NameInput Meaty_Ball-1.0", "click ReadyButton", "wait 1.3");
        Assert.Equal("Meaty_Ball-1.0", PlayerPrefs.GetString("Username"));
        Assert.Equal("LevelSelect", Scene);
    }

    [Fact]
    public void ABadNameShowsItsMessageUntilTheFieldIsFocusedAndARenameReturnsToTheMenu()
    {
        Start("Rename");
        // 19 characters is already too long.
        foreach ((string name, string message) in new[] { ("", "Name can not be empty!"), (new string('a', 19), "Your name is too long!"),
            ("Meat$ball", "Please don't use special characters in your name! (underline, dash and dot are allowed)") })
        {
            Do("type NameInput " + name, "click ReadyButton");
            Assert.Equal(message, Text("ErrorMessage"));
            Do("focus NameInput");
            Assert.Equal("", Text("ErrorMessage"));
        }
        // Rejected names leave the saved Meaty in place.
        Assert.Equal("Meaty", PlayerPrefs.GetString("Username"));
        Do("type NameInput Chef", "click ReadyButton", "wait 1.3");
        // A player who already had a name goes back to MainMenu rather than on to LevelSelect.
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void LevelSelectShowsEachLevelsRecordsAndUnlocksFieryDepthsAfterBloodyForest()
    {
        Start("LevelSelect");
        // With no BloodyForest time saved, FieryDepths is locked.
        Assert.False(Get<Button>("FieryDepthsButton").interactable);
        Assert.Equal("Golden Meatballs: 0/1", Text("GoldenMeatballs"));

        Start("LevelSelect", prefs: () =>
        {
            PlayerPrefs.SetFloat("time_BloodyForest", 75.5f);
            PlayerPrefs.SetInt("death_BloodyForest", 3);
            PlayerPrefs.SetString("GoldenMeatball_1_2", "Done");
            PlayerPrefs.SetString("GoldenMeatball_1_5", "Done");
        });
        Do("click BloodyForestButton");
        // 75.5 s shows as 01:15:500, minutes, seconds and milliseconds; two Done keys make 2 of 5.
        Assert.Equal(("Bloody Forest", "Best Time: 01:15:500", "Deaths: 3", "Golden Meatballs: 2/5"),
            (Text("LevelName"), Text("BestTime"), Text("Deaths"), Text("GoldenMeatballs")));
        Do("click FieryDepthsButton");
        // The saved BloodyForest time unlocks FieryDepths, which has no time of its own.
        Assert.Equal(("Fiery Depths", "Best Time: -- : -- : ---", "Golden Meatballs: 0/3"), (Text("LevelName"), Text("BestTime"), Text("GoldenMeatballs")));
        Do("click PlayButton", "wait 1.3");
        Assert.Equal("FieryDepths", Scene);

        Start("LevelSelect");
        Do("key Escape", "wait 1.3");
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void LeaderboardsShowPersonalBestsAndSwitchPanels()
    {
        Start("MainMenu", prefs: () => PlayerPrefs.SetFloat("time_FieryDepths", 61.25f));
        Do("click LeaderboardsButton");
        Assert.Equal("Your Best: -- : -- : ---", Text("ForestYourBest"));
        // 61.25 s shows as 01:01:250.
        Assert.Equal("Your Best: 01:01:250", Text("DepthsYourBest"));
        Do("click DepthsButton");
        Assert.True(Active("DepthsPanel") && !Active("ForestPanel"));
        Do("click ForestButton");
        Assert.True(Active("ForestPanel") && !Active("DepthsPanel"));
        Do("click LeaderboardsReturn");
        Assert.False(Active("LeaderboardsPanel"));
    }

    [Fact]
    public void CreditsOpenTheMusicLinkAndClose()
    {
        Start("MainMenu");
        Do("click CreditsButton");
        // The OpenURL call is checked through console output, so Console.Out is captured and
        // restored before asserting.
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        Do("click MusicLink");
        Console.SetOut(console);
        Assert.Contains("OpenURL: https://www.youtube.com/user/ExampleComposer", output.ToString());
        Do("click CreditsReturn");
        Assert.False(Active("CreditsPanel"));
    }

    [Fact]
    public void AFadeTurnsBlackInTheSecondsItGivesAndTheNextSceneFadesIn()
    {
        Start("MainMenu");
        Do("wait 1.3");
        Assert.Equal(0f, Get<CanvasGroup>("FadeOverlay").alpha);
        // With the default fadeSpeed 0.8 this returns 1.25; alpha then climbs 0.8 per second and
        // is clamped at 1.
        float seconds = Get<Fading>("MainMenu").BeginFade(1);
        Do("wait " + (seconds - 0.1f));
        // 0.1 s early, alpha is about 0.8 × 1.15 = 0.92, still under 1.
        Assert.True(Get<CanvasGroup>("FadeOverlay").alpha < 1f);
        Do("wait 0.1");
        Assert.Equal(1f, Get<CanvasGroup>("FadeOverlay").alpha);
        // After a fade plus a margin LevelSelect is loaded; its overlay starts black and is clear
        // within one more fade time.
        Do("click PlayButton", "wait " + (seconds + 0.05f));
        Assert.Equal("LevelSelect", Scene);
        Do("wait " + seconds);
        Assert.Equal(0f, Get<CanvasGroup>("FadeOverlay").alpha);
    }

    [Fact]
    public void TheStartWalksFromTheMainMenuThroughNameAndLevelSelectToTheTutorial()
    {
        // Host.Run does not go through Play.Start, so the settings and the static name are cleared
        // here to play a new player.
        PlayerPrefs.DeleteAll();
        MainMenu.username = "";
        StringWriter output = new StringWriter();
        Host.Run(new StringReader("click PlayButton\nwait 1.3\ntype NameInput Meaty\nclick ReadyButton\nwait 1.3\nclick TutorialButton\nclick PlayButton\nwait 1.3\nquit\n"), output);
        string session = output.ToString();
        // The session output marks each scene as its name in brackets, so their order shows the
        // path taken.
        Assert.True(session.IndexOf("[Rename]") < session.IndexOf("[LevelSelect]") && session.IndexOf("[LevelSelect]") < session.IndexOf("[Tutorial]"));
        Assert.Contains("TutorialText: You can move with A and D or with arrow keys.", session);
    }
}
