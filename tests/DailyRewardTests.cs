/*
 * Drives the daily-reward screen through the same build and frames as the start and checks its
 * look, buttons and payouts. Start unloads the last scene, builds a new one, lets setUp change
 * fields before the first frame, then runs one second so set-up happens; Click presses a button
 * and runs a tenth of a second. The constructor resets PlayerPrefs, login, tutorial and network,
 * but PlayerGlobalSettings is one cached object saved to disk, so balances are checked against
 * values read just before a click.
 */
using DailyReward;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Each test builds the screen as the start does, runs its frames and clicks its buttons
public class DailyRewardTests : IDisposable
{
    /// <summary>
    /// Debug.Log writes to standard error, which the constructor points here, so tests can find the
    /// ads and analytics messages.
    /// </summary>
    readonly StringWriter log = new StringWriter();
    readonly PlayerGlobalSettings player = PlayerGlobalSettings.Instance;

    public DailyRewardTests()
    {
        EngineLoop.Unload();
        // Cleared in memory, so each test starts with no claim recorded; the file changes only on
        // the next Save.
        PlayerPrefs.DeleteAll();
        GGManager.isLoginSuccess = false;
        GGManager.isTutorial = false;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // Past the tutorial's claim step, so a claim does not run that step.
        player.CustomMenu = 1;
        Console.SetError(log);
    }

    public void Dispose()
    {
        EngineLoop.Unload();
    }

    static Scene Start(int nextGiftID = -1, Action<Scene> setUp = null)
    {
        EngineLoop.Unload();
        var scene = Scene.Build();
        if (nextGiftID >= 0)
        {
            // Awake loaded the saved data during Build, and set-up waits for the first frame's
            // Start, so the day set here is the one set-up sees.
            scene.daily.data.nextGiftID = nextGiftID;
        }
        setUp?.Invoke(scene);
        EngineLoop.Run(1);
        return scene;
    }

    static void Click(Button button)
    {
        button.onClick.Invoke();
        EngineLoop.Run(0.1f);
    }

    // Each day: '.' normal, 'x' normal claimed, 'S' selected, 'X' selected claimed
    static string Look(Scene scene)
    {
        return string.Concat(scene.daily.customizer.days.Select(d => d.rewardSelected.gameObject.activeSelf
            ? (d.selectedTextMiniWindow.gameObject.activeSelf ? 'S' : 'X')
            : (d.normalTextMiniWindow.gameObject.activeSelf ? '.' : 'x')));
    }

    static GameObject NoInternetWindow(Scene scene)
    {
        return (GameObject)Scene.Get(scene.daily.gameSettingsMenu, "noInternetWindow");
    }

    static string Run(params string[] args)
    {
        var stdout = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        // Main builds and unloads its own scene, so two runs share only PlayerPrefs and the player
        // settings.
        Program.Main(args);
        Console.SetOut(stdout);
        return output.ToString();
    }

    [Fact]
    public void StartPrintsTheScreenClaimsDayOneAndASecondRunFindsItClaimed()
    {
        int coins = player.Coins;
        // The text before the echoed "> claim" is the first screen, the text after it the screen
        // after the click.
        var first = Run("claim").Split("> claim");
        Assert.Contains("day 1   selected            Coin-slightly    100\n", first[0]);
        Assert.Contains("buttons shown: claim, double\n", first[0]);
        Assert.Contains("day 1   normal    claimed   Coin-slightly    100\nday 2   selected            Souls-slightly   20\n", first[1]);
        Assert.Contains("coins " + (coins + 100) + ",", first[1]);
        // PlayerPrefs still hold the first run's claim, so the second run finds day 1 claimed and
        // its button hidden.
        var second = Run("claim");
        Assert.StartsWith("day 1   selected  claimed", second);
        Assert.Contains("the claim button is not shown", second);
    }

