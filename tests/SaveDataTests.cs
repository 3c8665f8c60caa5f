/*
 * Saves GameManager values, overwrites them, reloads PlayerPrefs from the file and checks that
 * LoadData restores the lasting values while resetData clears the session fields gameLose and
 * score.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SaveDataTests
{
    [Fact]
    public void SaveDataKeepsLastingValuesAndResetDataClearsTheSession()
    {
        PlayerPrefs.path = System.IO.Path.GetTempFileName();
        PlayerPrefs.DeleteAll();
        GameManager gm = GameManager.Instance;
        gm.coinCount = 750;
        gm.purchasedVehicle3 = true;
        gm.level4Stars = 2;
        gm.aimSensitivity = 2.5f;
        gm.gameLose = true;
        gm.score = 40;
        gm.SaveData();

        gm.coinCount = 0;
        gm.purchasedVehicle3 = false;
        gm.level4Stars = 0;
        gm.aimSensitivity = 1f;
        // Reload rereads the file, so LoadData sees the values SaveData wrote and not the ones set
        // in memory.
        PlayerPrefs.Reload();
        gm.LoadData();
        gm.resetData();

        Assert.Equal(750, gm.coinCount);
        Assert.True(gm.purchasedVehicle3);
        Assert.Equal(2, gm.level4Stars);
        Assert.Equal(2.5f, gm.aimSensitivity);
        Assert.False(gm.gameLose);
        Assert.Equal(0, gm.score);
    }
}
