/*
 * Checks the ad gem box and a paid gem pack through the same command driver. MobileAds.FailLoads
 * decides whether video loads fail, and the tests set it at the start and end because it is
 * static. Choose opens the box offer and picks one box; "ButtonCallback true" plays the video and,
 * once it ends, collects. Gem counts, the reward counter, the bonus dots and the reward quest are
 * read straight from the saved data and the popup.
 */
using System.Linq;
using GoogleMobileAds.Api;
using SA.CrossPlatform.InApp;
using Xunit;

public class AdStoreTests
{
    /// <summary>
    /// The ad bonus popup, which holds the box choice, the video offer and the reward panel.
    /// </summary>
    const string Box = "Canvas/PopupManager/popupAdBonus";

    // Pick box i and wait for it to open on the video offer.
    static string[] Choose(int i) => new[] { $"click {Box} ShowChoice", $"click {Box} Choose {i}", "wait 3" };

    [Fact]
    public void AdBoxPaysItsGemsAfterTheVideoAndFiveMoreOnTheFifth()
    {
        // Videos load normally for this test.
        MobileAds.FailLoads = false;
        Played.OneCreature();
        var popup = PopupManager.instance.popupAdBonus;
        var screen = Play.Do(Choose(1).Append("screen").ToArray());
        // The gem count each box pays is read from its label, because it differs per box.
        int goal = int.Parse(popup.boxText[1].text);
        Assert.Contains($"{Box}/rewardPanel/gemText: {goal}", screen);
        Assert.Contains($"{Box}/rewardPanel/bonusDesc: 5 more for a bonus", screen);
        // The first "true" starts the video; after it ends, the second one collects the gems.
        Play.Do($"click {Box} ButtonCallback true", "wait 0.2", "screen", $"click {Box} ButtonCallback true");
        Assert.Equal(goal, Play.Data.currency.Gem);
        Assert.Equal(1, Play.Data.currency.RewardGemCount);

        // Puts the counter at 4 so the next watched video is the fifth and earns the 5-gem bonus.
        Play.Data.currency.RewardGemCount = 4;
        Play.Do(Choose(0).Append($"click {Box} ButtonCallback true").Append("wait 1").ToArray());
        goal += int.Parse(popup.boxText[0].text) + 5;
        // Before collecting, the popup shows the gems still to be paid: box 0's gems plus the
        // bonus of 5.
        Assert.Equal((goal - Play.Data.currency.Gem).ToString(), popup.gemText.text);
        Play.Do($"click {Box} ButtonCallback true");
        Assert.Equal(goal, Play.Data.currency.Gem);
        // On the fifth video, every reward dot is lit.
        Assert.True(popup.rewardCount.All(dot => dot.enabled));
    }

    [Fact]
    public void RewardComesOnceAndOnlyFromAWatchedVideo()
    {
        MobileAds.FailLoads = false;
        Played.OneCreature();
        var popup = PopupManager.instance.popupAdBonus;
        // Declined: nothing is counted or paid.
        Play.Do(Choose(2).Append($"click {Box} ButtonCallback false").ToArray());
        Assert.False(popup.gameObject.activeSelf);
        Assert.Equal(0, Play.Data.currency.RewardGemCount);

        // A repeated reward callback counts and pays once; the watched video also counts for the reward quest.
        var quest = Play.Data.quest.Get(Enums.Quest.PLAYER_REWARD);
        // A zero timer brings the courier at once, so the reward quest can be forced after one
        // short wait.
        Play.Data.quest.deliver.timer = 0f;
        Play.Do("wait 0.2");
        Play.Data.quest.deliver.type = Enums.Quest.PLAYER_REWARD;
        Play.Do("tap 120 595", "click Canvas/PopupManager/popupQuest ButtonCallback true", Played.Tut);
        Assert.True(quest.IsActive());
        // Set after the current video was chosen, so only the next load fails.
        MobileAds.FailLoads = true;
        // ShowReward is called again after the reward, as a repeated callback; the checks show it
        // pays nothing more.
        Play.Do(Choose(2).Concat(new[] { $"click {Box} ButtonCallback true", "wait 0.2", $"click {Box} ShowReward", $"click {Box} ButtonCallback true" }).ToArray());
        int gems = int.Parse(popup.boxText[2].text);
        Assert.Equal(gems, Play.Data.currency.Gem);
        Assert.Equal(1, Play.Data.currency.RewardGemCount);
        // The watched video also completes the reward quest.
        Assert.True(quest.IsComplete());

        // The next video failed to load: watching gives nothing and the offer stays open.
        Play.Do("wait 0.5");
        // With the load failed, the watch button pays nothing.
        Play.Do(Choose(0).Append($"click {Box} ButtonCallback true").Append("wait 0.5").ToArray());
        Assert.Equal(gems, Play.Data.currency.Gem);
        Assert.Equal(1, Play.Data.currency.RewardGemCount);
        Assert.Contains($"{Box}/rewardPanel/adbonusTitle: Gem box", Play.Do("screen"));
        // Leaves loads working for later tests.
        MobileAds.FailLoads = false;
    }

    [Fact]
    public void GemPackGrantsNothingUnpaidAndItsGemsOncePaid()
    {
        Played.OneCreature();
        // Page 3 is the shop, and entry 2 is a gem pack. Buying it unpaid grants nothing.
        Play.Do("click Canvas/fieldUI/Menu ChangeMenu 3", Played.Tut,
            "click Canvas/fieldUI/Menu/page/MenuShop ButtonCallback 2");
        Assert.Equal(0, Play.Data.currency.Gem);
        // Marks product "gem3" as paid; the checks show shop entry 2 pays it.
        UM_InAppService.SetPaid("gem3");
        // Clicked twice, but the gems are granted once: the base amount plus the pack bonus.
        Play.Do("click Canvas/fieldUI/Menu/page/MenuShop ButtonCallback 2", "click Canvas/fieldUI/Menu/page/MenuShop ButtonCallback 2");
        Assert.Equal(Const.IAP_GET[2] + Const.IAP_BONUS[2], Play.Data.currency.Gem);
    }
}
