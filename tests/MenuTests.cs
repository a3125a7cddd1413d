/*
 * Checks the menu scene and the stored settings. It covers defaults taken from the device
 * language, the Play Services question, settings that survive a restart, older preference files
 * being filled in, the queue of matches ended while signed out, and achievement thresholds. A
 * restart with Play.Start(true) reuses the same preferences file, so a test can check what the
 * next launch reads back. Sign-in and reports are observed through the best scores, unlocks and
 * increments recorded on the PlayGamesPlatform instance, and through the engine's event log.
 */
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void AMatchEndedSignedOut_IsQueued_AndSentFromTheMenuAfterSignIn()
    {
        // The second language is on and one point is scored while signed out, so the result has to
        // wait in gameData.
        Play.Match("easy", "click settings", "click toggleSecondLanguage", "click ok");
        Play.Tap(Play.Seat(true));
        Play.Do("wait 61");
        GameData data = Play.Manager.gameData;
        PlayGamesPlatform service = PlayGamesPlatform.Instance;
        // The ended match is stored with its score and one omniscient game is counted, while
        // nothing is unlocked yet.
        Assert.Equal(new[] { 1 }, data.Matches.Select(m => m.score));
        Assert.Equal(1, data.gamesOmnicientToReport);
        Assert.Empty(service.Unlocked);

        // Going back to the menu loads scene 0 and keeps a single GameGeneralManager with the same
        // gameData and difficulty; the Play Services question is not asked again.
        Play.Do("click menu");
        Assert.Equal(0, Engine.CurrentScene);
        Assert.Single(Engine.Scene, g => g.GetComponent<GameGeneralManager>() != null);
        Assert.Same(data, Play.Manager.gameData);
        Assert.Equal(GameType.easy, Play.Manager.selectedGameType);
        Assert.False(Play.Shown("panelPlayServices"));

        // Signing in from the leaderboard sends the queued best score, unlocks polyglot and adds
        // the pending omniscient game. It then clears that counter and marks each stored match as
        // published and no longer used.
        Play.Do("click leaderboard");
        Assert.Equal("Signing in...", Play.Text("textMessage"));
        Assert.Equal(1, service.BestScores["LEADERBOARD_EASY_ID"]);
        Assert.Equal(new[] { "ACHIEVEMENT_POLYGLOT_ID" }, service.Unlocked);
        Assert.Equal(1, service.Increments["ACHIEVEMENT_OMNISCIENT_ID"]);
        Assert.True(data.polyglotReported);
        Assert.Equal(0, data.gamesOmnicientToReport);
        Assert.All(data.Matches, m => Assert.True(m.publish && !m.used));
        // The leaderboard opens only after the reports have been sent.
        Assert.Equal("Play Games leaderboards: LEADERBOARD_EASY_ID 1", Engine.Events.Last());

        Play.Do("click achievements");
        Assert.StartsWith("Play Games achievements: ", Engine.Events.Last());
        Play.Do("click play", "wait 3.7");
        Assert.True(Play.Board.gameHasStarted);
    }

    [Fact]
    public void SignInFailure_ShowsTheMessage_ThenFadesIt()
    {
        // The offline argument makes sign-in fail; the failure message appears and is gone three
        // seconds later.
        Play.Start(false, "--offline");
        Play.Do("click no", "click achievements");
        Assert.Equal("Couldn't sign in", Play.Text("textMessage"));
        Assert.Equal("Play Games: sign-in failed", Engine.Events.Last());
        Play.Do("wait 3");
        Assert.False(Play.Shown("textMessage"));
    }

    [Theory]
    [InlineData("Spanish", "Fácil", SystemLanguage.Spanish, SystemLanguage.English)]
    [InlineData("French", "Easy", SystemLanguage.English, SystemLanguage.Spanish)]
    public void FirstStart_TakesDefaultsFromTheDevice_AndAsksForPlayServicesOnce(string device, string easy, SystemLanguage main, SystemLanguage second)
    {
        // A Spanish device starts in Spanish with English second; French, which this game doesn't
        // offer, falls back to English with Spanish second.
        Play.Start(false, "--lang", device);
        Assert.Equal(easy, Play.Text("easy"));
        Assert.Equal(main, Play.Manager.inUseLanguage);
        Assert.Equal(second, Play.Manager.secondLanguage);
        Assert.True(Play.Manager.soundIsOn && Play.Manager.specialIsOn && Play.Manager.hintIsOn && !Play.Manager.musicIsOn);
        Assert.True(Play.Shown("panelPlayServices"));

        // A second start with the same preferences skips the Play Services question and keeps the
        // language.
        Play.Start(true, "--lang", device);
        Assert.False(Play.Shown("panelPlayServices"));
        Assert.Equal(main, Play.Manager.inUseLanguage);
    }

    [Theory]
    [InlineData("yes", 1)]
    [InlineData("no", 0)]
    public void PlayServicesAnswer_IsStored_AndYesSignsInNowAndAtTheNextStart(string answer, int stored)
    {
        Play.Start();
        // The answer is stored as 1 for yes and 0 for no. Only yes signs in at once, and after a
        // restart the stored answer decides sign-in again.
        Play.Do("click " + answer);
        Assert.False(Play.Shown("panelPlayServices"));
        Assert.Equal(stored, PlayerPrefs.GetInt("PlayServices"));
        Assert.Equal(stored == 1, Social.localUser.authenticated);

        PlayerPrefs.Save();
        Play.Start(true);
        Assert.Equal(stored == 1, Social.localUser.authenticated);
    }

    [Fact]
    public void Settings_ConfirmedWithOk_ComeBackAfterARestart()
    {
        Play.Start();
        // Every toggle flips from its default, and stepping both languages once sets each to
        // Spanish, so the menu already reads "Fácil".
        Play.Do("click no", "click settings", "click toggleMusic", "click toggleSound", "click toggleSpecial", "click toggleHint",
            "click toggleScreenRotation", "click toggleSecondLanguage", "click learningNext", "click mainNext", "click ok");
        Assert.Equal("Fácil", Play.Text("easy"));
        Assert.False(Play.Shown("panelSettings"));

        Play.Start(true);
        GameGeneralManager settings = Play.Manager;
        // After a restart each setting comes back; with rotation off, turning the device keeps
        // portrait.
        Assert.True(settings.musicIsOn && !settings.soundIsOn && !settings.specialIsOn && !settings.hintIsOn && !settings.rotationIsOn && settings.secondLanguageActive);
        Play.Do("rotate");
        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
        Assert.Equal(new[] { SystemLanguage.Spanish, SystemLanguage.Spanish }, new[] { settings.inUseLanguage, settings.secondLanguage });
        Assert.Equal("Fácil", Play.Text("easy"));
        // The show command prints the reopened settings panel, which reflects the stored values.
        string screen = Play.Do("click settings", "show");
        Assert.Contains("toggle toggleMusic: on", screen);
        Assert.Contains("text LabelSelectionLearningLanguage: \"Spanish\"", screen);
    }

    [Fact]
    public void ChosenDifficulty_OpensItsBoard_AndIsRemembered()
    {
        Play.Start();
        // The hard board, in scene 1, has 7 × 11 = 77 seats.
        Play.Do("click no", "click hard", "click play", "wait 0.1");
        Assert.Equal(1, Engine.CurrentScene);
        Assert.Equal(7 * 11, Play.Board.board.Seats.Length);

        PlayerPrefs.Save();
        Play.Start(true);
        Assert.Equal(GameType.hard, Play.Manager.selectedGameType);
    }

    [Fact]
    public void UpgradeOfAnOlderInstall_FillsSpecialHintAndRotationFromTheDevice()
    {
        Play.Prefs = Path.GetTempFileName();
        // The older file has no special, hint or rotation keys.
        File.WriteAllLines(Play.Prefs, new[] { "mainLanguage=1", "secondLanguage=0", "sound=1", "gamesPlayed=5", "gameMode=1" });
        // The system setting is static and shared, so finally puts it back even if the start
        // throws.
        AndroidJavaObject.systemSettings["accelerometer_rotation"] = 0;
        try
        {
            Play.Start(true);
        }
        finally
        {
            AndroidJavaObject.systemSettings["accelerometer_rotation"] = 1;
        }
        // Special and hint are filled in as 1 and rotation copies the system's 0, while the old
        // keys carry over as Spanish, five games and medium.
        Assert.Equal(new[] { 1, 1, 0 }, new[] { "special", "hint", "rotation" }.Select(Play.Pref));
        Assert.True(Play.Manager.specialIsOn && Play.Manager.hintIsOn && !Play.Manager.rotationIsOn);
        Assert.Equal(SystemLanguage.Spanish, Play.Manager.inUseLanguage);
        Assert.Equal(5, Play.Manager.gamesPlayed);
        Assert.Equal(GameType.medium, Play.Manager.selectedGameType);
        Assert.False(Play.Shown("panelPlayServices"));
    }

    [Fact]
    public void Achievements_UnlockOnlyAboveTheirThresholds()
    {
        Play.Start();
        Play.Do("click no");
        GameData data = Play.Manager.gameData;
        // None of these scores unlocks anything, because thresholds are strict: medium needs more
        // than 100.
        PlayServicesReport.ReportGame(GameType.medium, 100);
        PlayServicesReport.ReportGame(GameType.hard, 80);
        Play.Manager.gamesPlayed = 10;
        PlayServicesReport.ReportGame(GameType.easy, 0);
        Assert.False(data.binocular || data.telescope || data.goodEye || data.theSeeker || data.polyglot);

        // Medium 101 unlocks binocular and goodEye. Easy needs more than 120 for monocular, which
        // 150 reaches, but that is still short of perfectVision.
        PlayServicesReport.ReportGame(GameType.medium, 101);
        Assert.True(data.binocular && data.goodEye);
        PlayServicesReport.ReportGame(GameType.easy, 120);
        Assert.False(data.monocular);
        PlayServicesReport.ReportGame(GameType.easy, 150);
        Assert.True(data.monocular && !data.perfectVision);
        // Hard 200 unlocks telescope and perfectVision; ultraVision needs more than 200 and is
        // reached at 201.
        PlayServicesReport.ReportGame(GameType.hard, 200);
        Assert.True(data.telescope && data.perfectVision && !data.ultraVision);
        PlayServicesReport.ReportGame(GameType.hard, 201);
        Assert.True(data.ultraVision);
        // The eleventh game brings theSeeker, and the active second language brings polyglot.
        Play.Manager.gamesPlayed = 11;
        Play.Manager.secondLanguageActive = true;
        PlayServicesReport.ReportGame(GameType.easy, 0);
        Assert.True(data.theSeeker && data.polyglot);
    }
}
