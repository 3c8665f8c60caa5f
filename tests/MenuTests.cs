/*
 * Drives the main menu, mission map, level select and garage through named button handlers with
 * Scenes.Run, then checks the scene reached, PlayerPrefs and GameManager fields. Each test begins
 * with Play.Start and a few seeded integers, so every outcome depends only on those saved values.
 * Handlers run synchronously, but a scene load started asynchronously needs HostLoop frames before
 * Play.Scene changes.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MainMenuShowsSavedCoinsPlaysMusicAndStartsTheChosenMode()
    {
        Play.Start("MainMenu", ("coinCount", 250));
        Assert.Equal("250", Play.Text("Coin Count Text"));
        AudioSource music = Play.Obj("Music").GetComponent<AudioSource>();
        Assert.True(music.isPlaying && music.loop);
        var menu = Play.Find<MainMenuController>();
        Scenes.Run("Share Button.ShareLinkButton");
        // The private isProcessing flag is read by reflection, and it must be false again once the
        // share handler has returned.
        Assert.False((bool)typeof(MainMenuController).GetField("isProcessing", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(menu));

        Scenes.Run("Endless Button.OnSelectScoreModButton");
        Assert.Equal("Endless", Play.Scene);
        Assert.Equal("Endless", GameManager.Instance.gameType);
        Assert.Empty(HostLoop.Errors);
    }

    [Fact]
    public void MissionMapStartsMissionZeroAsyncAndGatesOthersOnHealthPackages()
    {
        Play.Start("MainMenu");
        Scenes.Run("Mission Button.OnSelectMissionModButton");
        // A handler that throws is reported and the run goes on.
        Scenes.Run("Mission Button.OnSelectMissionButton:12");
        Assert.IsType<System.IndexOutOfRangeException>(Assert.Single(HostLoop.Errors));
        HostLoop.Errors.Clear();
        Scenes.Run("Mission Button.OnSelectMissionButton:1");
        Scenes.Run("Start Button.OnSelectStartButton");
        // No health packages are saved, so mission 1 is refused and Massage Box 2 opens in place
        // of a scene load.
        Assert.True(Play.Obj("Massage Box 2").activeSelf);

        Scenes.Run("Return Button.OnSelectReturnButton");
        Scenes.Run("Mission Button.OnSelectMissionButton:0");
        Scenes.Run("Start Button.OnSelectStartButton");
        // Mission 0 loads asynchronously: the scene is still Mission right after the press, and a
        // second press while that load is pending throws ArgumentException out of Scenes.Run,
        // before five frames complete the load.
        Assert.Equal("Mission", Play.Scene);
        Assert.Throws<System.ArgumentException>(() => Scenes.Run("Start Button.OnSelectStartButton"));
        HostLoop.Frames(5);
        Assert.Equal("Level 0", Play.Scene);
        Assert.Empty(HostLoop.Errors);
    }

    [Fact]
    public void LastMissionNeedsEveryEarlierWin()
    {
        Play.Start("Mission", ("healthPackageCount", 20));
        Scenes.Run("Mission Button.OnSelectMissionButton:9");
        Scenes.Run("Start Button.OnSelectStartButton");
        // Twenty health packages are seeded but no earlier wins are, so mission 9 opens Massage
        // Box 1 and the scene stays Mission.
        Assert.True(Play.Obj("Massage Box 1").activeSelf);
        Assert.Equal("Mission", Play.Scene);
    }

    [Fact]
    public void LevelSelectShowsSavedStarsAndOpensOnlyWonLevels()
    {
        Play.Start("Menu", ("Level3StarsMedium", 2));
        var levels = Play.Find<LevelController>();
        // The saved Level3StarsMedium value 2 must appear as StarsSprite[2] on LevelStarIcon[7],
        // which pins the mapping from saved key to icon index.
        Assert.Same(levels.StarsSprite[2], levels.LevelStarIcon[7].sprite);

        Scenes.Run("Level 02 Button.Level002");
        // Without a saved win, Level 02 only opens the Massage Box, while Level 01 loads after
        // five frames.
        Assert.True(Play.Obj("Massage Box").activeSelf);
        Scenes.Run("Level 01 Button.Level001");
        HostLoop.Frames(5);
        Assert.Equal("Level 01", Play.Scene);
    }

    [Fact]
    public void GarageBuysWithCoinsThenSelectsAndStarts()
    {
        Play.Start("Garage", ("coinCount", 600));
        Scenes.Run("Next Button.ChangeVehicle:1");
        Scenes.Run("Main Button.MainButton");
        // 600 coins minus the vehicle-1 price leaves 100, so that price is 500, and the purchase
        // is also written to PlayerPrefs at once.
        Assert.Equal(100, GameManager.Instance.coinCount);
        Assert.True(GameManager.Instance.purchasedVehicle1);
        Assert.Equal(1, PlayerPrefs.GetInt("purchasedVehicle1"));

        // The same MainButton press now selects the bought vehicle and returns to MainMenu.
        Scenes.Run("Main Button.MainButton");
        Assert.Equal("MainMenu", Play.Scene);
        Assert.Equal(1, GameManager.Instance.selectedVehicleIndex);
    }

    [Fact]
    public void GarageShowsBalanceErrorWhenCoinsAreShort()
    {
        // 499 is one coin below that 500 price.
        Play.Start("Garage", ("coinCount", 499));
        // Stepping back from vehicle 0 with -1 throws ArgumentException instead of wrapping
        // around.
        Assert.Throws<System.ArgumentException>(() => Scenes.Run("Previous Button.ChangeVehicle:-1"));
        Scenes.Run("Next Button.ChangeVehicle:1");
        Scenes.Run("Main Button.MainButton");
        // The balance error box opens, and neither the purchase flag nor the coin count changes.
        Assert.True(Play.Obj("Balance Error Dialoge Box").activeSelf);
        Assert.False(GameManager.Instance.purchasedVehicle1);
        Assert.Equal(499, GameManager.Instance.coinCount);
    }
}