    [Fact]
    public void SetupGivesIconsByRangeAndSelectsTheClaimableDay()
    {
        // Coins from 151 to 399 fall in a gap and keep their previous icon
        var scene = Start(setUp: s => s.rewardSkins[0].normallyMin = 400);
        // With Coin's normallyMin at 400, day 4's 300 coins is above slightlyMax 150 but under
        // 400, so its icon stays null; 600 is normally, 1000 and 2000 reach manyMin 701; Souls 20
        // is slightly, 50 and 100 normally, 200 and 300 many; Energy 5 slightly, 10 and 15
        // normally, 20 many.
        var icons = new[] { "Coin-slightly", "Souls-slightly", "Energy-slightly", null, "Souls-normally", "Energy-normally", "avatar-Mage",
            "Coin-normally", "Souls-normally", "Energy-normally", "Coin-many", "Souls-many", "Energy-many", "Coin-many", "Souls-many" };
        Assert.Equal(icons, scene.daily.gifts.Select(g => g.icon?.name));
        Assert.Equal("S..............", Look(scene));
        Assert.True(scene.Shown(scene.daily.button) && scene.Shown(scene.daily.doubleButton));
        Assert.Equal("100", scene.daily.customizer.days[0].rewardAmountSelected.text);

        // A skin has no double
        scene.daily.ActivateButton(6);
        Assert.True(scene.Shown(scene.daily.button));
        Assert.False(scene.Shown(scene.daily.doubleButton));
        Assert.Equal("", scene.daily.customizer.days[6].rewardAmountSelected.text);
    }

    [Fact]
    public void ClaimPaysShowsTheDayClaimedAndPlaysTheAnimationOnce()
    {
        var scene = Start();
        int coins = player.Coins;
        Click(scene.daily.button);
        Assert.Equal(coins + 100, player.Coins);
        Assert.Equal((coins + 100).ToString(), ((Text)Scene.Get(UnityEngine.Object.FindObjectOfType<CoinsHandler>(), "balanceText")).text);
        Assert.Equal(1, PlayerPrefs.GetInt("DailyQuest.takeDailyReward"));
        Assert.Equal("xS.............", Look(scene));
        Assert.False(scene.Shown(scene.daily.button) || scene.Shown(scene.daily.doubleButton));
        Assert.True(scene.Shown(scene.daily.adsButton));

        var day = scene.daily.customizer.days[0];
        // The test pins the timing: 0.3 s after StartRoutine the claimed animator is shown, and
        // 0.06 s later it is hidden again.
        EngineLoop.Run(0.9f);
        day.StartRoutine();
        EngineLoop.Run(0.3f);
        Assert.True(day.ClaimedSelectedAnimator.gameObject.activeSelf);
        EngineLoop.Run(0.06f);
        Assert.False(day.ClaimedSelectedAnimator.gameObject.activeSelf);
    }

    [Fact]
    public void ANewStartTheSameDayFindsTheGiftNotReady()
    {
        // The claim's time is saved in PlayerPrefs, which outlive Unload, so the next Start finds
        // less than a day passed.
        Click(Start().daily.button);
        var scene = Start();
        Assert.Equal("X..............", Look(scene));
        Assert.False(scene.daily.bonusButtonGameObject.activeSelf);
    }

    [Fact]
    public void TheTimerBringsTheClaimButtonBackUntilItIsEnded()
    {
        GGManager.isLoginSuccess = true;
        // The wait is cut to 0.3 s before Start reads it; readiness compares DateTime.Now, so real
        // time must pass, hence the sleep.
        var scene = Start(setUp: s => s.daily.transitions.ResetTimerAsset = 0.3f);
        Click(scene.daily.button);
        Thread.Sleep(400);
        // 75 frames, 1.5 s of frame time, give the once-a-second check at least one test after the
        // sleep.
        EngineLoop.Run(1.5f);
        Assert.True(scene.Shown(scene.daily.button));
        Assert.Equal("xS.............", Look(scene));

        Click(scene.daily.button);
        scene.daily.DisableButtonAndEndChecking();
        Thread.Sleep(400);
        EngineLoop.Run(1.5f);
        Assert.False(scene.Shown(scene.daily.button));
    }

    [Fact]
    public void AClaimOnTheLastDayMovesOnToDayZero()
    {
        GGManager.isLoginSuccess = true;
        // 14 is the last of the 15 gifts, so the claim wraps nextGiftID to 0.
        var scene = Start(14);
        Click(scene.daily.button);
        Assert.Equal(0, scene.daily.data.nextGiftID);
        Assert.Equal("Sxxxxxxxxxxxxxx", Look(scene));
    }

    [Fact]
    public void ClaimPaysSoulsEnergyAndSkins()
    {
        GGManager.isLoginSuccess = true;
        int souls = player.Souls, energy = player.Energy;
        Click(Start(1).daily.button);
        Assert.Equal((souls + 20).ToString(), ((Text)Scene.Get(UnityEngine.Object.FindObjectOfType<SoulsHandler>(), "balanceText")).text);
        // Clearing PlayerPrefs removes the claim, so the next Start finds a gift ready again.
        PlayerPrefs.DeleteAll();
        // With the souls object hidden the second 20 souls is still paid: 20 + 20 gives souls +
        // 40.
        Click(Start(1, s => UnityEngine.Object.FindObjectOfType<SoulsHandler>().gameObject.SetActive(false)).daily.button);
        Assert.Equal(souls + 40, player.Souls);
        PlayerPrefs.DeleteAll();
        Click(Start(2).daily.button);
        Assert.Equal(energy + 5, player.Energy);

        PlayerPrefs.DeleteAll();
        var scene = Start(6);
        Assert.False(scene.daily.gifts[6].skinPrize.isUnlocked);
        Click(scene.daily.button);
        Assert.True(Start().daily.gifts[6].skinPrize.isUnlocked);
    }

