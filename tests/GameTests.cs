// One test for each thing the game does, then the rules that those rest on. Each plays
// through the scene that the start builds, by the commands a player types, from a fresh scene and a
// fresh best score; engine state is global, so the tests run one at a time.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Clicks the first button of the start window, which the tests use to begin level one.
    /// </summary>
    const string Start = "click UIRoot/StartWindow/Btn_1";
    const string Game = "UIRoot/GameWindow/";
    const string Center = "UIRoot/GameWindow/CenterContainer/";
    /// <summary>
    /// A drag of 250 pixels straight down from (360, 400), so the ball is shot straight up at the
    /// goal, which sits at (0, 360) on level one.
    /// </summary>
    static readonly string[] StraightShot = { "down 360 400", "move 360 150", "up" };
    /// <summary>
    /// A full-power shot to the left, a little upward, that leaves the field.
    /// </summary>
    static readonly string[] ShotOut = { "down 360 400", "move 560 390", "up", "wait 0.5" };
    /// <summary>
    /// Collects everything printed, so that ad, analytics and exception messages can be asserted
    /// on.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    /// <summary>
    /// Runs before each test.
    /// </summary>
    public GameTests()
    {
        // Deleting the saved prefs before Scene.Load gives every test a best score of zero.
        File.Delete(Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt"));
        Console.SetOut(output);
        Scene.Load();
    }

    static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Scene.Command(command);
        }
    }

    static T Get<T>(string path) where T : Component
    {
        return Scene.Find(path).GetComponent<T>();
    }

    /// <summary>
    /// The comparison uses the stub's == operator, so a destroyed object counts as not shown, just
    /// as a missing one does.
    /// </summary>
    static bool Shown(string path)
    {
        GameObject go = Scene.Find(path);
        return go != null && go.activeInHierarchy;
    }

    /// <summary>
    /// Scores are drawn as one sprite per digit, so the sprite names of the grid's children, taken
    /// in child order, are joined; a best score of 47 reads "47".
    /// </summary>
    static string Digits(string grid)
    {
        string digits = "";
        foreach (Transform child in Scene.Find(grid).transform.children)
        {
            digits += child.GetComponent<UISprite>().spriteName;
        }
        return digits;
    }

    static float TimeBar()
    {
        return Get<UISlider>(Game + "UpContainer/BG").value;
    }

    /// <summary>
    /// Puts the ball into the goal with the given part of the shot timer left.
    /// </summary>
    static void Goal(float timeLeft)
    {
        Get<UISlider>(Game + "UpContainer/BG").value = timeLeft;
        Scene.Find(Center + "Player").transform.position = Scene.Find(Center + "Door").transform.position;
        Run("wait 0.05");
    }

    [Fact]
    public void StartScreenLoopsTheMusicAndShowsTheBestScoreAndSoundState()
    {
        PlayerPrefs.SetInt("Score", 47);
        // Reloads the scene so that the start screen reads the score just stored.
        Scene.Load();
        AudioSource music = Get<AudioSource>("Audio/BGAudio");
        Assert.True(music.isPlaying && music.loop);
        Assert.Equal("bgm", music.clip.name);
        Assert.Equal("47", Digits("UIRoot/StartWindow/Score/Grid"));
        Assert.Equal("kaiqi", Get<UISprite>("UIRoot/StartWindow/Btn_3").spriteName);
        Run("click UIRoot/StartWindow/Btn_2");
        Assert.Equal("click", Get<AudioSource>("Audio/ClickAudio").clip.name);
        Assert.True(Get<AudioSource>("Audio/ClickAudio").isPlaying);
    }

    [Fact]
    public void SoundButtonMutesAndRestoresTheThreeSources()
    {
        string[] sources = { "Audio/BGAudio", "Audio/ClickAudio", "Audio/GameAudio" };
        Run("click UIRoot/StartWindow/Btn_3");
        Assert.Equal("guanbi", Get<UISprite>("UIRoot/StartWindow/Btn_3").spriteName);
        Assert.All(sources, s => Assert.Equal(0, Get<AudioSource>(s).volume));
        Run("click UIRoot/StartWindow/Btn_3");
        Assert.Equal("kaiqi", Get<UISprite>("UIRoot/StartWindow/Btn_3").spriteName);
        // Unmuting brings back 0.7 for the music and 1 for the other two sources, not one shared
        // volume.
        Assert.Equal(new[] { 0.7f, 1, 1 }, Array.ConvertAll(sources, s => Get<AudioSource>(s).volume));
    }

    [Fact]
    public void StartButtonLaysOutLevelOne()
    {
        Run(Start);
        Assert.False(Shown("UIRoot/StartWindow"));
        Assert.Equal(1, GameCtrl._instance.ID);
        Assert.True(Scene.Find(Center + "Door").transform.localPosition == new Vector3(0, 360, 0));
        Assert.Equal(366, Get<UISprite>(Center + "Door").width);
        Assert.False(Shown(Center + "Elastic_1") || Shown(Center + "Elastic_2"));
        Assert.Equal(2, Scene.Find(Center + "Elastic_3").transform.children.Count);
        Assert.True(Shown(Game + "YD(Clone)"));
        Assert.Equal("0", Digits(Game + "UpContainer/Score"));
        Assert.Equal(1, TimeBar());
        Assert.Equal("lan", Get<UISprite>(Game + "UpContainer/BG/FG").spriteName);
    }

    [Fact]
    public void TouchAimsOppositeToTheDragAndReleaseLaunches()
    {
        // Holding the touch for 0.5 s already drains the timer below 1.
        Run(Start, "down 360 400", "wait 0.5");
        GameObject arrow = Scene.Find(Center + "Arrow(Clone)");
        Assert.True(arrow != null);
        Assert.True(TimeBar() < 1);
        Run("move 460 200", "up");
        // The drag is (+100, -200), so the aim is (-100, +200); atan(100 / 200) gives 26.57
        // degrees, and Transform.up at that angle is (-0.447, 0.894), the aim normalized.
        Assert.Equal(26.57f, arrow.transform.eulerAngles.z, 2);
        // The released arrow is destroyed, and a destroyed object equals null.
        Assert.True(arrow == null);
        Vector3 velocity = Get<Rigidbody>(Center + "Player").velocity;
        Assert.True(velocity.x < 0 && velocity.y > 0);
        // The 223-pixel drag is past full power, so the speed of 250 shows as a velocity of 2.5.
        Assert.Equal(2.5f, velocity.magnitude, 1);
    }

    [Fact]
    public void ShotTimerDrainsThroughItsColoursAndLosesAtZero()
    {
        Run(Start, "down 360 400", "wait 1");
        // After 1 s the bar reads 0.9, so it drains 0.1 a second and runs out after 10 s; the
        // later waits end at 0.6 and 0.3 left.
        Assert.Equal(0.9f, TimeBar(), 2);
        Assert.Equal("lan", Get<UISprite>(Game + "UpContainer/BG/FG").spriteName);
        Run("wait 3");
        Assert.Equal("huang", Get<UISprite>(Game + "UpContainer/BG/FG").spriteName);
        Run("wait 3");
        Assert.Equal("hong", Get<UISprite>(Game + "UpContainer/BG/FG").spriteName);
        Assert.False(Shown("UIRoot/Window(Clone)"));
        // The extra 0.1 s goes past the 10 s mark.
        Run("wait 3.1");
        Assert.True(Shown("UIRoot/Window(Clone)"));
        Assert.True(GameCtrl._instance.IsGameOver);
    }

    [Fact]
    public void BallSlowsBouncesOffAPostAndStopping()
    {
        // The drag (49, -245) shoots almost straight up and a little left; after 0.7 s the ball
        // has struck a post and is moving down.
        Run(Start, "down 360 400", "move 409 155", "up", "wait 0.7");
        Assert.True(Get<Rigidbody>(Center + "Player").velocity.y < 0);
        Assert.True(Get<PlayerCtrl>(Center + "Player").speed < 250);
        Assert.Equal("post", Get<AudioSource>("Audio/ClickAudio").clip.name);
        // Once the ball comes to rest without a goal, the lose window opens.
        Run("wait 5");
        Assert.True(Shown("UIRoot/Window(Clone)"));
    }

    [Fact]
    public void GoalScoresShowsItAndLaysOutTheNextLevel()
    {
        Run(Start);
        Run(StraightShot);
        Run("wait 1");
        // The shot leaves the timer almost full, which is worth 3 points.
        Assert.Equal("3", Digits(Game + "UpContainer/Score"));
        Assert.True(Shown(Game + "Goal(Clone)"));
        UISprite hud = Get<UISprite>(Game + "HUD(Clone)");
        Assert.Equal("jia3", hud.spriteName);
        Assert.Equal("goal", Get<AudioSource>("Audio/GameAudio").clip.name);
        Assert.Equal(3, PlayerPrefs.GetInt("Score", 0));
        Assert.Equal(2, GameCtrl._instance.ID);
        Assert.True(Shown(Center + "Elastic_1"));
        float y = hud.transform.localPosition.y;
        Run("wait 0.5");
        // The score popup rises and fades while it stays up, and it is gone 2.5 s after the check.
        Assert.True(hud.transform.localPosition.y > y && hud.alpha < 1);
        Run("wait 2");
        Assert.True(hud == null);
    }

    [Fact]
    public void GoalBumpersAndDefendersMoveAndTheBumperBarCycles()
    {
        // Level 2 is the first level that shows the bumper bar Elastic_1.
        Run("set UIRoot/LevelSelect/L 2", "set UIRoot/LevelSelect/DSpeed 0", "click UIRoot/LevelSelect/Btn");
        Transform door = Scene.Find(Center + "Door").transform, row = Scene.Find(Center + "Elastic_3").transform;
        UISlider bar = Get<UISlider>(Center + "Elastic_1");
        Run("wait 1.5");
        // Measured from the start of the level, the bar reads 0.5 at 1.5 s, 1 at 3 s, back to 0.5
        // at 4 s and below 0.5 at 5.5 s.
        Assert.Equal(0.5f, bar.value, 1);
        Assert.True(door.localPosition.x > 0 && row.localPosition.x > -75);
        Run("wait 1.5");
        Assert.Equal(1, bar.value, 1);
        Run("wait 1");
        Assert.Equal(0.5f, bar.value, 1);
        Run("wait 1.5");
        Assert.True(bar.value < 0.5f);
        Assert.True(door.localPosition.x < 120);
    }

    [Fact]
    public void PauseStopsTimeAndItsButtonsGoOnOrReturnToTheStartScreen()
    {
        // Pausing while the touch is held also freezes the draining timer.
        Run(Start, "down 360 400", "click UIRoot/GameWindow/UpContainer/Btn");
        float left = TimeBar();
        Run("wait 1");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(left, TimeBar());
        Run("click UIRoot/PauseWindow(Clone)/Btn_1");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shown("UIRoot/PauseWindow(Clone)"));
        Run(StraightShot);
        Assert.True(GameCtrl._instance.IsShoot);
        // The best score is changed before leaving so the start screen shows the stored value,
        // which proves it reloads the score when it comes back.
        PlayerPrefs.SetInt("Score", 12);
        Run("click UIRoot/GameWindow/UpContainer/Btn", "click UIRoot/PauseWindow(Clone)/Btn_2");
        Assert.True(Shown("UIRoot/StartWindow") && !Shown("UIRoot/GameWindow"));
        Assert.Equal("12", Digits("UIRoot/StartWindow/Score/Grid"));
    }

    [Fact]
    public void LoseWindowCountsDownToTheStartScreen()
    {
        PlayerPrefs.SetInt("Score", 5);
        Run(Start);
        Run(ShotOut);
        UISprite ring = Get<UISprite>("UIRoot/Window(Clone)/Btn/YH");
        // Right after the loss the countdown ring has started to empty.
        Assert.True(ring.fillAmount < 1);
        Run("wait 5");
        Assert.True(ring == null);
        Assert.True(Shown("UIRoot/StartWindow") && !Shown("UIRoot/GameWindow"));
        // The start screen shows the stored best of 5, not the 0 scored in this round.
        Assert.Equal("5", Digits("UIRoot/StartWindow/Score/Grid"));
    }

    [Fact]
    public void LevelSelectStartsTheTypedLevel()
    {
        Run("set UIRoot/LevelSelect/L 3", "set UIRoot/LevelSelect/DSpeed 0", "click UIRoot/LevelSelect/Btn");
        Assert.False(Shown("UIRoot/LevelSelect"));
        Assert.Equal(3, GameCtrl._instance.ID);
        // Each level sets its own goal width: 366 on level one, 300 on level three.
        Assert.Equal(300, Get<UISprite>(Center + "Door").width);
    }

    [Fact]
    public void LevelEditorReadsEachLabelIntoItsField()
    {
        // Every public UILabel field of the editor is matched by name with a field of LevMge.
        FieldInfo[] fields = Array.FindAll(typeof(LevMgeCtrl).GetFields(), f => f.FieldType == typeof(UILabel));
        for (int i = 0; i < fields.Length; i++)
        {
            // Types 10, 11, 12 and so on into the labels, so that a wrong mapping shows up as a
            // wrong number.
            Run("set UIRoot/LevelEditor/" + fields[i].Name + " " + (i + 10));
        }
        Run("click UIRoot/LevelEditor/Btn");
        LevMge read = Get<LevMgeCtrl>("UIRoot/LevelEditor").lMge;
        for (int i = 0; i < fields.Length; i++)
        {
            // The expected value is a boxed int, so this passes only if the LevMge field holds an
            // int of that value.
            Assert.Equal(i + 10, typeof(LevMge).GetField(fields[i].Name).GetValue(read));
        }
        Assert.False(Shown("UIRoot/LevelEditor"));
        Assert.True(Shown("UIRoot/GameWindow"));
    }

    [Fact]
    public void AnalyticsStartsWithTheAppKeyAndSendsLevelEvents()
    {
        Assert.Contains("Umeng: start, app key YOUR_UMENG_APP_KEY, channel App Store", output.ToString());
        Run("gui StartLevel");
        Assert.Contains("Umeng: start level your level name", output.ToString());
        Run("gui FinishLevel");
        Assert.Contains("Umeng: finish level your level name", output.ToString());
    }

    [Fact]
    public void GoingToTheBackgroundRemovesTheArrow()
    {
        Run(Start, "down 360 400");
        GameObject arrow = Scene.Find(Center + "Arrow(Clone)");
        Run("background");
        Assert.True(arrow == null);
    }

    [Fact]
    public void ScoreCombosFollowTheTimeLeft()
    {
        Run(Start);
        // Each goal's score follows from the time left: four goals at 0.9 give 3, 6, 9 and 9, then
        // three at 0.5 give 2, 3 and 2, and one at 0.1 gives 1.
        float[] timeLeft = { 0.9f, 0.9f, 0.9f, 0.9f, 0.5f, 0.5f, 0.5f, 0.1f };
        int[] scores = { 3, 6, 9, 9, 2, 3, 2, 1 };
        for (int i = 0; i < scores.Length; i++)
        {
            Goal(timeLeft[i]);
            Assert.Equal(scores[i], GameCtrl._instance.idScore);
        }
        // 3 + 6 + 9 + 9 + 2 + 3 + 2 + 1 = 35.
        Assert.Equal(35, GameCtrl._instance.scoreNum);
        Assert.Equal("35", Digits(Game + "UpContainer/Score"));
    }

    [Fact]
    public void DragLengthSetsThePower()
    {
        Run(Start, "down 360 400", "move 360 360");
        Transform jt = Scene.Find(Center + "Arrow(Clone)/JT").transform;
        PlayerCtrl ball = Get<PlayerCtrl>(Center + "Player");
        // Drags of 40, 125 and 300 pixels give arrow scales of 0.3, 0.65 and 1 and speeds of 100,
        // 175 and 250; the last drag is past full power.
        Assert.Equal((0.3f, 100f), (jt.localScale.y, ball.speed));
        Run("move 360 275");
        // Rounding hides float error in the scale.
        Assert.Equal((0.65f, 175f), ((float)Math.Round(jt.localScale.y, 3), ball.speed));
        Run("move 360 100");
        Assert.Equal((1f, 250f), (jt.localScale.y, ball.speed));
    }

    [Fact]
    public void ArrowAimedDownwardDropsTheShot()
    {
        // The drag (-40, +80) aims the shot downward, at (40, -80).
        Run(Start, "down 360 400", "move 320 480", "up");
        Assert.False(GameCtrl._instance.IsShoot);
        Assert.True(Get<Rigidbody>(Center + "Player").velocity == Vector3.zero);
        // A dropped shot still leaves the next shot possible.
        Run(StraightShot);
        Assert.True(GameCtrl._instance.IsShoot);
    }

    [Fact]
    public void DefenderKeepsThirtyPercentOfTheSpeed()
    {
        Run(Start, "down 360 400", "move 460 200", "up");
        PlayerCtrl ball = Get<PlayerCtrl>(Center + "Player");
        float before;
        // Steps 0.02 s at a time until one step more than halves the speed, which marks the hit on
        // a defender; before holds the last reading before the hit.
        do
        {
            before = ball.speed;
            Run("wait 0.02");
        }
        while (ball.speed > before / 2);
        // The expected speed is 30% of that reading, less a further 50/60.
        Assert.Equal(0.3f * before - 50f / 60, ball.speed, 2);
        Assert.True(Get<Rigidbody>(Center + "Player").velocity.y < 0);
    }

    [Fact]
    public void AfterTheLastLevelComesLevelOne()
    {
        Run("set UIRoot/LevelSelect/L 3", "set UIRoot/LevelSelect/DSpeed 0", "click UIRoot/LevelSelect/Btn");
        // Scoring on the last level, level 3, wraps around to level one and brings the guide back.
        Goal(1);
        Assert.Equal(1, GameCtrl._instance.ID);
        Assert.True(Scene.Find(Center + "Door").transform.localPosition == new Vector3(0, 360, 0));
        Assert.True(Shown(Game + "YD(Clone)"));
    }

    [Fact]
    public void LevelSelectFallsBackToLevelOneAndKeepsOpenOnANonNumber()
    {
        Run("set UIRoot/LevelSelect/L 9", "set UIRoot/LevelSelect/DSpeed 0", "click UIRoot/LevelSelect/Btn");
        Assert.Equal(1, GameCtrl._instance.ID);
        // Reloading resets the scene for the second case.
        Scene.Load();
        Run("set UIRoot/LevelSelect/L x", "set UIRoot/LevelSelect/DSpeed 0", "click UIRoot/LevelSelect/Btn");
        Assert.True(Shown("UIRoot/LevelSelect") && !Shown("UIRoot/GameWindow"));
        // A non-number makes the level select throw, and the exception is printed rather than
        // starting a level.
        Assert.Contains("FormatException", output.ToString());
    }

    [Fact]
    public void LevelEditorKeepsOpenOnAnEmptyValue()
    {
        // Every label is still empty, and an empty value makes the parse fail.
        Run("click UIRoot/LevelEditor/Btn");
        Assert.True(Shown("UIRoot/LevelEditor") && !Shown("UIRoot/GameWindow"));
        Assert.Contains("FormatException", output.ToString());
    }

    [Fact]
    public void LoseWindowRestartsAtLevelOneOrGoesOnAfterTheRewardedVideo()
    {
        Run(Start);
        // A goal on level one first, so that the loss below happens on level 2 with 3 points.
        Run(StraightShot);
        Run("wait 1");
        Run(ShotOut);
        // The stub plays the rewarded video at once and reports it watched, so play goes on at
        // level 2, keeping the 3 points, with a full timer.
        Run("click UIRoot/Window(Clone)/Btn");
        Assert.Contains("VideoAd: rewarded video shown, watched to the end", output.ToString());
        Assert.False(Shown("UIRoot/Window(Clone)"));
        Assert.Equal((2, 3, 1f), (GameCtrl._instance.ID, GameCtrl._instance.scoreNum, TimeBar()));
        Run(ShotOut);
        // The other button restarts from level one with the score cleared.
        Run("click UIRoot/Window(Clone)/Btn_1");
        Assert.False(Shown("UIRoot/Window(Clone)"));
        Assert.Equal((1, 0), (GameCtrl._instance.ID, GameCtrl._instance.scoreNum));
        Assert.Equal("0", Digits(Game + "UpContainer/Score"));
    }

    [Fact]
    public void EveryFifthFinishedRoundPlaysAVideo()
    {
        Run(Start);
        for (int round = 1; round <= 5; round++)
        {
            Run(ShotOut);
            Run("click UIRoot/Window(Clone)/Btn_1");
            // Only the fifth round shows the plain video.
            Assert.Equal(round == 5, output.ToString().Contains("VideoAd: plain video shown"));
        }
        // The round counter goes back to 0 after the video is played.
        Assert.Equal(0, InitMVSDK._instance.gameCount);
    }
}
