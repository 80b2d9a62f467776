// One test a job of shared/JOBS.md, and the rules they rest on, through the example's scene; the engine is static, so tests run one at a time.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit builds a new instance for each test, so the constructor reboots the scene before every
/// test.
/// </summary>
public class JobTests
{
    /// <summary>
    /// The stub Debug.Log writes to the console, so each stub SDK message lands in this log too.
    /// </summary>
    readonly StringWriter log = new StringWriter();
    readonly GameController game;
    readonly PlayerController player;
    readonly List<LeaderBoardRowInfo> rows;

    public JobTests()
    {
        // Output is redirected before boot so the messages printed while the scene starts up are
        // captured.
        System.Console.SetOut(log);
        OneSignal.notificationOpened = null;
        // OneSignal fields are static and outlive a test; setting None here means the later check
        // for Notification proves that this boot set it.
        OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.None;
        boot();
        game = GameController.instance;
        player = game.myPlayerController;
        rows = LeaderBoardManager.instance.leaderBoardRowInfoList;
    }

    static void boot()
    {
        // Seeding before building the scene makes AI placement and colours repeatable; two frames
        // of 0.02 s give every behaviour Awake, Start and two Updates.
        Random.InitState(1);
        Program.buildScene();
        Program.wait(2 * Program.frameTime);
    }

    // Clicks start and plays the countdown; the elimination rounds start with the game.
    static void startGame(int seed)
    {
        // Reseeding just before the click makes the names, targets and scores chosen at game start
        // repeatable; 3.1 s covers the three-second countdown with five frames to spare.
        Random.InitState(seed);
        UIController.instance.startClicked();
        Program.wait(3.1f);
    }

    static void mouse(float x, float y, bool held)
    {
        Input.mousePosition = new Vector3(x, y, 0);
        // The frame after mouseHeld turns from false to true reports a button-down.
        Input.mouseHeld = held;
    }

    // Starts the game, puts the player at (x, 0.5, 0) and drags up (+z) for a second.
    void steerUpFrom(float x)
    {
        // One frame held at (100, 100) registers the press; moving to (100, 300) then drags 200 up
        // the screen, which the tests expect to steer toward +z.
        startGame(1);
        player.transform.position = new Vector3(x, 0.5f, 0);
        mouse(100, 100, true);
        Program.wait(Program.frameTime);
        mouse(100, 300, true);
        Program.wait(1);
    }

    List<PlayerController> allPlayers()
    {
        // AIs come first and the player last, the reverse of the order in Program.show.
        return game.aiPlayerList.Append(player).ToList();
    }

    List<Color> aiColours()
    {
        return game.aiPlayerList.Select(p => p.GetComponent<Renderer>().material.color).ToList();
    }

    List<Color> canvasColours()
    {
        // Distinct colours of every painted cell; unpainted cells hold the default colour.
        return game.inkCanvas.cells.Cast<Color>().Where(c => c != default(Color)).Distinct().ToList();
    }

    [Fact]
    public void bootPlacesSevenColouredAIsAndShowsMainMenu()
    {
        Assert.Contains("GameAnalytics initialised", log.ToString());
        Assert.Equal(SkinManager.instance.getAIColorList(), aiColours());
        for (int i = 0; i < 7; i++)
        {
            Vector3 pos = game.aiPlayerList[i].transform.position;
            Assert.InRange(pos.x, -10, 10);
            Assert.InRange(pos.z, -10, 10);
            // Each AI is checked against every AI placed before it, so all pairs end up at least 3
            // apart.
            Assert.All(game.aiPlayerList.Take(i), p => Assert.True(Vector3.Distance(p.transform.position, pos) >= 3));
        }
        Assert.Equal(SkinManager.instance.getMyPlayerColor(), player.GetComponent<Renderer>().material.color);
        // The camera keeps a fixed offset of (0, 4.5, -4) from the player.
        Assert.Equal(player.transform.position + new Vector3(0, 4.5f, -4), Camera.main.transform.position);
        // Index 8 holds a player while all eight live; the leaderboard test shows it empty after a
        // kill.
        Assert.NotNull(LeaderBoardManager.instance.getPcAtIndex(8));
        Assert.True(UIController.instance.mainMenuPanel.activeSelf);
    }