    [Fact]
    public void DoublePaysTwiceInPlaceOfTheClaimAndTheAdPaysTheNextGift()
    {
        var scene = Start();
        int coins = player.Coins, souls = player.Souls;
        // Double pays day 1's 100 coins twice, 200, and marks the day claimed as the claim would.
        Click(scene.daily.doubleButton);
        Assert.Equal(coins + 200, player.Coins);
        Assert.Equal("xS.............", Look(scene));
        Assert.False(scene.Shown(scene.daily.button) || scene.Shown(scene.daily.doubleButton));
        Assert.True(scene.Shown(scene.daily.adsButton));

        // The ad pays the next day's gift, 20 souls, and leaves the look unchanged.
        Click(scene.daily.adsButton);
        Assert.Equal(souls + 20, player.Souls);
        Assert.Equal("xS.............", Look(scene));
        Assert.Contains("Analytics: daily reward incremented", log.ToString());

        // Without a login the double pays and marks the day that is shown, not nextGiftID
        PlayerPrefs.DeleteAll();
        scene = Start(5);
        coins = player.Coins;
        Click(scene.daily.doubleButton);
        Assert.Equal(coins + 200, player.Coins);
        Assert.Equal("xS.............", Look(scene));
    }

    [Fact]
    public void AClaimAtTheTutorialsClaimStepRunsTheStep()
    {
        player.CustomMenu = 0;
        Click(Start().daily.button);
        // A claim at CustomMenu 0 logs tutorial step 12, moves the step to 1 and opens both
        // tutorial windows.
        Assert.Contains("Analytics: tutorial step 12", log.ToString());
        Assert.Equal(1, player.CustomMenu);
        var customMenu = UnityEngine.Object.FindObjectOfType<CustomMenu.CustomMenuManager>();
        Assert.True(((GameObject)Scene.Get(customMenu, "menuWindow")).activeSelf && ((GameObject)Scene.Get(customMenu, "claimWindow")).activeSelf);
    }

    [Fact]
    public void OfflineTheDoubleAndALaterClaimOpenTheNoInternetWindow()
    {
        Application.internetReachability = NetworkReachability.NotReachable;
        player.CustomMenu = 5;
        var scene = Start();
        int coins = player.Coins;
        // With CustomMenu at 5 and no network the claim opens the window, and the coins stay as
        // read through the double too.
        Click(scene.daily.button);
        Assert.True(NoInternetWindow(scene).activeSelf);

        NoInternetWindow(scene).SetActive(false);
        player.CustomMenu = 4;
        Click(scene.daily.doubleButton);
        Assert.True(NoInternetWindow(scene).activeSelf);
        Assert.Equal(coins, player.Coins);

        // At CustomMenu 4 the claim pays its 100 coins even offline.
        Click(scene.daily.button);
        Assert.Equal(coins + 100, player.Coins);
    }

    [Fact]
    public void WithoutALoginTheDayIsCountedOncePerCalendarDay()
    {
        PlayerPrefs.SetInt("muchDay", 15);
        var scene = Start(5);
        Assert.Equal("S..............", Look(scene));
        // Without a login, Start(5) still selects day 1, and this leaves muchDay at 1 though it
        // was 15.
        scene.daily.ActivateButton(0);
        Assert.Equal(1, PlayerPrefs.GetInt("muchDay"));

        // Today's gift was claimed: only the tutorial sets the button up again
        PlayerPrefs.SetInt("gotReward", 1);
        scene = Start();
        Assert.False(scene.daily.bonusButtonGameObject.activeSelf);
        GGManager.isTutorial = true;
        scene.daily.ActivateButton(3);
        Assert.True(scene.daily.bonusButtonGameObject.activeSelf);
        Assert.Equal("..xS...........", Look(scene));

        GGManager.isLoginSuccess = true;
        // With a login the look follows nextGiftID 5: days 1 to 5 claimed, day 6 selected.
        Assert.Equal("xxxxxS.........", Look(Start(5)));
    }
}
