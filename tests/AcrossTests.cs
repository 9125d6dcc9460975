/*
 * Drives the game through text commands sent with Play.Do (clicks on named objects, taps at screen
 * points, waits, pause and resume, restarts) and checks saved data, popups and reminders. Every
 * test begins with Play.NewGame, directly or through NewGameWithPlot, which buys plot 0 from
 * basket seeds and names its creature. Time away is made by moving the saved "initTicks" stamp
 * back and then restarting or resuming, so offline pay, bonus timers and the clock check all run
 * from that stamp. AcceptQuest waits for the courier and forces the quest type, so the share tests
 * do not depend on the random draw.
 */
using System;
using System.Linq;
using SA.CrossPlatform.Notifications;
using Xunit;

// Save and resume, reminders, tutorials, sharing.
public class AcrossTests
{
    /// <summary>
    /// The plot-purchase popup; "ButtonCallback true" confirms the purchase and, later, the arrival
    /// and rename panels.
    /// </summary>
    const string Pop = "Canvas/PopupManager/popupGetCheeze";
    /// <summary>
    /// Menu page command prefix: a page index is appended, and "-1" closes the menu back to the
    /// field.
    /// </summary>
    const string Menu = "click Canvas/fieldUI/Menu ChangeMenu ";

    // A new game: seeds from the basket, the first plot bought, its creature named.
    static Area NewGameWithPlot(string name)
    {
        // Starts fresh, so no save from an earlier test is carried in.
        Play.NewGame();
        // Seeds are paid only when they land in the basket, so the wait comes after the 30 taps.
        Play.Do(Enumerable.Repeat("click SeedManager CollectSeed", 30).Append("wait 2").ToArray());
        // The point 120 595 is plot 0. The 7-second wait covers the creature's arrival before its
        // panel is answered.
        Play.Do("tap 120 595", $"click {Pop} ButtonCallback true", "wait 7");
        Play.CloseTutorials();
        // "false" on the arrival panel opens the naming input. The two "true" clicks confirm the
        // name and then the rename prompt that follows.
        Play.Do($"click {Pop} ButtonCallback false", $"type {Pop}/smallPanel/inputPanel/inputField {name}",
            $"click {Pop} ButtonCallback true", $"click {Pop} ButtonCallback true");
        Play.CloseTutorials();
        // Escape closes the remaining popup and leaves the game on the field.
        Play.Do("key Escape", "wait 1");
        return AreaManager.instance.GetArea(0);
    }

    // After a pause: the last save's stamp is moved back by the time away, then the app starts again (or resumes).
    static void Away(double seconds, bool resume = false)
    {
        // Subtracts seconds × TicksPerSecond (10,000,000) from the saved stamp: 20 s moves it back
        // 200,000,000 ticks. A negative value moves the stamp into the future.
        SecurePlayerPrefs.SetLong("initTicks", SecurePlayerPrefs.GetLong("initTicks", 0) - (long)(seconds * TimeSpan.TicksPerSecond));
        // "resume" keeps the loaded game, while Restart reloads everything from the saved prefs.
        if (resume) Play.Do("resume");
        else Play.Restart();
    }

    /// <summary>
    /// The raw seed amount as a double, for range checks.
    /// </summary>
    static double Seeds => Play.Data.currency.Seed.ToRawValue();

    // A courier brings a quest to the creature; the test picks which one (the game draws it at random).
    static void AcceptQuest(Enums.Quest type)
    {
        // Waits in one-second steps, at most 70, until a courier arrives. If none comes, the popup
        // assertion below fails.
        for (int i = 0; i < 70 && !Play.Data.quest.deliver.isActive; i++) Play.Do("wait 1");
        // Overwrites the drawn type before the quest popup opens, so the popup offers this quest.
        Play.Data.quest.deliver.type = type;
        // Tapping plot 0 is how the courier's quest popup opens.
        Assert.Contains("popupQuest", Play.Do("wait 0.2", "tap 120 595", "screen"));
        Play.Do("click Canvas/PopupManager/popupQuest ButtonCallback true");
        Play.CloseTutorials();
        Assert.True(Play.Data.quest.Get(type).IsActive());
    }

