/*
 * Tests the story scene at build index 2. Host.BuildStory fills it with a Play whose letterPaused
 * is 0.05 and AdsCounter is 2, and with an InterstitialAD tied to that Play. Open stores the
 * picked story, scene and dialog in PlayerPrefs and then loads. Steps go through Type or through
 * direct calls, and the expected texts are those of story 0's data.
 */
using UnityEngine;
using Xunit;

public class StoryTests : GameTest
{
    private static Play Story => Host.Behaviour<Play>();

    /// <summary>Opens story_0 as picked from home, resuming at the saved scene and dialog if given.</summary>
    private static void Open(int scene = 0, int shownDialog = 0)
    {
        PlayerPrefs.SetInt("SELECTED_STORY", 0);
        PlayerPrefs.SetInt("scene0", scene);
        // Stored one below the shown dialog: Open(0, 2) saves 1, and after two taps from Open()
        // the prefs hold 1 while dialog 2 is on screen.
        PlayerPrefs.SetInt("dialog0", shownDialog - 1);
        Load(2);
    }

    [Fact]
    public void OpeningShowsTheFirstDialogAndTapsStepAndSave()
    {
        Open();
        Assert.Equal("pozadine/room.png", Story.bgrImage.texture.name);
        Assert.Equal("It is a quiet morning.", Story.dialogText.text);

        Story.MainButtonTap();
        while (Story.leftActorSpeaking.text == "") Player.Frame();
        Assert.Equal(" Good", Story.leftActorSpeaking.text);
        Player.RunUntilIdle();
        Assert.Equal(" Good morning, Marko.", Story.leftActorSpeaking.text);

        Type("MainButtonTap");
        Assert.Equal(" Shall we go out?", Story.rightActorSpeaking.text);
        Assert.Equal(1, PlayerPrefs.GetInt("dialog0"));
        // Prefs live in a file under the test's data folder, so a plain reload resumes on the
        // saved dialog.
        Load(2);
        Assert.Equal(" Shall we go out?", Story.rightActorSpeaking.text);
    }

    [Fact]
    public void AnswersWithinTheSceneJumpByTheirOffset()
    {
        Open(0, 2);
        Assert.Equal("Stay in", Story.answer1TextLeft.text);
        Assert.Equal("Go out", Story.answer2TextLeft.text);
        // While answers are shown, mainButton is expected not to respond, and Host prints that
        // instead of calling the method.
        Assert.Contains("does not respond", Type("MainButtonTap"));

        Type("Answer1Button");
        Assert.Equal(" Then we stay in and talk.", Story.leftActorSpeaking.text);
        Assert.Equal("Nod", Story.answer1TextLeft.text);
        Assert.Equal("Nod", Story.answer1TextRight.text);
        // Labels share their button's object, so a hidden second button hides its text too.
        Assert.False(Story.asnwer2Left.gameObject.activeSelf);

        Type("Answer1Button");
        Assert.Equal(" We talked all day.", Story.rightActorSpeaking.text);
        Assert.True(Story.mainButton.interactable);
    }

    [Fact]
    public void AnswersToAnotherSceneSaveItAndReloadOnTheChosenDialog()
    {
        Open(0, 2);
        // The reload builds a new Play, so this keeps the old one to compare against.
        var before = Story;
        Story.Answer2Button();
        Frames(30);
        Assert.True(Story.AnimBetweenScenes.activeSelf);
        Player.RunUntilIdle();
        Assert.NotSame(before, Story);
        // Index 3 is the second Story entry in the build list.
        Assert.Equal(3, Player.SceneIndex);
        Assert.Equal(1, PlayerPrefs.GetInt("scene0"));
        Assert.Equal("pozadine/street.png", Story.bgrImage.texture.name);
        Assert.Equal(" It is addressed to you.", Story.rightActorSpeaking.text);

        Open(1, 0);
        Assert.Equal("Go home", Story.answer3TextLeft.text);
        Type("Answer3Button");
        Assert.Equal(2, PlayerPrefs.GetInt("scene0"));
        Assert.Equal("Back home, the day ends.", Story.dialogText.text);
    }

    [Fact]
    public void TappingPastTheLastDialogGoesOnAndTheLastSceneCompletesTheStory()
    {
        Open(0, 4);
        Type("MainButtonTap");
        Assert.Equal(1, PlayerPrefs.GetInt("scene0"));
        Assert.Equal("Outside, a letter waits on the bench.", Story.dialogText.text);

        // Scene 2 is treated as the last scene, so tapping past it is expected to mark the chapter
        // complete and return Home.
        Open(2, 1);
        Type("MainButtonTap");
        Assert.Equal("true", PlayerPrefs.GetString("completeChapter0"));
        Assert.Equal("Home", Player.SceneName);
        Assert.Equal("Unlocked", Host.Behaviour<StoryChoicer>().story2Lock.sprite.name);
        Type("LoadStory 1");
        Assert.Equal("Episode 1 begins.", Story.dialogText.text);
    }

    [Fact]
    public void AnEndingShowsTheLetterAndStaysThere()
    {
        Open(1, 1);
        Type("MainButtonTap");
        Assert.Equal("letter", Story.letterImage.sprite.name);
        Assert.True(Story.letterAnim.Bools["showLetter"]);
        Assert.False(Story.leftActorObject.activeSelf || Story.rightActorObject.activeSelf || Story.dialogAndAnswersHolder.activeSelf);

        Type("MainButtonTap");
        Assert.Equal(1, PlayerPrefs.GetInt("dialog0"));
        Assert.Equal("letter", Story.letterImage.sprite.name);

        // An answer that leads straight to the ending shows it too.
        Open(1, 0);
        Type("Answer1Button");
        Assert.Equal("letter", Story.letterImage.sprite.name);
        Assert.Equal(1, PlayerPrefs.GetInt("dialog0"));
    }

    [Fact]
    public void EverySecondSceneChangeShowsAnAdBeforeTheNextScene()
    {
        // AdsCounter starts at 2; the first scene change is expected to leave it at 1 with no ad.
        Open(0, 4);
        Type("MainButtonTap");
        Assert.DoesNotContain("interstitial", Printed.ToString());
        Assert.Equal(1, PlayerPrefs.GetInt("AdsCounter"));

        Type("Answer3Button");
        // The stub ad prints this line, then raises OnAdClosed at once, whose handler loads the
        // next scene.
        Assert.Contains("[interstitial ad YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID shown and closed]", Printed.ToString());
        Assert.Equal(0, PlayerPrefs.GetInt("AdsCounter"));
        Assert.Equal("Back home, the day ends.", Story.dialogText.text);
    }

    [Fact]
    public void GoBackReturnsHomeAfterItsAnimation()
    {
        Open();
        Story.GoBack();
        Assert.True(Story.AnimBetweenScenes.activeSelf);
        // 55 frames are 1.1 seconds, and the scene is still Story after them.
        Frames(55);
        Assert.Equal("Story", Player.SceneName);
        Player.RunUntilIdle();
        Assert.Equal("Home", Player.SceneName);
    }
}
