/*
 * Plays matches opened by MatchRulesTests.Open and works their screens by tapping buttons found by
 * name; each tap invokes the click and steps one frame. The tests cover the how-to-play pages
 * opened from the pause menu and from the match, and tutorial data behind an XML declaration. They
 * also check that the share writes its picture and caption into the Shared folder, and that a hint
 * or share preview shown again while closing stays up.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// What the match shows around the play: the how-to-play pages and the shared result picture.
/// </summary>
public class PresentationTests
{
    private static T Find<T>(string name) where T : Component
    {
        // GameObject.Find only sees active objects, so the named object must be showing when this
        // is called.
        return GameObject.Find(name).GetComponent<T>();
    }

    private static void Tap(string button)
    {
        Find<Button>(button).onClick.Invoke();
        // One frame lets what the click started take effect before the next check.
        Engine.Step();
    }

    [Fact]
    public void HowToPlay_TurnsItsPagesInTheDataOrder_AndBackClosesItFirst_FromThePauseMenuAndFromTheMatch()
    {
        MatchRulesTests.Open("T2", "S1", 1, GamePlayMode.INGAME);
        Engine.Run(3f);
        Tap("PauseButton");
        Tap("HowToPlayButton");
        // Kept as a reference because GameObject.Find no longer finds the page once it is hidden.
        GameObject page = GameObject.Find("HowToPlay");
        Text title = Find<Text>("HowToPlayTitle");
        Assert.Equal("Serve", title.text);
        Assert.Equal("01/04", Find<Text>("HowToPlayPage").text);
        Tap("NextButton");
        Tap("NextButton");
        Assert.Equal("Pass and spike", title.text);
        Assert.Equal("The weak button passes the ball to a team mate, the strong button kicks it over the net.\nKick a high pass at its top to spike it.", Find<Text>("HowToPlayText").text);
        Tap("NextButton");
        Tap("NextButton");
        Assert.Equal("Rules", title.text);
        Assert.Equal("04/04", Find<Text>("HowToPlayPage").text);
        Tap("PreviousButton");
        // Going back from page 04 lands on the page whose picture sprite is named Attack.
        Assert.Equal("Attack", Find<Image>("picture").sprite.name);

        // Back closes the page and leaves the game paused; resume closes the page reopened on its first page.
        Engine.PressKey(KeyCode.Escape);
        Engine.Run(4f);
        Assert.False(page.activeSelf);
        Assert.True(GameObject.Find("PauseMenu").activeSelf);
        // A time scale of 0 means the game stays paused under the pause menu.
        Assert.Equal(0f, Time.timeScale);
        Tap("HowToPlayButton");
        Assert.Equal("Serve", title.text);
        Tap("ResumeButton");
        Engine.Run(4f);
        Assert.False(page.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        // Opened from the match, back closes the page and the match goes on after the countdown.
        Tap("QuickTutorialButton");
        Assert.True(page.activeSelf);
        Engine.PressKey(KeyCode.Escape);
        Engine.Run(4f);
        Assert.False(page.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void HowToPlay_ReadsTheTutorialData_BehindAnXmlDeclaration()
    {
        // The tutorial data begun with the standard XML declaration, as EffectData.xml is.
        string file = Path.Combine(AppContext.BaseDirectory, "Resources", "Data", "Gameplay", "TutorialData.xml");
        string data = File.ReadAllText(file);
        // The file is rewritten in place and restored in finally, so a failing open still leaves
        // the original data for later tests.
        File.WriteAllText(file, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" + data);
        try
        {
            MatchRulesTests.Open("T2", "S1", 1, GamePlayMode.INGAME);
            Engine.Run(3f);
            Tap("PauseButton");
            Tap("HowToPlayButton");
        }
        finally
        {
            File.WriteAllText(file, data);
        }
        Assert.Equal("Serve", Find<Text>("HowToPlayTitle").text);
        Assert.Equal("01/04", Find<Text>("HowToPlayPage").text);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ShareWritesTheResultPictureAndTheCaption()
    {
        string folder = Path.Combine(AppContext.BaseDirectory, "Shared");
        if (Directory.Exists(folder))
        {
            // Cleared first so the files checked below can only come from this run.
            Directory.Delete(folder, true);
        }
        // A game lost by a player who only presses K (tosses and passes, never a kick over the net); the result
        // board offers the share once the reward is claimed.
        MatchRulesTests.Open("T2", "S1", 1, GamePlayMode.INGAME);
        GameObject board = MenuScene.Find<InGameUIManager>().GetResultBoard().gameObject;
        // K is pressed every 30 frames until the result board shows, with a cap of 100000 frames
        // so a board that never appears cannot loop forever.
        for (int frame = 0; !board.activeSelf && frame < 100000; frame++)
        {
            if (frame % 30 == 0)
            {
                Engine.PressKey(KeyCode.K);
            }
            Engine.Step();
        }
        Engine.Run(4f);
        Tap("ClaimButton");
        Engine.Run(2f);

        Tap("ShareButton");
        Find<InputField>("Caption").text = "What a match";
        Tap("PostButton");

        Assert.Equal("What a match", File.ReadAllText(Path.Combine(folder, "Screenshot.txt")));
        Assert.True(File.Exists(Path.Combine(folder, "Screenshot.bmp")));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AHintOrTheSharePreview_ShownAgainWhileItCloses_StaysShown()
    {
        MatchRulesTests.Open("T2", "S1", 1, GamePlayMode.INGAME);
        Engine.Run(3f);
        HintBox hints = MenuScene.Find<InGameUIManager>().GetHintBox();
        hints.Show(InteractiveTutorialAction.ServeToss);
        Engine.Run(1f);
        hints.Next();
        // One step after Next the hint is closing, and showing another hint then must still leave
        // its board active.
        Engine.Step();
        hints.Show(InteractiveTutorialAction.ServeStrike);
        Engine.Run(1f);
        Assert.True(hints.transform.Find("Board/" + InteractiveTutorialAction.ServeStrike).gameObject.activeInHierarchy);

        MenuScene.EndGame(PlayerSlot.PLAYER_2, 5, 1, 0);
        Tap("ClaimButton");
        Engine.Run(2f);
        Tap("ShareButton");
        Engine.Run(1f);
        // Escape starts closing the preview, and one frame later Share opens it again, which must
        // leave it shown.
        Engine.PressKey(KeyCode.Escape);
        Engine.Step();
        Tap("ShareButton");
        Engine.Run(1f);
        Assert.NotNull(GameObject.Find("SharePreview"));
        Assert.Empty(Engine.Exceptions);
    }
}