    [Fact]
    public void PauseSavesAndARestartRestoresTheGameThenTimeAwayPays()
    {
        var area = NewGameWithPlot("Momo");
        int chz = area.chzIndex;
        // Page 0 is the upgrade page.
        Play.Do(Menu + "0");
        Play.CloseTutorials();
        // Levels the basket and the first upgrade entry once each; the restart checks below expect
        // both at level 2.
        Play.Do("click Canvas/fieldUI/Menu/page/MenuUpgrade/basketPanel LevelUp",
            "click Canvas/fieldUI/Menu/page/MenuUpgrade/contentPanel/MenuUpgradePanel(Clone)[0] LevelUp");
        // Setup: gems as if bought, an item as an adventure box gives it.
        SeedManager.instance.RewardGem(12);
        ItemManager.instance.BuyItem(chz, "deco", 1);
        Play.Do(Menu + "3");
        Play.CloseTutorials();
        // The production bonus is paid with gems: 12 given minus its price leaves the 2 checked
        // after the restart. "pause" writes the save.
        Play.Do("click Canvas/fieldUI/Menu/page/MenuShop/shopPanels0 BuyBonus", "click Canvas/PopupManager/popupGem ButtonCallback true",
            Menu + "-1", "pause");
        // Read after the pause, so these are the values the save holds.
        var bonusTimer = Play.Data.bonus.Get(Enums.Bonus.CHEEZE_PRODUCT).timer;
        double seeds = Seeds, pd = area.GetProductAmount(0).ToRawValue();

        Play.Restart();
        Assert.Contains("AreaManager/areaBack/area_1/nameText: Momo", Play.Do("screen"));
        Assert.Equal(1, Play.Data.area.openArea);
        Assert.Equal(chz, AreaManager.instance.GetArea(0).chzIndex);
        Assert.Equal(2, Play.Data.cheeze[chz].level);
        Assert.Equal(2, Play.Data.basket.Level);
        Assert.Equal(2, Play.Data.currency.Gem);
        Assert.True(ItemManager.instance.HasItem(chz, "deco", 1));
        // The timer may lose up to 2 s while the restart runs, but it never grows.
        Assert.InRange(Play.Data.bonus.Get(Enums.Bonus.CHEEZE_PRODUCT).timer, bonusTimer - 2, bonusTimer);
        // At most 2 s of doubled production (pd × 2 × 2) may have been paid during the restart.
        Assert.InRange(Seeds, seeds, seeds + pd * 2 * 2);

        // 20 s in the background with the bonus running: double production, the bonus 20 s shorter.
        Play.Do("pause");
        seeds = Seeds;
        bonusTimer = Play.Data.bonus.Get(Enums.Bonus.CHEEZE_PRODUCT).timer;
        Away(20, resume: true);
        // 20 s at double rate is pd × 40; the upper bound allows 2 s more for the resume itself.
        Assert.InRange(Seeds - seeds, pd * 2 * 20, pd * 2 * 22);
        Assert.InRange(Play.Data.bonus.Get(Enums.Bonus.CHEEZE_PRODUCT).timer, bonusTimer - 22, bonusTimer - 20);
    }

    [Fact]
    public void TimeAwayPaysOnlyWhileCareAndTheBonusLast()
    {
        var area = NewGameWithPlot("Momo");
        double pd = area.GetProductAmount(0).ToRawValue();
        // Setup: a product bonus bought long ago, 10 s left.
        Play.Data.bonus.Get(Enums.Bonus.CHEEZE_PRODUCT).timer = 10f;
        Play.Do("pause");
        // Care seconds left at the moment of saving; offline production stops when they run out.
        float care = area.cheeze.careTick;
        double seeds = Seeds;
        // 3000 s is far longer than both the bonus and the care.
        Away(3000);

        // 10 s doubled, then single until the care ran out; nothing after.
        Assert.InRange(Seeds, seeds + pd * (20 + care - 10) - 0.5, seeds + pd * (20 + care - 10) + 0.5);
        Assert.False(Play.Data.bonus.Get(Enums.Bonus.CHEEZE_PRODUCT).IsActive());
        // Care ran out while away, so the creature waits for care again.
        Assert.Equal(Cheeze.STATUS_TYPE.CARE, AreaManager.instance.GetArea(0).cheeze.status);

        // No care left: no reminder.
        UM_NotificationsClient.Pending.Clear();
        Play.Do("pause");
        // With the creature already out of care, pausing schedules nothing.
        Assert.Empty(UM_NotificationsClient.Pending);
    }

    [Fact]
    public void AClockEarlierThanTheLastSaveQuitsWithoutSaving()
    {
        NewGameWithPlot("Momo");
        Play.Do("pause");
        // −3600 sets the saved stamp one hour ahead of the clock before the restart.
        Away(-3600);
        long stamp = SecurePlayerPrefs.GetLong("initTicks", 0);
        Assert.True(UnityEngine.Engine.QuitRequested);
        // The stamp is still in the future, so no save on this start wrote a new one.
        Assert.True(stamp > DateTime.UtcNow.Ticks);
    }

