/*
 * Drives a freshly built Scene frame by frame and checks the game through what it shows and
 * stores. The constructor clears every engine object, the clock, the time scale and the stored
 * values, and seeds the random generator, so each test starts the same way. Helpers find live
 * characters and shown sprites, tap a world x, and step frames until a condition holds or two
 * minutes pass.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's stand-in and the bus are static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    readonly Scene scene;
    readonly OogleGameLogic logic;

    public GameTests()
    {
        Engine.DestroyAll();
        PlayerPrefs.DeleteAll();
        // The fixed seed makes each run's random choices repeat.
        UnityEngine.Random.InitState(1);
        scene = new Scene();
        logic = scene.logic;
    }

    IndieController[] Indies()
    {
        // Only characters on active objects, so the two inactive prototypes built by Scene are
        // never returned.
        return UnityEngine.Object.FindObjectsOfType<IndieController>();
    }

    bool Shown(string spriteName)
    {
        return UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().Any(s => s.sprite != null && s.sprite.name == spriteName);
    }

    void Tap(float x)
    {
        // Invariant culture writes the dot decimal that Run parses, as in -1.5.
        scene.Run("tap " + x.ToString(CultureInfo.InvariantCulture));
    }

    void WaitFor(Func<bool> condition)
    {
        // At most 3600 frames, which is 120 seconds of game time, before the assertion fails.
        for (int i = 0; i < 3600 && !condition(); i++)
            Engine.Frame(Scene.FrameLength);
        Assert.True(condition());
    }

    void FirstRound()
    {
        // With nothing stored, the first tap opens the tutorial and the second starts play.
        scene.Run("tap 0");
        scene.Run("tap 0");
    }

    void Smash()
    {
        WaitFor(() => Indies().Length > 0);
        // A tap at the character's own x lands within its 1-unit reach.
        Tap(Indies()[0].transform.position.x);
    }

    [Fact]
    public void MenuShowsTheBestAndATapStartsTheTutorialThenPlay()
    {
        PlayerPrefs.SetInt("highscore", 1234);
        scene.Run("wait 0.1");
        Assert.Equal(OogleGameLogic.GameState.MainMenu, logic.gameState);
        Assert.Equal("high   earnings 1234$", logic.scoreGUI.text + " " + logic.earnings.text);
        Assert.Equal("tap   to   play", logic.gameInfo.text);

        scene.Run("tap 0");
        Assert.Equal(OogleGameLogic.GameState.Tutorial, logic.gameState);
        Assert.True(logic.tutorial.activeSelf);
        scene.Run("tap 0");
        Assert.Equal(OogleGameLogic.GameState.Playing, logic.gameState);
        Assert.False(logic.tutorial.activeSelf);
    }

    [Fact]
    public void PlayPaysEveryFiveSecondsWithAFadingPopupAndDifficultyRisesAfter17Seconds()
    {
        FirstRound();
        // 4.9 s is 147 frames, just short of the first pay. The next 0.2 s brings the total to 153
        // frames, 5.1 s, and passes it.
        scene.Run("wait 4.9");
        Assert.Equal("0$", logic.earnings.text);
        scene.Run("wait 0.2");
        Assert.Equal("50000$", logic.earnings.text);
        Assert.True(Shown("+50000$"));
        scene.Run("wait 3");
        Assert.False(Shown("+50000$"));

        // Play time so far is 147 + 6 + 90 + 261 = 504 frames, about 16.8 s; 6 more frames reach
        // 17 s and the next level.
        scene.Run("wait 8.7");
        Assert.Equal(1f, logic.difficultyLevel);
        scene.Run("wait 0.2");
        Assert.Equal(2f, logic.difficultyLevel);
    }

    [Fact]
    public void CharactersComeFromBothEdgesAtTheIntervalAndSpeedForTheDifficulty()
    {
        FirstRound();
        IndieController first = Indies().Single();
        // 8.89 is the camera's half-width, 5 × 1280 / 720, so the first character starts at a
        // screen edge and walks inward at 0.55.
        Assert.Equal(8.89f, Math.Abs(first.transform.position.x), 2);
        Assert.Equal(-0.55f * Math.Sign(first.transform.position.x), first.walkspeed, 3);
        scene.Run("wait 7.9");
        Assert.Single(Indies());
        scene.Run("wait 0.2");
        Assert.Equal(2, Indies().Length);
        WaitFor(() => Indies().Any(i => i.walkspeed > 0) && Indies().Any(i => i.walkspeed < 0));
    }

    [Fact]
    public void ATapOnACharacterSmashesItAndATapOnNobodyChangesNothing()
    {
        FirstRound();
        float x = Indies()[0].transform.position.x;
        // 1.5 units inward from the character is past its 1-unit reach, so this tap hits nothing.
        Tap(x - 1.5f * Math.Sign(x));
        Assert.Single(Indies());
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<CrapAnimController>());
        Assert.Equal("0$", logic.earnings.text);
        Assert.Equal(0f, logic.BloodImage.fillAmount);

        Tap(x);
        Assert.Empty(Indies());
        CrapAnimController pile = UnityEngine.Object.FindObjectsOfType<CrapAnimController>().Single();
        Assert.Equal(x, pile.transform.position.x, 1);
        Assert.Equal("25$", logic.earnings.text);
        // One smash pays 25 and adds 0.15 to the meter; the pile sits at the character's x to one
        // decimal.
        Assert.Equal(0.15f, logic.BloodImage.fillAmount, 3);
    }

    [Fact]
    public void SevenSmashesFillTheMeterForBanModeWhichDrains()
    {
        FirstRound();
        // Seven smashes would add 7 × 0.15 = 1.05, yet the meter must read exactly 1.
        for (int i = 0; i < 7; i++)
            Smash();
        Assert.Equal(1f, logic.BloodImage.fillAmount);
        Assert.True(logic.banInfo.gameObject.activeSelf);
        scene.Run("wait 0.1");
        Assert.True(logic.robot.Banmode);
        Assert.Equal(1, logic.robot.Upgrade);
        Assert.True(Shown("LevelUp"));

        // Ban mode outlasts its notice: the notice is gone after 9 s, and within 1 s more the mode
        // ends with the meter empty and the upgrade kept.
        scene.Run("wait 9");
        Assert.True(logic.robot.Banmode);
        Assert.False(logic.banInfo.gameObject.activeSelf);
        scene.Run("wait 1");
        Assert.False(logic.robot.Banmode);
        Assert.Equal(0f, logic.BloodImage.fillAmount);
        Assert.Equal(1, logic.robot.Upgrade);
    }

    [Fact]
    public void ACharacterReachingTheOogleClimbsTheChartAndCutsThePayTheFifthEndsTheRound()
    {
        FirstRound();
        // With no taps, characters reach the Oogle. The first arrival moves the chart from entry 0
        // to 1, and the next pay adds 40000 instead of 50000.
        WaitFor(() => logic.topCrap[1].gameObject.activeSelf);
        Assert.False(logic.topCrap[0].gameObject.activeSelf);
        Assert.Equal("oggle1", logic.OogleController.sprite.sprite.name);
        Assert.False(logic.topCrapMoney[0].gameObject.activeSelf);
        Assert.True(logic.topCrapMoney[1].gameObject.activeSelf);
        string earnings = logic.earnings.text;
        WaitFor(() => logic.earnings.text != earnings);
        Assert.Equal(int.Parse(earnings.TrimEnd('$')) + 40000, int.Parse(logic.earnings.text.TrimEnd('$')));

        // The fifth arrival ends the round on the last chart entry.
        WaitFor(() => logic.gameState == OogleGameLogic.GameState.GameOver);
        Assert.True(logic.topCrap[5].gameObject.activeSelf);
        Assert.Equal("oggle5", logic.OogleController.sprite.sprite.name);
        Assert.True(logic.SunshineController.gameObject.activeSelf);
    }

    [Fact]
    public void GameOverStoresTheBestAndOnlyALaterTapReturnsToTheMenu()
    {
        // Stored before the first frame, so every round in this test starts with one tap.
        PlayerPrefs.SetInt("firstrunnew", 1);
        scene.Run("tap 0");
        WaitFor(() => logic.gameState == OogleGameLogic.GameState.GameOver);
        // A tap at the moment of game over is ignored; one second later a tap returns to the menu.
        scene.Run("tap 0");
        Assert.Equal(OogleGameLogic.GameState.GameOver, logic.gameState);
        Assert.Equal(logic.earnings.text, PlayerPrefs.GetInt("highscore", 0) + "$");
        scene.Run("wait 1");
        scene.Run("tap 0");
        Assert.Equal(OogleGameLogic.GameState.MainMenu, logic.gameState);

        // The next round needs no tutorial, and its first character speaks.
        scene.Run("tap 0");
        Assert.Equal(OogleGameLogic.GameState.Playing, logic.gameState);
        IndieController[] earlier = Indies();
        // Characters present earlier are excluded, so the one found is a new arrival.
        WaitFor(() => Indies().Except(earlier).Any());
        SpriteRenderer bubble = Indies().Except(earlier).Single().curSpeak;
        Assert.True(bubble.gameObject.activeSelf);
        Assert.StartsWith("line", bubble.sprite.name);
    }

    [Fact]
    public void TheFirstWinOpensTheStoryAndOnlyItsLastPageTakesATap()
    {
        FirstRound();
        WaitFor(() => logic.gameState == OogleGameLogic.GameState.GameOver);
        // The tap 1.3 s after game over does not open the story within its frame; 0.2 s later the
        // story is open.
        scene.Run("wait 1.3");
        scene.Run("tap 0");
        Assert.Equal(OogleGameLogic.GameState.GameOver, logic.gameState);
        Assert.False(logic.finalPartPanel.activeSelf);
        scene.Run("wait 0.2");
        Assert.True(logic.finalPartPanel.activeSelf);
        Assert.StartsWith("G-droid", logic.finalText.text);
        // Five skips each turn a page while taps change nothing. The sixth skip moves to the
        // second panel, where one tap returns to the menu and the next starts play.
        for (int page = 1; page <= 5; page++)
        {
            string text = logic.finalText.text;
            scene.Run("skip");
            Assert.NotEqual(text, logic.finalText.text);
            scene.Run("tap 0");
            Assert.Equal(OogleGameLogic.GameState.GameOver, logic.gameState);
        }
        scene.Run("skip");
        Assert.False(logic.finalPartPanel.activeSelf);
        Assert.True(logic.finalPartPanel2.activeSelf);
        scene.Run("tap 0");
        Assert.Equal(OogleGameLogic.GameState.MainMenu, logic.gameState);
        scene.Run("tap 0");
        Assert.Equal(OogleGameLogic.GameState.Playing, logic.gameState);
    }

    [Fact]
    public void PauseFreezesTimeContinueResumesAndHomeReturnsToTheMenu()
    {
        FirstRound();
        scene.Run("pause");
        Assert.True(logic.pausePanel.gameObject.activeSelf);
        float x = Indies()[0].transform.position.x;
        // While paused, 180 frames neither move the character nor pay.
        scene.Run("wait 6");
        Assert.Equal(x, Indies()[0].transform.position.x);
        Assert.Equal("0$", logic.earnings.text);
        scene.Run("continue");
        Assert.False(logic.pausePanel.gameObject.activeSelf);
        scene.Run("wait 0.1");
        Assert.NotEqual(x, Indies()[0].transform.position.x);

        // Escape toggles the pause, setting the time scale to 0 and back to 1.
        scene.Run("esc");
        Assert.True(logic.pausePanel.gameObject.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        scene.Run("esc");
        Assert.False(logic.pausePanel.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        scene.Run("pause");
        scene.Run("home");
        Assert.Equal(OogleGameLogic.GameState.MainMenu, logic.gameState);
        Assert.False(logic.pausePanel.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void HomeWithRivalsOnTheChartStartsTheNextRoundWithFullPay()
    {
        FirstRound();
        // Two arrivals cut the pay, yet after going home the next round's first pay at 5.1 s is
        // the full 50000.
        WaitFor(() => logic.topCrap[2].gameObject.activeSelf);
        scene.Run("pause");
        scene.Run("home");
        FirstRound();
        scene.Run("wait 5.1");
        Assert.Equal("50000$", logic.earnings.text);
    }

    [Fact]
    public void EscapeOnTheMenuQuits()
    {
        bool quit = false;
        Action quitting = () => quit = true;
        // The event is static, so the handler is removed before asserting, which leaves later
        // tests unaffected even on failure.
        Application.quitting += quitting;
        scene.Run("esc");
        Application.quitting -= quitting;
        Assert.True(quit);
    }

    [Fact]
    public void ParallaxMovesTheForegroundThreeTimesFaster()
    {
        // An offset of 10 gives 0.2 for the background and 0.6 for the foreground after the one
        // frame Run adds.
        scene.Run("offset 10");
        Assert.Equal(0.2f, scene.parallax.background.material.mainTextureOffset.x, 4);
        Assert.Equal(0.6f, scene.parallax.foreground.material.mainTextureOffset.x, 4);
    }

    [Fact]
    public void TheSortingFixesSetTheirLayerAndOrder()
    {
        // Three frames let the sorting components run.
        scene.Run("wait 0.1");
        Assert.Equal("aaaa/2", scene.jetpackRenderer.sortingLayerName + "/" + scene.jetpackRenderer.sortingOrder);
        Assert.Equal("bbbb/1", scene.robotSprite.sortingLayerName + "/" + scene.robotSprite.sortingOrder);
    }
}