    [Fact]
    public void mainMenuTurnsThePlayerNinetyDegreesASecond()
    {
        float before = player.transform.localEulerAngles.y;
        Program.wait(1);
        // Fifty frames at 90 degrees a second add 90; the stub does not wrap eulerAngles, so
        // before + 90 holds even past 360.
        Assert.Equal(before + 90, player.transform.localEulerAngles.y, 2);
    }

    [Fact]
    public void skinChoiceStepsThroughTheListAndWrapsAtBothEnds()
    {
        int start = System.Array.IndexOf(Program.skins, player.playerColor);
        for (int i = 1; i <= 8; i++)
        {
            SkinManager.instance.getRightSkin();
            // Stepping right eight times returns to the start; for example start 7 gives index (7
            // + 1) % 8 = 0 on the first step.
            Assert.Equal(Program.skins[(start + i) % 8], player.GetComponent<Renderer>().material.color);
        }
        for (int i = 7; i >= 0; i--)
        {
            // Stepping left retraces the same indices from start + 7 down to start.
            SkinManager.instance.getLeftSkin();
            Assert.Equal(Program.skins[(start + i) % 8], player.GetComponent<Renderer>().material.color);
        }
        SkinManager.instance.getLeftSkin();
        // One more left step lands on start - 1, and the AI list is then the skins in order minus
        // the player's colour.
        Assert.Equal(Program.skins.Where(c => c != player.playerColor), SkinManager.instance.getAIColorList());
    }

    [Fact]
    public void startCountsDownThenStartsTheGameWithNamedDifferentAIs()
    {
        UIController ui = UIController.instance;
        ui.startClicked();
        foreach (string shown in new[] { "3", "2", "1" })
        {
            Assert.True(ui.beforeStartPanel.activeSelf && !ui.inGamePanel.activeSelf);
            Assert.Equal(shown, ui.beforeStartRemainingTimeText.text);
            Program.wait(1);
        }
        // Three one-second waits bring the countdown text from "3" to "0".
        Assert.Equal("0", ui.beforeStartRemainingTimeText.text);
        Assert.True(ui.inGamePanel.activeSelf && !ui.beforeStartPanel.activeSelf);
        Assert.Equal(GameStates.IN_GAME, game.gameState);
        Assert.Equal(SkinManager.instance.getAIColorList(), aiColours());
        // Seven distinct non-empty names show that the AIs were named without repeats.
        Assert.Equal(7, game.aiPlayerList.Select(p => p.playerName).Where(n => !string.IsNullOrEmpty(n)).Distinct().Count());
        Assert.Equal("You", player.playerName);
        Assert.All(allPlayers(), p => Assert.True(p.isMoving));
    }

    [Fact]
    public void dragSteersThePlayerAndReleaseStopsIt()
    {
        steerUpFrom(0);
        Assert.Equal(0, player.transform.position.x, 3);
        // One second of dragging straight up keeps x at 0 and moves z by 3, to three decimals.
        Assert.Equal(3, player.transform.position.z, 3);
        Assert.Equal(player.transform.position + new Vector3(0, 4.5f, -4), Camera.main.transform.position);
        mouse(100, 300, false);
        // One frame after release registers the button-up; after it the player does not move for a
        // whole second.
        Program.wait(Program.frameTime);
        Vector3 stopped = player.transform.position;
        Program.wait(1);
        Assert.Equal(stopped, player.transform.position);
    }

