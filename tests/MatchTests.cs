/*
 * Drives whole matches through the host's command loop and checks what a player would see: the
 * countdown, the word to find, the clock, taps, specials, hints, swaps, pausing, rotation and the
 * game-over panels. Each test begins with a new start and a fresh preferences file, through
 * Play.Start or Play.Match. Play.Match answers no to Play Services first. Sounds and device
 * actions are checked as entries in the engine's event log. Private fields and spawn methods of
 * the board are reached by reflection through Play.Get and Play.Call.
 */
using System;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class MatchTests
{
    /// <summary>
    /// Counts exact matches only, so an entry that merely contains the text is not counted.
    /// </summary>
    static int Count(string soundOrEvent) => Engine.Events.Count(e => e == soundOrEvent);

    [Fact]
    public void MatchStart_CountsDown_ThenShowsTheWordWithItsCount_AndRunsTheClock()
    {
        Play.Start();
        // One second after play the count still reads 3 and the clock text is already set, though
        // the match has not started.
        Play.Do("click no", "click easy", "click play", "wait 1");
        BoardManager board = Play.Board;
        // An easy board has 12 seats, laid out in 3 columns by 4 rows in portrait, as the rotation
        // test shows.
        Assert.Equal(12, board.board.Seats.Length);
        Assert.Equal("3", Play.Text("textCount"));
        Assert.NotEqual("0:00", Play.Text("textRemainingTime"));
        Assert.False(board.gameHasStarted);

        // By 3.7 s after play the countdown is over, which is why Play.Match waits 3.7 s.
        Play.Do("wait 2.7");
        Assert.True(board.gameHasStarted);
        Assert.False(Play.Shown("textCount"));
        // Each countdown sound plays once, in descending order, and no other logged event contains
        // "countDown".
        Assert.Equal(new[] { "sound countDown3", "sound countDown2", "sound countDown1" }, Engine.Events.Where(e => e.Contains("countDown")));
        // The board opens with 6 of its 12 seats filled.
        Assert.Equal(6, Play.Used().Length);
        int copies = Play.Used().Count(s => board.board.Seats[s].obj.objectNumber == board.selectedWordNumber);
        string word = Play.Word("English", board.selectedWordNumber);
        // The word text carries a count prefix only when more than one piece shows the word: three
        // copies read "3 cat", one reads "cat".
        Assert.Equal(copies == 1 ? word : copies + " " + word, Play.Text("textWordToFind"));

        // Two more seconds of play bring the clock to 0:57.
        Play.Do("wait 2");
        Assert.Equal("0:57", Play.Text("textRemainingTime"));
    }

    [Fact]
    public void RightTap_Smokes_GivesAPointAndBonusTime_AndUpdatesTheWord()
    {
        BoardManager board = Play.Match();
        float time = board.matchTimeR;
        int seat = Play.Seat(true);
        // Play.Tap converts the piece's position to a screen point and taps there, so the hit goes
        // through the same input path as a touch.
        Play.Tap(seat);
        Assert.Contains("sound smoke", Engine.Events);
        // The seat is freed at once on a right tap, while the point and the new word follow during
        // the smoke effect.
        Assert.False(board.board.Seats[seat].used);

        Play.Do("wait 1.5");
        Assert.Equal("1", Play.Text("textPoints"));
        // The tap and the 1.5 s wait pass 46 frames of 1/30 s (one for the tap, 45 for the wait),
        // so the clock falls by 46/30 s and gains a 0.2 s bonus; the comparison is to 3 decimals.
        Assert.Equal(time - 46 / 30f + 0.2f, board.matchTimeR, 3);
        int copies = Play.Used().Count(s => board.board.Seats[s].obj.objectNumber == board.selectedWordNumber);
        // At least one piece still shows the new word, and the word text ends with it whatever the
        // count prefix.
        Assert.True(copies > 0);
        Assert.EndsWith(Play.Word("English", board.selectedWordNumber), Play.Text("textWordToFind"));
    }

    [Fact]
    public void WrongTap_CostsASecond_FlipsTheWord_Vibrates_AndShakesTheCameraAndThePiece()
    {
        BoardManager board = Play.Match();
        int seat = Play.Seat(false);
        Transform camera = Play.Find<Camera>().transform;
        Transform piece = board.board.Seats[seat].obj.transform;
        Vector3 cameraAt = camera.position, pieceAt = piece.position;
        float time = board.matchTimeR;

        Play.Tap(seat);
        // A wrong tap costs one whole second on top of the single 1/30 s frame the tap command
        // runs.
        Assert.Equal(time - 1 - 1 / 30f, board.matchTimeR, 3);
        Assert.Equal("vibrate", Engine.Events.Last());
        // The Flip trigger turns the word card, and the wrong piece stays on its seat.
        Assert.Contains("Flip", Play.Find<Animator>().triggers);
        Assert.True(board.board.Seats[seat].used);
        Assert.NotEqual(cameraAt, camera.position);
        Assert.NotEqual(pieceAt, piece.position);

        // Half a second later both shakes are over, and the camera and the piece are back at their
        // exact starting positions.
        Play.Do("wait 0.5");
        Assert.Equal(cameraAt, camera.position);
        Assert.Equal(pieceAt, piece.position);
    }

    [Fact]
    public void Specials_BombClearsItsNeighbours_ClockGivesThreeClocks_StarFourStars_UntappedShrinkAway()
    {
        // Medium boards have 5 columns, so a seat's column is s % 5 and its row s / 5; around
        // keeps the used seats within one column and one row of the bomb.
        BoardManager board = Play.Match("medium");
        int bomb = Spawn(board, "SpawnBomb");
        int[] around = Play.Used().Where(s => s != bomb && Math.Abs(s % 5 - bomb % 5) <= 1 && Math.Abs(s / 5 - bomb / 5) <= 1).ToArray();
        Play.Tap(bomb);
        Assert.Contains("sound explotion", Engine.Events);
        Assert.All(around.Append(bomb), s => Assert.False(board.board.Seats[s].used));

        Play.Do("wait 2");
        // The baselines are read after the bomb's effects have settled, so later differences come
        // from the clock and the star alone.
        int points = int.Parse(Play.Text("textPoints")), clocks = Count("sound flyingClock");
        Play.Tap(Spawn(board, "SpawnClock"));
        Play.Do("wait 2");
        Assert.Equal(points + 1, int.Parse(Play.Text("textPoints")));
        // A clock special gives one point and sends three flying clocks, each of which logs a
        // sound.
        Assert.Equal(clocks + 3, Count("sound flyingClock"));
        Play.Tap(Spawn(board, "SpawnStar"));
        Play.Do("wait 2");
        // A star adds four points on top of the clock's one, reaching points + 5, and sends one
        // more flying clock, reaching clocks + 4.
        Assert.Equal(points + 5, int.Parse(Play.Text("textPoints")));
        Assert.Equal(clocks + 4, Count("sound flyingClock"));

        int star = Spawn(board, "SpawnStar");
        Play.Do("wait 3");
        // A star left untapped shrinks. Three seconds after it spawns it is at half of
        // objectScale, compared to one decimal, and by 4.6 s its seat is free.
        Assert.Equal(board.board.objectScale / 2, board.board.Seats[star].obj.transform.localScale.x, 1);
        Play.Do("wait 1.6");
        Assert.False(board.board.Seats[star].used);
        // Only the tapped star logged its sound; the one that shrank away logged none.
        Assert.Equal(1, Count("sound star"));
    }

    /// <summary>Puts a special on a free seat, as SpawnObject does when it rolls one.</summary>
    static int Spawn(BoardManager board, string special)
    {
        // CheckForRandomPosition returns a free seat, and the special's spawn method is invoked by
        // reflection with that seat as its only argument.
        int seat = board.board.CheckForRandomPosition(board.board.Seats);
        Play.Call(board, special, seat);
        return seat;
    }

    [Fact]
    public void Hint_WobblesTheMatchingPieces_AfterTheHintTime()
    {
        BoardManager board = Play.Match();
        BoardObject piece = board.board.Seats[Play.Seat(true)].obj;
        // At 7.5 s into the match the matching piece has not begun its hint wobble. By 8.1 s it
        // has, with the notFound sound, so the hint time lies between the two.
        Play.Do("wait 7.5");
        Assert.False(Play.Get<bool>(piece, "toFoundRunning"));
        Play.Do("wait 0.6");
        Assert.True(Play.Get<bool>(piece, "toFoundRunning"));
        Assert.Contains("sound notFound", Engine.Events);
    }

    [Fact]
    public void HardBoard_FlickersTwoPieces_ThenTheyTradeSeats()
    {
        BoardManager board = Play.Match("hard");
        int[] pair = new int[0];
        // Polls every 0.1 s, for up to 6 s, until two pieces are flagged ready to swap; if they
        // never appear, pair[0] throws and the test fails.
        for (int i = 0; i < 60 && pair.Length < 2; i++)
        {
            Play.Do("wait 0.1");
            pair = Play.Used().Where(s => board.board.Seats[s].obj.rdyToSwap).ToArray();
        }
        int first = board.board.Seats[pair[0]].obj.objectNumber, second = board.board.Seats[pair[1]].obj.objectNumber;
        // While flagged, at least one of the pair is drawn with alpha below 1, which is the
        // flicker.
        Assert.Contains(pair, s => board.board.Seats[s].obj.svgRenderer.color.a < 1);

        Play.Do("wait 2.6");
        Assert.Equal(1, Count("sound swapFinish"));
        // The two pieces have traded numbers, so seats holding 4 and 9 would now hold 9 and 4, and
        // each parent rests exactly on its new seat.
        Assert.Equal(new[] { second, first }, pair.Select(s => board.board.Seats[s].obj.objectNumber));
        Assert.All(pair, s => Assert.Equal((Vector3)board.board.Seats[s].pos, board.board.Seats[s].obj.transform.parent.position));
    }

    [Fact]
    public void SecondLanguage_ShowsTheLearningWord_AndTappingItShowsTheMainOne()
    {
        BoardManager board = Play.Match("easy", "click settings", "click toggleSecondLanguage", "click learningNext", "click ok");
        int number = board.selectedWordNumber;
        // The two translations must differ, or the switch below could not be told apart from no
        // switch.
        Assert.NotEqual(Play.Word("Spanish", number), Play.Word("English", number));
        Assert.EndsWith(Play.Word("Spanish", number), Play.Text("textWordToFind"));
        // Clicking the word text swaps the learning-language word for the main-language one.
        Play.Do("click textWordToFind");
        Assert.EndsWith(Play.Word("English", number), Play.Text("textWordToFind"));
    }

    [Fact]
    public void PauseAndBackground_FreezeTheCountdownAndTheTimer()
    {
        Play.Start();
        // Going to the background one second into the countdown opens the pause panel and hides
        // the count.
        Play.Do("click no", "click easy", "click play", "wait 1", "background");
        BoardManager board = Play.Board;
        Assert.True(Play.Shown("panelPause"));
        Assert.False(Play.Shown("textCount"));
        Play.Do("wait 5");
        Assert.False(board.gameHasStarted);
        // After returning, 3 s are enough to start the match. That is less than the 3.7 s a full
        // countdown takes, so the count resumes rather than restarting.
        Play.Do("foreground");
        Assert.True(Play.Shown("textCount"));
        Play.Do("wait 3");
        Assert.True(board.gameHasStarted);

        float time = board.matchTimeR;
        Play.Do("click pause", "wait 5");
        // Pausing freezes the clock exactly; after resume, one second of play makes it fall again.
        Assert.Equal(time, board.matchTimeR);
        Play.Do("click resume", "wait 1");
        Assert.False(Play.Shown("panelPause"));
        Assert.True(board.matchTimeR < time);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TurningTheDevice_LaysTheBoardOutAgain_OnlyWithRotationOn(bool rotationOn)
    {
        // Rotation is on by default, so the false case turns it off in settings before the match.
        BoardManager board = Play.Match("easy", rotationOn ? new string[0] : new[] { "click settings", "click toggleScreenRotation", "click ok" });
        // In portrait, seat 0 is at (-228, 246) and seat 11 at (228, -438), the top left and
        // bottom right of the grid.
        Assert.Equal(new[] { -228f, 246, 228, -438 }, Positions(board, 0, 11));
        Play.Do("rotate");
        Assert.Equal(rotationOn ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait, Screen.orientation);
        // With rotation on, the screen turns to LandscapeLeft. Seats 0 and 2, once a portrait row,
        // now share x = -516 as a column, and seat 11 moves to (516, 248). With rotation off the
        // screen stays portrait and no seat moves.
        Assert.Equal(rotationOn ? new[] { -516f, -440, -516, 248, 516, 248 } : new[] { -228f, 246, 228, 246, 228, -438 }, Positions(board, 0, 2, 11));
        Assert.All(Play.Used(), s => Assert.Equal((Vector3)board.board.Seats[s].pos, board.board.Seats[s].obj.transform.parent.position));

        int seat = Play.Seat(true);
        // A right tap still frees its seat after turning, since Play.Tap takes the screen point
        // from the piece's new position.
        Play.Tap(seat);
        Assert.False(board.board.Seats[seat].used);
    }

    /// <summary>
    /// Flattens the given seats' positions into x, y pairs, in the order given.
    /// </summary>
    static float[] Positions(BoardManager board, params int[] seats) =>
        seats.SelectMany(s => new[] { board.board.Seats[s].pos.x, board.board.Seats[s].pos.y }).ToArray();

    [Fact]
    public void GameOver_ShowsTheScore_SavesGamesPlayed_Reports_AndReplays()
    {
        // Clicking leaderboard in the menu signs in, so the game-over reports go straight to the
        // service.
        BoardManager board = Play.Match("easy", "click leaderboard");
        Play.Tap(Play.Seat(true));
        Play.Do("wait 61");
        Assert.Equal("1!", Play.Text("textScoreOver"));
        Assert.Contains("sound gameOver", Engine.Events);
        // The games-played count is written to the preferences file.
        Assert.Equal(1, Play.Pref("gamesPlayed"));
        Assert.Equal(1, PlayGamesPlatform.Instance.BestScores["LEADERBOARD_EASY_ID"]);
        Assert.Equal(1, PlayGamesPlatform.Instance.Increments["ACHIEVEMENT_OMNISCIENT_ID"]);
        // After game over, a tap no longer clears a piece.
        int seat = Play.Used().First();
        Play.Tap(seat);
        Assert.True(board.board.Seats[seat].used);

        // Replay builds a new board object, which counts down again and starts within 3.7 s.
        Play.Do("click replay", "wait 3.7");
        Assert.True(Play.Board.gameHasStarted);
        Assert.NotSame(board, Play.Board);
    }

    [Fact]
    public void FourthGameOver_AsksForARating_LikeOpensTheStore_DislikeMailsFeedback_EscapeGoesBack()
    {
        BoardManager board = Play.Match();
        // Setting gamesPlayed to 3 makes this game over the fourth, which opens the rating panel
        // over the game-over panel.
        Play.Manager.gamesPlayed = 3;
        Play.Do("wait 61");
        Assert.True(Play.Shown("panelRank") && Play.Shown("panelGameOver"));
        // Board input stays disabled while the rating panel is open and comes back once the panel
        // closes.
        Assert.False(Play.Find<BoardInputManager>().enabled);
        Assert.Equal("Do you like the game?", Play.Text("textMain"));
        Play.Do("click no");
        Assert.Equal("Would you tell us how to improve it?", Play.Text("textMain"));
        // Escape steps back one question at a time, from the feedback question to the first one
        // and then out of the panel.
        Play.Do("key Escape");
        Assert.Equal("Do you like the game?", Play.Text("textMain"));
        Play.Do("key Escape");
        Assert.False(Play.Shown("panelRank"));
        Assert.True(Play.Find<BoardInputManager>().enabled);

        // The panel is reopened through its private field, so the other answers can be tried
        // without another match.
        GameObject rank = Play.Get<GameObject>(board, "panelRank");
        rank.SetActive(true);
        // Answering no and then yes opens a mail link with a fixed subject and body.
        Play.Do("click no", "click yes");
        Assert.Equal("open mailto:feedback@gamestudio.example?subject=FindTheHiddenObjectsGame!&body=Write%20here%20what%20you%20would%20change", Engine.Events.Last());
        rank.SetActive(true);
        Play.Do("click yes");
        Assert.Equal("Would you rate it in the store?", Play.Text("textMain"));
        Play.Do("click yes");
        // Answering yes twice opens the store page for Application.identifier and closes the
        // panel.
        Assert.Equal("open http://play.google.com/store/apps/details?id=" + Application.identifier, Engine.Events.Last());
        Assert.False(Play.Shown("panelRank"));
    }
}
