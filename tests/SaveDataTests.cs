using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SaveDataTests
{
    [Fact]
    public void SavedGameLoadsBackEqual()
    {
        var area = FieldTests.OpenFirstPlot();
        int chz = Play.Data.area.GetCheezeIndex(0);
        Play.Data.quest.Get(Enums.Quest.PLAYER_PRODUCT).Accept();
        Play.Do(FieldTests.Taps(3));
        Play.Data.bonus.Get(Enums.Bonus.CHEEZE_PRODUCT).RewardBonus();
        Play.Data.artifact.Get(Enums.Artifact.CHZ_STACK).count = 2;
        Play.Data.currency.AddGem(4);
        ItemManager.instance.BuyItem(chz, "house", 2);
        Play.Do("wait 1", "pause");

        string saved = PlayerPrefs.GetString("DataManager");
        typeof(DataManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        var data = DataManager.instance;
        Assert.Equal(saved, JsonUtility.ToJson(data));

        Assert.Equal(1, data.area.openArea);
        Assert.Equal(chz, data.area.GetCheezeIndex(0));
        Assert.True(data.area.GetCheezeIndex(1) < 0);
        Assert.Equal(area.cheeze.careTick, data.cheeze[chz].careTick);
        Assert.Equal(area.cheeze.floor, data.cheeze[chz].floor);
        Assert.Equal(4, data.currency.Gem);
        Assert.True(data.quest.Get(Enums.Quest.PLAYER_PRODUCT).IsActive());
        Assert.Equal(3, data.quest.Get(Enums.Quest.PLAYER_PRODUCT).value);
        Assert.True(data.bonus.Get(Enums.Bonus.CHEEZE_PRODUCT).IsActive());
        Assert.False(data.bonus.Get(Enums.Bonus.PLAYER_PRODUCT).IsActive());
        Assert.Equal(2, data.artifact.Get(Enums.Artifact.CHZ_STACK).count);
        Assert.True(ItemManager.instance.HasItem(chz, "house", 2));
        Assert.False(ItemManager.instance.HasItem(chz, "house", 3));
        Assert.False(ItemManager.instance.HasItem(chz, "floor", 2));
        Assert.False(ItemManager.instance.HasItem((chz + 1) % 39, "house", 2));
    }

    [Fact]
    public void BasketCostAndProductionFollowItsLevel()
    {
        Play.NewGame();
        Play.Do(FieldTests.Taps(6));
        Play.Do("wait 1", "click Canvas/fieldUI/Menu ChangeMenu 0", "click Canvas/TutorialManager CloseTutorial");
        Assert.Contains("basketPanel/costText: 57", Play.Do("screen"));
        Play.Do("click Canvas/fieldUI/Menu/page/MenuUpgrade/basketPanel LevelUp");
        Assert.Equal(2, Play.Data.basket.Level);
        Assert.Equal(2.5, Play.Data.currency.Seed.ToRawValue(), 3);
        Assert.Equal(50 * 1.15 * 1.15, Play.Data.basket.Cost.ToRawValue(), 3);

        Play.Do("click Canvas/fieldUI/Menu ChangeMenu -1", "pause");
        Play.Restart();
        Assert.Equal(2, Play.Data.basket.Level);
        Play.Do("click SeedManager CollectSeed", "wait 1");
        Assert.Equal(2.5 + 11.4, Play.Data.currency.Seed.ToRawValue(), 3);

        // Every hundred levels multiply the production by another 1.5.
        Play.Data.basket.Level = 100;
        Play.Do("click SeedManager CollectSeed", "wait 1");
        Assert.Equal(2.5 + 11.4 + 10 * Math.Pow(1.14, 99) * 1.5, Play.Data.currency.Seed.ToRawValue(), 0);
    }
}