    [Fact]
    public void steeringTurnsAtMostTurnRateAndStaysInTheArena()
    {
        steerUpFrom(9);
        // Starting at x = 9, the upward drag leaves the player facing angle 0.
        Assert.Equal(0, player.ForwardAngle);
        mouse(300, 100, true);
        Program.wait(Program.frameTime);
        // Dragging right of the press point asks for a right turn, but one frame allows at most
        // 650 * 0.02 = 13 degrees.
        Assert.Equal(650 * Program.frameTime, player.ForwardAngle, 3);
        Program.wait(1);
        // A second heading +x from near x = 9 would pass the floor's edge, yet x stops at exactly
        // 10.
        Assert.Equal(10, player.transform.position.x);
    }

    [Fact]
    public void aiWalksToItsTargetThenPicksAnother()
    {
        startGame(1);
        PlayerController ai = game.aiPlayerList[0];
        Vector3 target = ai.targetPos;
        Assert.InRange(target.x, -10, 10);
        Assert.InRange(target.z, -10, 10);
        // The wait is the distance at 3 units a second plus 0.1 s of slack.
        Program.wait(Vector3.Distance(ai.transform.position, target) / 3 + 0.1f);
        Assert.True(Vector3.Distance(ai.transform.position, target) < 0.5f);
        // On reaching its target the AI has already picked a new one.
        Assert.NotEqual(target, ai.targetPos);
    }

    [Fact]
    public void movingPlayersPaintTheCanvasAndGameOverClearsIt()
    {
        startGame(1);
        Program.wait(1);
        // After one second all eight skins are on the canvas; both lists are sorted by text
        // because Color has no ordering.
        Assert.Equal(Program.skins.OrderBy(c => c.ToString()), canvasColours().OrderBy(c => c.ToString()));
        UIController.instance.gameOver(true);
        // No frame runs between gameOver and this check, so gameOver clears the canvas at once.
        Assert.Empty(canvasColours());
    }

    [Fact]
    public void leaderBoardRanksTheLivingAndWarnsTheLast()
    {
        startGame(1);
        // Each row's text is "%" followed by the score, so Substring(1) parses the number; the
        // rows must be in descending score order.
        List<int> scores = rows.Select(r => int.Parse(r.playerText.text.Substring(1))).ToList();
        Assert.Equal(scores.OrderByDescending(s => s), scores);
        // Each row pairs a player's percentage with that player's colour; sorting both sides
        // compares the sets without regard to row order.
        Assert.Equal(allPlayers().Select(p => "%" + p.getCompletePercentage() + p.playerColor).OrderBy(s => s),
            rows.Select(r => r.playerText.text + r.playerImage.color).OrderBy(s => s));
        Program.wait(10.5f);
        // The last row is traced back to its player through the row image's colour.
        PlayerController last = allPlayers().Single(p => p.playerColor == rows[7].playerImage.color);
        Assert.Equal(last.playerName + " will be eliminated in 10 secs", rows[7].playerEliminationText.text);
        Assert.Equal(new[] { true, false, false, false, false, false, false, false }, rows.Select(r => r.playerLeaderImage.gameObject.activeSelf));
        Assert.Equal(new[] { false, false, false, false, false, false, false, true }, rows.Select(r => r.eliminationImage.gameObject.activeSelf));

        PlayerController third = LeaderBoardManager.instance.getPcAtIndex(3);
        // The checks follow kill with no frame in between, so the board updates at once: index 8
        // empties, the last player moves up to index 7, and row 3's image hides.
        third.kill();
        Assert.Null(LeaderBoardManager.instance.getPcAtIndex(8));
        Assert.Same(last, LeaderBoardManager.instance.getPcAtIndex(7));
        Assert.False(rows[2].playerImage.gameObject.activeSelf);
    }