    [Fact]
    public void PauseSchedulesCareRemindersByTheSettings()
    {
        var area = NewGameWithPlot("Momo");
        // The care times below are divided by this artifact effect.
        float effect = Play.Data.artifact.Get(Enums.Artifact.CHZ_STACK).Effect;
        UM_NotificationsClient.Pending.Clear();
        Play.Do("pause");
        // With the default options, exactly one reminder is scheduled: identifier 2, the generic
        // text.
        var last = Assert.Single(UM_NotificationsClient.Pending);
        Assert.Equal(2, last.Identifier);
        Assert.Equal("Your creatures need care.", last.Content.Body);
        // Interval is careTick / effect truncated to whole seconds; for example, careTick 90 and
        // effect 1.5 give 60.
        Assert.Equal((long)(area.cheeze.careTick / effect), ((UM_TimeIntervalNotificationTrigger)last.Trigger).Interval);
        Play.Do("resume");
        // Resuming clears the scheduled reminders.
        Assert.Empty(UM_NotificationsClient.Pending);

        // Options: first-care on, last-care off; closed with the back key, which saves them.
        const string opt = "Canvas/PopupManager/popupOption";
        // Escape closes the options popup, and closing it saves the toggles before the pause.
        Play.Do($"click {opt} SetActive true", $"click {opt}/firstCareToggle set_isOn true", $"click {opt}/lastCareToggle set_isOn false", "key Escape", "pause");
        var first = Assert.Single(UM_NotificationsClient.Pending);
        Assert.Equal(1, first.Identifier);
        // The first-care reminder (identifier 1) uses the creature's own name.
        Assert.Equal("Momo needs care.", first.Content.Body);
        Assert.Equal((long)(area.cheeze.careTick / effect), ((UM_TimeIntervalNotificationTrigger)first.Trigger).Interval);

        // Both on, kept over a restart; a running stack bonus adds its time (setup: 100 s left).
        Play.Restart();
        area = AreaManager.instance.GetArea(0);
        // Only last-care is switched on here; first-care being on shows it was kept over the
        // restart.
        Play.Do($"click {opt} SetActive true", $"click {opt}/lastCareToggle set_isOn true", "key Escape");
        Play.Data.bonus.Get(Enums.Bonus.CHEEZE_STACK).timer = 100f;
        Play.Do("pause");
        Assert.Equal(new[] { 1, 2 }, UM_NotificationsClient.Pending.Select(r => r.Identifier).OrderBy(i => i));
        // Both reminders wait for the 100 s of stack bonus plus the care time: 100 + careTick /
        // effect.
        Assert.All(UM_NotificationsClient.Pending, r => Assert.Equal((long)(100f + area.cheeze.careTick / effect),
            ((UM_TimeIntervalNotificationTrigger)r.Trigger).Interval));

        // Both off: none.
        Play.Do("resume", $"click {opt} SetActive true", $"click {opt}/firstCareToggle set_isOn false", $"click {opt}/lastCareToggle set_isOn false", "key Escape", "pause");
        Assert.Empty(UM_NotificationsClient.Pending);
    }

    [Fact]
    public void EachTutorialShowsOnceWhenItsScreenFirstOpens()
    {
        Play.NewGame();
        // Opening page 0 for the first time shows its tutorial.
        Assert.Contains("tutorialText: tutorial_3", Play.Do(Menu + "0", "screen"));
        // The back key waits while a tutorial shows; a second screen's tutorial waits its turn; one asked again is not queued twice.
        Assert.DoesNotContain("popupExit", Play.Do(Menu + "-1", "key Escape", "screen"));
        // Page 2 opens while page 0's tutorial is still up, and page 0 is opened again. Closing
        // the tutorial brings up page 2's tutorial next, and page 0's is not shown again.
        Play.Do(Menu + "2", Menu + "0", "click Canvas/TutorialManager CloseTutorial");
        Assert.Contains("tutorialText: tutorial_4", Play.Do("screen"));
        Play.Do("click Canvas/TutorialManager CloseTutorial");
        Assert.False(TutorialManager.instance.isShow);
        // Both pages have been seen, so reopening them shows nothing.
        Play.Do(Menu + "2", Menu + "0");
        Assert.False(TutorialManager.instance.isShow);

        Play.Restart();
        // Seen tutorials stay seen after a restart. Page 3 has not been opened yet, so it still
        // gets its own tutorial.
        Play.Do(Menu + "0", Menu + "2");
        Assert.False(TutorialManager.instance.isShow);
        Assert.Contains("tutorialText: tutorial_5", Play.Do(Menu + "3", "screen"));
    }

