using Assets.Scripts.Common;
using Game;
using UnityEngine;
using Xunit;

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

    static string Saved()
    {
        return Crypto.Decrypt(PlayerPrefs.GetString(Key), "PASSWORD_HERE", "SALT_HERE", "SHA1", 2, "IV_16_CHARS_HERE", 256);
    }

    [Fact]
    public void FirstStartSavesNewGameEncryptedAndLaterStartLoadsIt()
    {
        Start();
        Assert.DoesNotContain("coins", PlayerPrefs.GetString(Key));
        Assert.Contains("\"coins\":100100100", Saved());
        Assert.Contains("\"tutor\":true", Saved());
        Assert.Equal(new[] { true, false }, PlayerData.Instance.levelsOpen);

        PlayerData.Instance.coins = 7;
        PlayerData.Instance.SaveData();
        Host.Reset();
        Start();

        Assert.Equal(7, PlayerData.Instance.coins);
        Assert.True(PlayerData.Instance.blood);
        Assert.False(PlayerData.Instance.tutor);
        Assert.Contains("\"tutor\":false", Saved());
    }
}