    // Seed 23 gives the player the lowest score, seed 0 the highest.
    [Theory]
    [InlineData(23, false)]
    [InlineData(0, true)]
    public void eliminationRoundsEndInGameOver(int seed, bool playerWins)
    {
        startGame(seed);
        // From 8.5 s, each 12-second wait is expected to cover exactly one elimination; Single
        // throws if none or more than one player was killed in it.
        Program.wait(8.5f);
        List<PlayerController> living = allPlayers();
        while (game.gameState == GameStates.IN_GAME)
        {
            Program.wait(12);
            PlayerController killed = living.Single(p => p.isPlayerKilled());
            // The player killed in each round must have the lowest percentage among those still
            // living.
            Assert.Equal(living.Min(p => p.getCompletePercentage()), killed.getCompletePercentage());
            living.Remove(killed);
        }
        // The game ends either when the player is eliminated, leaving seven, or when only the
        // player remains.
        Assert.Equal(playerWins ? 1 : 7, living.Count);
        Assert.Equal(playerWins, living.Contains(player));
        Assert.True(UIController.instance.mainMenuPanel.activeSelf);
        // After game over the canvas is cleared, AI colours match the skin list again and an
        // interstitial has been shown.
        Assert.Empty(canvasColours());
        Assert.Equal(SkinManager.instance.getAIColorList(), aiColours());
        Assert.Contains("Interstitial ad shown", log.ToString());
    }

    [Fact]
    public void adsArePacedAndConsentIsAskedOnce()
    {
        // Stored values outlive a test in the stub, so storing 0 here makes the next boot ask for
        // consent again.
        PlayerPrefs.SetInt("HAS_ACCEPTED_GDPR", 0);
        boot();
        AdManager ads = AdManager.instance;
        Assert.Contains("Banner ad shown at the bottom", log.ToString());
        Assert.True(ads.gdprPanel.activeSelf);
        // No consent is sent to the ad SDK until the panel is answered.
        Assert.DoesNotContain("GDPR consent", log.ToString());
        ads.gdprAcceptClicked();
        Assert.Contains("GDPR consent: True", log.ToString());
        Assert.False(ads.gdprPanel.activeSelf);
        ads.showAd();
        // Right after boot showAd stays quiet, while showAdForSure shows the ad anyway.
        Assert.DoesNotContain("Interstitial ad shown", log.ToString());
        ads.showAdForSure();
        Assert.Contains("Interstitial ad shown", log.ToString());
        // After an ad, canShowAd stays false until 45 s have passed: false at 44.9 s, true at 45.1
        // s.
        Program.wait(44.9f);
        Assert.False(ads.canShowAd());
        Program.wait(0.2f);
        Assert.True(ads.canShowAd());
        ads.showAd();
        Assert.False(ads.canShowAd());
        Program.wait(45.1f);
        ads.showIncentivizedAd();
        Assert.Contains("Rewarded ad shown", log.ToString());
        Assert.False(ads.canShowAd());
        // The stub's rewarded Show clears the fetched flag and only Fetch sets it, so true here
        // means a new fetch followed the reward; showing it also restarts the interstitial pacing.
        Assert.True(ads.isIncentivizedAvailable());

        log.GetStringBuilder().Clear();
        boot();
        // After the answer is stored, a new boot neither asks again nor sends consent.
        Assert.DoesNotContain("GDPR", log.ToString());
        Assert.False(AdManager.instance.gdprPanel.activeSelf);
    }

    [Fact]
    public void declinedConsentIsReportedAndRemembered()
    {
        PlayerPrefs.SetInt("HAS_ACCEPTED_GDPR", 0);
        boot();
        AdManager.instance.gdprDeclineClicked();
        Assert.Contains("GDPR consent: False", log.ToString());
        boot();
        // A declined answer is stored too, so the next boot does not show the panel.
        Assert.False(AdManager.instance.gdprPanel.activeSelf);
    }

    [Fact]
    public void notificationsStartWithTheAppIdAndShowInFocus()
    {
        Assert.Contains("OneSignal initialised for YOUR_ONESIGNAL_APP_ID", log.ToString());
        // Boot registers an opened-notification handler and switches in-focus display to
        // Notification, replacing the None set in the constructor.
        Assert.NotNull(OneSignal.notificationOpened);
        Assert.Equal(OneSignal.OSInFocusDisplayOption.Notification, OneSignal.inFocusDisplayType);
    }
}
