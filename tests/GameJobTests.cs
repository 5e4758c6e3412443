/*
 * These tests drive whole sessions through the GameTest helpers. Launch starts the program,
 * Program.Run sends commands such as "play", "back", "l" and "r", and SecondsUntil steps frames at
 * sixty per second until a condition holds. Each test begins with the player prefs file deleted,
 * so its first Launch is a first launch and a second Launch in the same test sees what was saved.
 * Assertions read private fields by name through Program.Get and count substrings in the captured
 * console log.
 */
using Prime31;
using UnityEngine;
using Xunit;

public class GameJobTests : GameTest
{
    /// <summary>
    /// Presses the play button in that mode; the cube comes half a second after the portals and the spawn time.
    /// </summary>
    private static float SecondsFromPortalsToTheFirstCube(GameManager.GameMode mode)
    {
        UIGame.Instance.OnPlayButtonPressed((int)mode);
        // The time spent reaching the portals is discarded, so the returned value covers only
        // portals to first cube.
        SecondsUntil(() => Game.IsGameRunning && Portals("_portalsLeftList").Count > 0);
        return SecondsUntil(() => Game.StackedCubesCount > 0);
    }

    [Fact]
    public void AFirstLaunchShowsTheMenuAndSkipsTheBootAdWhichALaterLaunchShows()
    {
        Launch();
        Assert.True(Shown("_mainMenuPanel"));
        // Count counts substring occurrences in the whole log, so this checks that no boot ad call
        // has happened yet.
        Assert.Equal(0, Count("AdManager::ShowAd(Boot"));

        // The prefs saved by the first launch remain, because only the constructor deletes them.
        Launch();
        Assert.True(Shown("_mainMenuPanel"));
        Assert.Equal(1, Count("Chartboost: showing an interstitial at Startup"));
    }

    [Fact]
    public void PlayStartsANormalRoundWithTwoPortalsAndACubeAfterItsSpawnTime()
    {
        Launch();
        // The expected value is 0.5 + 2.0 = 2.5 s, or 150 frames, compared after rounding to one
        // decimal place.
        Assert.Equal(0.5f + 2.0f, SecondsFromPortalsToTheFirstCube(GameManager.GameMode.Normal), 1);
        Assert.True(Shown("_gamePanel"));
        Assert.Single(Portals("_portalsLeftList"));
        Assert.Single(Portals("_portalsRightList"));
        // Recording stays off unless AutoRecord has been set, as the recording test does.
        Assert.False(ReplayManager.Instance.IsRecording);
    }

    [Fact]
    public void AMatchScoresAWrongTapEndsTheRoundAndInsaneStartsAgainFromThere()
    {
        Launch();
        Program.Run("play");
        Match();
        Assert.Equal("1", Text("_scoreText"));

        EndRoundWithAWrongTap();
        Assert.Equal("1", Text("_finalScoreText"));
        Assert.Equal(1, Count("GameAnalytics::NewDesignEvent(GameScoreEasy, 1)"));
        // After game over there is no pool instance.
        Assert.True(PoolManager.Instance == null);

        // The next round starts from the game over screen, and Insane expects 0.5 + 1.2 = 1.7 s.
        Assert.Equal(0.5f + 1.2f, SecondsFromPortalsToTheFirstCube(GameManager.GameMode.Insane), 1);
        Assert.Equal(GameManager.GameMode.Insane, GameManager.CurrentGameMode);
    }

    [Fact]
    public void AStackOfEightEndsTheRound()
    {
        Launch();
        Program.Run("play");
        // With no taps, cubes pile up until the stack reaches eight and the game over panel shows.
        SecondsUntil(() => Shown("_gameOverPanel"));

        Assert.Equal(8, Game.StackedCubesCount);
        Assert.Equal(1, Count("GameAnalytics::NewDesignEvent(GameScoreEasy, 0)"));
    }