    [Fact]
    public void SharingTheFieldCompletesTheAcceptedQuestAndStartsTheWait()
    {
        NewGameWithPlot("Momo");
        AcceptQuest(Enums.Quest.SHARE_FIELD);
        Play.Do("pause");
        Play.Restart();
        // An accepted quest survives a pause and a restart.
        Assert.True(Play.Data.quest.Get(Enums.Quest.SHARE_FIELD).IsActive());
        Play.Do("click ShareScript ShareField", "wait 0.1");
        Assert.Contains("popupShare", Play.Do("screen"));
        // Send reports what was shared, here the field.
        Assert.Contains("share: FIELD", Play.Do("click ShareScript Send", "wait 0.5"));
        Assert.Contains("Quest complete", Play.Do("screen"));
        Play.Do("click Canvas/PopupManager/popupQuest ButtonCallback true");
        // Starts from 0 gems, so the reward is 5.
        Assert.Equal(5, Play.Data.currency.Gem);

        // 18 hours before the next field share quest.
        var quest = Play.Data.quest.Get(Enums.Quest.SHARE_FIELD);
        Assert.False(quest.IsPossible());
        // The wait is stored under this key as the time of the last share. Moving it 18 hours back
        // makes the quest possible again.
        SecurePlayerPrefs.SetLong("quest_013_shareField", DateTime.UtcNow.Ticks - TimeSpan.FromHours(18).Ticks);
        Assert.True(quest.IsPossible());
    }

    [Fact]
    public void OnlyTheClientCreaturesShareCompletesItsShareQuest()
    {
        var area = NewGameWithPlot("Momo");
        AcceptQuest(Enums.Quest.SHARE_CHEEZE);
        const string book = "Canvas/fieldUI/Menu/page/MenuCollection";
        Play.Do(Menu + "2");
        Play.CloseTutorials();
        // Another (locked) creature first: shared, but not the client.
        int other = area.chzIndex == 0 ? 1 : 0;
        // ViewDetail opens a book entry's detail page; sharing from it shares that creature.
        Play.Do($"click {book}/chzContentPanel/MenuCollectionChz(Clone)[{other}] ViewDetail", "click ShareScript ShareCheeze", "wait 0.1", "click ShareScript Send");
        var quest = Play.Data.quest.Get(Enums.Quest.SHARE_CHEEZE);
        // Sharing another creature neither completes the quest nor frees it for a new draw.
        Assert.False(quest.IsComplete());
        Assert.False(quest.IsPossible());
        Play.Do($"click {book}/chzContentPanel/MenuCollectionChz(Clone)[{area.chzIndex}] ViewDetail", "click ShareScript ShareCheeze", "wait 0.1", "click ShareScript Send");
        Assert.True(quest.IsComplete());
        // The completion popup shows once back on the field.
        Assert.Contains("Quest complete", Play.Do("key Escape", Menu + "-1", "wait 0.5", "screen"));
        Play.Do("click Canvas/PopupManager/popupQuest ButtonCallback true");
        Assert.Equal(5, Play.Data.currency.Gem);
        // A creature share leaves the field-share wait key unset.
        Assert.False(SecurePlayerPrefs.HasKey("quest_013_shareField"));
    }

    [Fact]
    public void ThePubIsSharedFromThePubAndItsOpeningTutorialShowsOnTheNextStart()
    {
        NewGameWithPlot("Momo");
        // Setup: seeds and gems for nine plots and two rows (play would take days).
        SeedManager.instance.RewardSeed(Unit.Parse(1e19));
        SeedManager.instance.RewardGem(90);
        // Each "row" entry opens the next row for gems and confirms it. Every other entry is a
        // plot point (x 120, 360 or 600; rows 320 pixels apart) that is bought and then confirmed.
        foreach (var at in new[] { "360 595", "600 595", "row", "120 915", "360 915", "600 915", "row", "120 1235", "360 1235", "600 1235" })
            Play.Do(at == "row" ? new[] { "click GameController LineOpen", "click Canvas/PopupManager/popupLineOpen ButtonCallback true", "wait 1" }
                : new[] { "tap " + at, $"click {Pop} ButtonCallback true", "wait 7", $"click {Pop} ButtonCallback true", "key Escape", "wait 1" });
        Assert.Equal(9, Play.Data.area.openArea);
        Play.Do("pause");
        Play.Restart();
        // With nine plots open, the next start shows the pub's opening tutorial.
        Assert.Contains("tutorialText: tutorial_13", Play.Do("screen"));
        Play.CloseTutorials();

        var quest = Play.Data.quest.Get(Enums.Quest.SHARE_PUB);
        Assert.True(quest.IsPossible());
        Play.Do("click Canvas PubButton", "wait 1");
        Play.CloseTutorials();
        Play.Do("click ShareScript SharePub", "wait 0.1");
        Assert.Contains("share: PUB", Play.Do("click ShareScript Send"));
        // Sharing the pub uses up the pub-share quest, and the field-share key stays unset.
        Assert.False(quest.IsPossible());
        Assert.False(SecurePlayerPrefs.HasKey("quest_013_shareField"));

        Play.Do("click Canvas FieldButton", "pause");
        Play.Restart();
        // The pub tutorial has been seen, so it is not shown on the following start.
        Assert.False(TutorialManager.instance.isShow);
    }
}
