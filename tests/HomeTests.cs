/*
 * Tests the home scene, build index 1, which Host.BuildHome fills with a StoryChoicer, a Music
 * object and a ZipUnzip. Each test loads the scene, then acts on it in one of two ways: through
 * Type, which goes through Host.Command and its button checks, or by calling StoryChoicer
 * directly. It then reads the behaviour's fields. Prefs are set before the load so that they are
 * in place when the scene's Awake and Start run.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class HomeTests : GameTest
{
    /// <summary>
    /// Looked up afresh on each use, because a scene switch clears Player.Objects and builds a new
    /// StoryChoicer.
    /// </summary>
    private static StoryChoicer Home => Host.Behaviour<StoryChoicer>();

    private static bool[] StoryButtonsEnabled() =>
        new[] { Home.StoryButtonOne, Home.StoryButtonTwo, Home.StoryButtonThree, Home.StoryButtonFour }.Select(b => b.interactable).ToArray();

    [Fact]
    public void StoryButtonsWaitForTheCovers()
    {
        // LoadScene only queues the load, so the first frame switches the scene and the second
        // resumes the routines that Start began.
        SceneManager.LoadScene(1);
        Frames(2);
        Assert.Equal(new[] { false, false, false, false }, StoryButtonsEnabled());
        // Runs frames until no routine is left, which here is when all four covers have loaded.
        Player.RunUntilIdle();
        Assert.Equal(new[] { "story_0/cover.png", "story_1/cover.png", "story_2/cover.png", "story_3/cover.png" },
            new[] { Home.cover1, Home.cover2, Home.cover3, Home.cover4 }.Select(c => c.texture.name));
        Assert.Equal(new[] { true, true, true, true }, StoryButtonsEnabled());
    }

    [Fact]
    public void StoryButtonsStayDisabledWhenTheFirstCoverIsMissing()
    {
        var cover = Path.Combine(Application.streamingAssetsPath, "story_0", "cover.png");
        // Moved aside and put back in finally, so later tests find the cover even if the load
        // throws; tests never run in parallel.
        File.Move(cover, cover + ".away");
        try
        {
            Load(1);
        }
        finally
        {
            File.Move(cover + ".away", cover);
        }
        Assert.Null(Home.cover1.texture);
        Assert.Equal(new[] { false, false, false, false }, StoryButtonsEnabled());
    }

    [Fact]
    public void PadlockOpensForEachCompletedChapter()
    {
        // Chapter 0 "true" should unlock story two; chapter 1 "false" and chapter 2, which has no
        // key, leave the later padlocks with no sprite.
        PlayerPrefs.SetString("completeChapter0", "true");
        PlayerPrefs.SetString("completeChapter1", "false");
        Load(1);
        Assert.Equal("Unlocked", Home.story2Lock.sprite.name);
        Assert.Null(Home.story3Lock.sprite);
        Assert.Null(Home.story4Lock.sprite);
    }

    [Fact]
    public void PickingAStoryLoadsThePlayerOnlyWhenUnlocked()
    {
        Load(1);
        // Host maps LoadStory 1 to StoryButtonTwo, which is enabled by now, so the call reaches
        // the method and the alert comes from the lock check.
        Type("LoadStory 1");
        Assert.True(Home.alertPanel.activeSelf);
        Assert.Equal("Please finish episode 1 to proceed", Home.errorText.text);
        Type("CloseAlertPanel");
        Assert.False(Home.alertPanel.activeSelf);
        Assert.Equal("Home", Player.SceneName);

        // A direct call skips Host's button check.
        Home.LoadStory(0);
        Assert.Equal(0, PlayerPrefs.GetInt("SELECTED_STORY"));
        Assert.True(Home.endAnim.activeSelf);
        Assert.Equal(new[] { false, false, false, false }, StoryButtonsEnabled());
        // 45 frames are 0.9 seconds of game time, and the scene is still Home after them.
        Frames(45);
        Assert.Equal("Home", Player.SceneName);
        Player.RunUntilIdle();
        Assert.Equal(2, Player.SceneIndex);
    }

    [Fact]
    public void SoundButtonFlipsTheMusicAndItsIcon()
    {
        Load(1);
        // Find sees only active objects; BuildHome makes Music as its own object.
        var music = GameObject.Find("Music").GetComponent<AudioSource>();
        Assert.Equal("SoundOn", Home.soundImage.sprite.name);
        Type("TurnSoundOnOrOff");
        Assert.True(music.mute);
        Assert.Equal("SoundOff", Home.soundImage.sprite.name);
    }

    [Fact]
    public void SettingsOpenAndClose()
    {
        Load(1);
        Type("OpenSettings");
        Assert.True(Home.settingsAnimator.Bools["OpenSettings"]);
        Type("CloseSettigns");
        Assert.False(Home.settingsAnimator.Bools["OpenSettings"]);
    }

    [Fact]
    public void LinksGoToTheBrowser()
    {
        Load(1);
        Type("PrivacyPolicy");
        Type("RateUs");
        // The OpenURL stub prints to Console.Out, which the GameTest constructor pointed at
        // Printed.
        var opened = Printed.ToString().Split('\n').Where(l => l.StartsWith("OpenURL: ")).ToArray();
        Assert.Equal(2, opened.Length);
        Assert.StartsWith("OpenURL: https://", opened[0]);
        Assert.StartsWith("OpenURL: market://details?id=", opened[1]);
    }

    [Fact]
    public void AnimationButtonLoadsTheAnimationScene()
    {
        Load(1);
        // Command runs frames until idle, so the queued load to the empty Animation scene has
        // already happened.
        Type("LoadAnimation");
        Assert.Equal("Animation", Player.SceneName);
    }
}
