/*
 * Drives a running game through Play.Do command strings (taps, clicks on named scene objects,
 * waits, screen dumps) and checks quest and bonus deliveries against the live data in Play.Data.
 * Each test starts from Played.OneCreature or Play.NewGame; Courier then zeroes a delivery timer
 * so a courier arrives, and the test accepts, declines or lets the offer lapse. Assertions read
 * both the text returned by "screen" and fields such as timers, quest values and gem counts.
 * Commands run in order, each relying on the popup or menu the previous one left open.
 */
using System;
using System.Linq;
using Xunit;

public class QuestBonusTests
{
    /// <summary>
    /// Quest is the quest popup's scene path; Nav is a click prefix that takes a navigation method
    /// name, as in Nav + "QuestNavigate".
    /// </summary>
    const string Quest = "Canvas/PopupManager/popupQuest", Nav = "click Canvas/fieldUI/Navigation ";

    // The courier's wait (60 s for quests, 90 s for bonuses) cut short: one comes to plot 0's idle creature.
    static Cheeze Courier(bool bonus = false)
    {
        if (bonus) Play.Data.bonus.deliver.timer = 0f;
        else Play.Data.quest.deliver.timer = 0f;
        // The short wait gives the game frames to spawn the courier before haveQuest is checked.
        Play.Do("wait 0.2");
        var chz = AreaManager.instance.GetArea(0).cheeze;
        Assert.True(chz.haveQuest);
        return chz;
    }

    [Fact]
    public void QuestAcceptedFromTheCourierPaysGemsWhenDone()
    {
        Played.OneCreature();
        var chz = Courier();
        var deliver = Play.Data.quest.deliver;
        Assert.True(deliver.isActive);
        Assert.True(UIController.instance.navigation.questButton.gameObject.activeSelf);
        // Forcing the type fixes which quest the popup offers, so the seed-count text can be
        // asserted.
        deliver.type = Enums.Quest.PLAYER_PRODUCT;
        var quest = Play.Data.quest.Get(Enums.Quest.PLAYER_PRODUCT);

        // The tap at 120,595 opens the courier's offer, showing progress 0 of 100.
        Assert.Contains(Quest + "/missionText: Produce seeds 0/100", Play.Do("tap 120 595", "screen"));
        Play.Do($"click {Quest} ButtonCallback true", Played.Tut);
        Assert.True(quest.IsActive());
        Assert.False(deliver.isActive || chz.haveQuest);

        // The side button shows the quest under way; the 100th basket tap completes it.
        Assert.Contains(Quest + "/missionText: Produce seeds 0/100", Play.Do(Nav + "QuestNavigate", "screen"));
        Play.Do($"click {Quest} ButtonCallback true");
        // Ninety-nine taps leave the quest one short, so no completion popup should be open yet.
        Play.Do(Played.Taps(99).Append("wait 0.3").ToArray());
        Assert.Equal(99, quest.value);
        Assert.False(PopupManager.instance.isPopup());
        Assert.Contains(Quest + "/questTitle: Quest complete", Play.Do(Played.Taps(1).Append("wait 0.3").Append("screen").ToArray()));
        int gems = Play.Data.currency.Gem;
        Play.Do($"click {Quest} ButtonCallback true");
        // Claiming the finished quest pays exactly one gem and counts once toward QUEST_COUNT.
        Assert.Equal(gems + 1, Play.Data.currency.Gem);
        Assert.False(quest.IsActive());
        Assert.Equal(1, Play.Data.achievement.Get(Enums.Achievement.QUEST_COUNT).value.ToRawValue());
        // The courier's wait restarts at Const.QuestInterval, allowing half a second of drift.
        Assert.Equal(Const.QuestInterval, deliver.timer, 0.5);
    }

