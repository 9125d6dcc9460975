/*
 * Checks the basket upgrade's cost and production against their growth formulas and that its level
 * survives Play.Restart.
 */
using System;
using Xunit;

public class SaveDataTests
{
    [Fact]
    public void BasketCostAndProductionFollowItsLevel()
    {
        Play.NewGame();
        Play.Do(FieldTests.Taps(6));
        Play.Do("wait 1", "click Canvas/fieldUI/Menu ChangeMenu 0", "click Canvas/TutorialManager CloseTutorial");
        // At level 1 the upgrade cost is shown as 57.
        Assert.Contains("basketPanel/costText: 57", Play.Do("screen"));
        Play.Do("click Canvas/fieldUI/Menu/page/MenuUpgrade/basketPanel LevelUp");
        Assert.Equal(2, Play.Data.basket.Level);
        Assert.Equal(2.5, Play.Data.currency.Seed.ToRawValue(), 3);
        // After one level-up the cost grows to 50 × 1.15², about 66.13.
        Assert.Equal(50 * 1.15 * 1.15, Play.Data.basket.Cost.ToRawValue(), 3);

        Play.Do("click Canvas/fieldUI/Menu ChangeMenu -1", "pause");
        Play.Restart();
        Assert.Equal(2, Play.Data.basket.Level);
        Play.Do("click SeedManager CollectSeed", "wait 1");
        // Collecting after the restart adds 11.4 seeds at level 2.
        Assert.Equal(2.5 + 11.4, Play.Data.currency.Seed.ToRawValue(), 3);

        // Every hundred levels multiply the production by another 1.5.
        Play.Data.basket.Level = 100;
        Play.Do("click SeedManager CollectSeed", "wait 1");
        // At level 100 one collection adds 10 × 1.14^99 × 1.5.
        Assert.Equal(2.5 + 11.4 + 10 * Math.Pow(1.14, 99) * 1.5, Play.Data.currency.Seed.ToRawValue(), 0);
    }
}
