/*
 * Check PlayerData saving in a scene 0 that holds only GameData and PlayerData, saved to the prefs
 * file that EngineTest clears.
 */
using Game;
using UnityEngine;
using Xunit;
using static Scenes;

public class PlayerDataTests : EngineTest
{
    const string Key = "PlayerData";

    static void Start()
    {
        Host.RegisterScene(0, () =>
        {
            var data = new GameObject("GameData").AddComponent<GameData>();
            data.levels = new[] { "Menu", "Level1" };
            data.vehiclesPrefabs = new[] { Host.Prefab(new GameObject("Vehicle")) };
            new GameObject("PlayerData").AddComponent<PlayerData>();
        });
        Host.LoadScene(0);
    }

    [Fact]
    public void FirstStartSavesNewGameEncryptedAndLaterStartLoadsIt()
    {
        Start();
        // The stored string hides the field names, while SavedData shows coins 100100100 and tutor
        // true.
        Assert.DoesNotContain("coins", PlayerPrefs.GetString(Key));
        Assert.Contains("\"coins\":100100100", SavedData());
        Assert.Contains("\"tutor\":true", SavedData());
        Assert.Equal(new[] { true, false }, PlayerData.Instance.levelsOpen);

        PlayerData.Instance.coins = 7;
        PlayerData.Instance.SaveData();
        // Reset keeps the prefs file, so the second Start loads the saved 7 coins and saves tutor
        // as false.
        Host.Reset();
        Start();

        Assert.Equal(7, PlayerData.Instance.coins);
        Assert.True(PlayerData.Instance.blood);
        Assert.False(PlayerData.Instance.tutor);
        Assert.Contains("\"tutor\":false", SavedData());
    }
}