    [Fact]
    public void TheLevelGoalRaisesTheLevelWithItsColoursAndAchievement()
    {
        Launch();
        Program.Run("play");
        // The level is still 0 before each of the ten matches, so the tenth match is the one that
        // raises it.
        for (int i = 0; i < 10; i++)
        {
            Assert.Equal(0, Game.CurrentLevel);
            Match();
        }

        Assert.Equal(1, Game.CurrentLevel);
        Assert.Equal(Game.Configurator.GetBackgroundColorForDifficultyLevel(1), Program.Get<SpriteRenderer>(UIPaint.Instance, "_background").color);
        Assert.Equal(Game.Configurator.GetScoreColorForDifficultyLevel(1), Program.Get<UnityEngine.UI.Text>(UIGame.Instance, "_scoreText").color);
        Assert.True(Shown("_achievementPanel"));
        Assert.Equal("Sorter", Text("_achievementText"));
    }

    [Fact]
    public void TheTutorialPointsAtTheMatchingSideUntilNineMatchesThenStaysOff()
    {
        Launch();
        Program.Run("play");
        SecondsUntil(() => Game.StackedCubesCount > 0);
        Tutorial tutorial = Object.FindObjectOfType<Tutorial>();
        // The hint should be on the left exactly when the front left portal has the bottom cube's
        // colour.
        bool left = Portals("_portalsLeftList")[0].PortalColor == BottomCubeColor();
        Assert.True(Program.Get<GameObject>(tutorial, "_tapLeft").activeSelf == left);
        Assert.True(Program.Get<GameObject>(tutorial, "_tapRight").activeSelf != left);

        for (int i = 0; i < 9; i++)
        {
            Assert.True(Object.FindObjectOfType<Tutorial>() != null);
            Match();
        }
        // Here the limit is five seconds instead of the default sixty.
        SecondsUntil(() => Object.FindObjectOfType<Tutorial>() == null, 5f);
        Assert.True(DataLoader.Instance.GetBool("TutorialCompleted", false));

        // On relaunch the saved TutorialCompleted flag keeps the tutorial from appearing.
        Launch();
        Program.Run("play");
        Assert.True(Object.FindObjectOfType<Tutorial>() == null);
    }

    [Fact]
    public void BillingAnswersUnpaidAndAnOwnedProductIsRestoredAtStart()
    {
        // The list is static and is filled before Launch, so the restore at startup sees an owned
        // product.
        GoogleIAB.ownedPurchases.Add(new GooglePurchase { productId = "remove_ads", purchaseState = GooglePurchase.GooglePurchaseState.Purchased });
        try
        {
            Launch();
        }
        finally
        {
            // Clearing it in finally stops the purchase from leaking into later tests, even when
            // Launch throws.
            GoogleIAB.ownedPurchases.Clear();
        }
        IAPService service = IAPManager.Instance.Service;
        Assert.True(service.Initialized && service.CanMakePayments);
        Assert.Contains("GooglePurchase: remove_ads", Log.ToString());
        Assert.Contains("IAPAppStore::PurchaseSucceededEvent()", Log.ToString());

        // A nullable flag separates a callback that reported false from one that never ran,
        // because Assert.False fails on null.
        bool? paid = null;
        service.purchaseCompleted += success => paid = success;
        service.Buy("remove_ads");
        Assert.False(paid);
    }

    [Fact]
    public void ARoundIsRecordedWhenAutoRecordIsSet()
    {
        Launch();
        // The setting is made after Launch and before play, so this round already reads it.
        DataLoader.Instance.SetBool("AutoRecord", true);
        Program.Run("play");
        Program.Wait(1f);
        Assert.True(ReplayManager.Instance.IsRecording);

        EndRoundWithAWrongTap();
        Assert.False(ReplayManager.Instance.IsRecording);
    }

    [Fact]
    public void BackQuitsOnlyWhenNoRoundRuns()
    {
        Launch();
        Program.Run("play");
        Program.Run("back");
        Assert.False(Application.isQuitRequested);

        EndRoundWithAWrongTap();
        Program.Run("back");
        Assert.True(Application.isQuitRequested);
    }
}
