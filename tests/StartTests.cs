using System.Linq;
using Xunit;

public class StartTests
{
    [Fact]
    public void BasketClicksPayProductionAndSurviveARestart()
    {
        Play.NewGame();
        Assert.Contains("Canvas/seedText: 0", Play.Do("screen"));
        var production = Play.Data.basket.Production;

        Play.Do(Enumerable.Repeat("click SeedManager CollectSeed", 10).Append("wait 2").ToArray());
        var seeds = Play.Data.currency.Seed;
        Assert.Equal((production * 10).StringData(), seeds.StringData());

        Play.Do("pause");
        Play.Restart();
        Assert.Equal(seeds.StringData(), Play.Data.currency.Seed.StringData());
        Assert.Contains("Canvas/seedText: " + seeds.ToUnitString(), Play.Do("screen"));
    }
}
