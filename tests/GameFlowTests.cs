using UnityEngine;
using Xunit;

public class GameFlowTests : GameTest
{
    [Fact]
    public void PlayerDataSavesAndAFreshLaunchReadsItBack()
    {
        Load("menu");
        Assert.Equal(0, PlayerData.scores);
        Assert.Equal(1, PlayerData.highestLevel);
        Assert.Equal(100, PlayerData.maxHealth);
        Assert.Equal(1, PlayerData.attak1lvl);
        Assert.True(PlayerPrefs.HasKey("GoldCurrent"));

        Control.score = 350;
        PlayerData.highestLevel = 4;
        PlayerData.maxHealth = 120;
        PlayerData.lvlHealth = 2;
        PlayerData.attak1lvl = 3;
        PlayerData.attak2lvl = 2;
        PlayerData.instance.SaveData();

        Restart();
        Load("menu");
        Assert.Equal(350, PlayerData.scores);
        Assert.Equal(4, PlayerData.highestLevel);
        Assert.Equal(120, PlayerData.maxHealth);
        Assert.Equal(2, PlayerData.lvlHealth);
        Assert.Equal(3, PlayerData.attak1lvl);
        Assert.Equal(2, PlayerData.attak2lvl);
        AssertNoExceptions();
    }
}