    [Fact]
    public void QuestRejectGiveUpAndTheCourierLeaving()
    {
        Played.OneCreature();
        var deliver = Play.Data.quest.deliver;
        var chz = Courier();
        // The false callback declines the offer, which also restarts the courier's wait.
        Play.Do("tap 120 595", $"click {Quest} ButtonCallback false");
        var quest = Play.Data.quest.Get(deliver.type);
        Assert.False(quest.IsActive() || deliver.isActive || chz.haveQuest);
        Assert.Equal(Const.QuestInterval, deliver.timer, 0.5);

        // Accepted, Escape on the ongoing quest keeps it; its Give up ends it.
        Courier();
        quest = Play.Data.quest.Get(deliver.type);
        // Escape only closes the popup; the quest stays active.
        Play.Do("tap 120 595", $"click {Quest} ButtonCallback true", Played.Tut, Nav + "QuestNavigate", "key Escape");
        Assert.True(quest.IsActive());
        // Reopening it and choosing false gives the quest up and hides the side button.
        Play.Do(Nav + "QuestNavigate", $"click {Quest} ButtonCallback false", "wait 0.2");
        Assert.False(quest.IsActive());
        Assert.False(UIController.instance.navigation.questButton.gameObject.activeSelf);

        // A finished quest waits for the menu to close before its result shows.
        Courier();
        deliver.type = Enums.Quest.PLAYER_PRODUCT;
        quest = Play.Data.quest.Get(Enums.Quest.PLAYER_PRODUCT);
        Play.Do("tap 120 595", $"click {Quest} ButtonCallback true", "click Canvas/fieldUI/Menu ChangeMenu 2", Played.Tut);
        // Setting the value to 99 lets a single tap finish the quest.
        quest.value = 99;
        Play.Do(Played.Taps(1).Append("wait 0.3").ToArray());
        // While menu page 2 is open the result popup stays hidden; closing the menu shows it.
        Assert.False(PopupManager.instance.popupQuest.gameObject.activeSelf);
        Play.Do("click Canvas/fieldUI/Menu ChangeMenu -1", "wait 0.2");
        Assert.True(PopupManager.instance.popupQuest.gameObject.activeSelf);
        Play.Do($"click {Quest} ButtonCallback true");

        // A courier whose creature runs out of care leaves without its quest.
        Courier();
        // A careTick of 0.1 lets the creature's care run out within the half-second wait.
        chz.careTick = 0.1f;
        Play.Do("wait 0.5");
        Assert.Equal(Cheeze.STATUS_TYPE.CARE, chz.status);
        Assert.False(deliver.isActive || chz.haveQuest);
    }

    [Fact]
    public void FreeBonusFromTheCourierDoublesTapsForItsDuration()
    {
        Played.OneCreature();
        var chz = Courier(bonus: true);
        var deliver = Play.Data.bonus.deliver;
        deliver.type = Enums.Bonus.PLAYER_PRODUCT;
        var bonus = Play.Data.bonus.Get(Enums.Bonus.PLAYER_PRODUCT);
        Assert.True(UIController.instance.navigation.rewardButton.gameObject.activeSelf);
        Assert.Contains("popupBonus/bonusTitle: Bonus time", Play.Do(Nav + "RewardNavigate", "wait 1", "tap 120 595", "screen"));
        Play.Do("click Canvas/PopupManager/popupBonus ButtonCallback true");
        // Accepting the free bonus starts a 60 s timer and restarts the courier's wait at
        // Const.BonusInterval.
        Assert.Equal(60f, bonus.timer, 0.1);
        Assert.False(deliver.isActive || chz.haveQuest);
        Assert.Equal(Const.BonusInterval, deliver.timer, 0.1);

        var tap = Play.Data.basket.Production;
        // During the bonus one tap shows twice the basket's production.
        Assert.Contains(": +" + (tap * 2.0).ToUnitString(), Play.Do(Played.Taps(1).Append("screen").ToArray()));
        // After 60 s the bonus has lapsed and a tap shows the plain production again.
        Play.Do("wait 60");
        Assert.False(bonus.IsActive());
        Assert.Contains(": +" + tap.ToUnitString(), Play.Do(Played.Taps(1).Append("screen").ToArray()));
    }

    [Fact]
    public void BonusTimersRunOnlyOncePlotsAreOpenAndCatchUpTimeAway()
    {
        Play.NewGame();
        Play.Data.currency.Gem = 10;
        // Gems are spent in shop menu 3 to buy a CHEEZE_PRODUCT bonus lasting 1800 s.
        Play.Do("click Canvas/fieldUI/Menu ChangeMenu 3", Played.Tut,
            "click Canvas/fieldUI/Menu/page/MenuShop/shopPanels0 BuyBonus", "click Canvas/PopupManager/popupGem ButtonCallback true", "wait 1");
        var bonus = Play.Data.bonus.Get(Enums.Bonus.CHEEZE_PRODUCT);
        // Still 1800 after a one-second wait, because no plot is open yet.
        Assert.Equal(1800f, bonus.timer);
        Play.Do("click Canvas/fieldUI/Menu ChangeMenu -1");
        Played.OpenFirstPlot();
        // Once the first plot opens the timer counts down, so it lands between 1780 and 1799.
        Assert.InRange(bonus.timer, 1780f, 1799f);

        // Time away (the save's stamp 100 s back) is taken off the timer on return.
        Play.Do("pause");
        float timer = bonus.timer;
        // While paused, the saved initTicks stamp is moved 100 s earlier, so resuming sees 100 s
        // away.
        SecurePlayerPrefs.SetLong("initTicks", SecurePlayerPrefs.GetLong("initTicks", 0) - TimeSpan.FromSeconds(100).Ticks);
        Play.Do("resume");
        Assert.InRange(bonus.timer, timer - 101f, timer - 99f);
    }
}
