/*
 * Checks session rules in the Endless and Level 01 scenes: the selected vehicle spawns, running
 * out of health packages loses, the score counts up after a kill, saved coins are written when the
 * app goes to the background, and the mission pause, reset and skip buttons behave as expected.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SessionTests
{
    [Fact]
    public void EndlessSpawnsTheSelectedVehicleAndLosesWhenPackagesRunOut()
    {
        Play.Start("Endless", ("selectedVehicleIndex", 2), ("healthPackageCount", 3));
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        Assert.StartsWith("Player Vehicle 2", player.name);
        // Endless sets 10 packages of 120 health each, ignoring the seeded count of 3.
        Assert.Equal(120, GameManager.Instance.eachPackageHealthCount);
        Assert.Equal(10, GameManager.Instance.healthPackageCount);

        GameManager.Instance.healthPackageCount = 0;
        HostLoop.Step();
        Assert.True(GameManager.Instance.gameLose);
        // Zero packages loses within one step, with gameLoseIndex 3.
        Assert.Equal(3, GameManager.Instance.gameLoseIndex);
        HostLoop.Frames(60 * 9);
        // After 540 frames time is stopped and the in-game menu is fully shown without a Resume
        // Button.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(1f, Play.Find<IngameMenuController>().GetComponent<CanvasGroup>().alpha);
        Assert.False(Play.Obj("Resume Button"));
        Assert.Empty(HostLoop.Errors);
    }

    [Fact]
    public void EndlessCountsUpTheScoreOfAKill()
    {
        Play.Start("Endless");
        GameManager.Instance.coinCount = 77;
        // The background event writes coinCount to PlayerPrefs.
        Scenes.Run("background");
        Assert.Equal(77, PlayerPrefs.GetInt("coinCount"));
        GameManager.Instance.endlessHudController.StartCoroutine("CountUp", 200);
        HostLoop.Frames(20);
        Assert.Equal("200", Play.Text("ScoreText"));
    }

    [Fact]
    public void MissionShowsWavesPausesAndSendsTheUnpaidPlayerToPayment()
    {
        Play.Start("Level 01");
        Assert.Equal("15", Play.Text("RemaindedEnemyVehicleText"));
        Scenes.Run("Pause Button.PauseMenu");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(AudioListener.pause);
        Scenes.Run("Resume Button.Resume");
        Assert.Equal(1f, Time.timeScale);
        Scenes.Run("Pause Button.PauseMenu");
        Scenes.Run("Reset Button.ResetLevel");
        // After the reset the Reset Button is no longer on screen and the remaining count is back
        // at 15.
        Assert.DoesNotContain("(Reset Button)", Scenes.Screen());
        Assert.Contains("RemaindedEnemyVehicleText: 15", Scenes.Screen());

        Scenes.Run("Skip Button.SkipCutScene1");
        // The skip button sends the player to Payment.
        Assert.Equal("Payment", Play.Scene);
    }
}
