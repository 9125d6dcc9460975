/*
 * Builds starting states for the menu tests and then drives the menus through host command strings
 * sent with Play.Do. Each test reads back saved data, UI components and the printed screen. Played
 * offers two starts. OneCreature plays a new game through the UI until plot 0 holds a creature.
 * NinePlots writes nine filled plots straight into the save and restarts on it. Seeds gives the
 * seed count as a double so tests can do arithmetic and range checks on it.
 */
using System.Linq;
using DarkTonic.MasterAudio;
using SA.CrossPlatform.GameServices;
using UnityEngine;
using Xunit;

// Starting states for the menu, quest/bonus and ad/store tests.
public static class Played
{
    /// <summary>
    /// Closes one tutorial per use, unlike Play.CloseTutorials, which loops while any is shown. The
    /// scripted sequences therefore place it once for each tutorial they expect.
    /// </summary>
    public const string Tut = "click Canvas/TutorialManager CloseTutorial";

    // A new game played to one creature on plot 0, its popups and tutorials closed.
    public static void OneCreature()
    {
        Play.NewGame();
        // OpenFirstPlot does not start a new game itself, so it acts on whatever is loaded.
        // OneCreature supplies the fresh start it needs.
        OpenFirstPlot();
    }

    public static void OpenFirstPlot()
    {
        // Twelve seed collections come first, 24 commands because each click is followed by a 0.05
        // s wait. Then a tap at screen point (120, 595) on plot 0, two confirmations of the
        // get-creature popup with tutorial closes between them, and Escape to leave the popups.
        Play.Do(Taps(12).Concat(new[] { "wait 2", "tap 120 595", "click Canvas/PopupManager/popupGetCheeze ButtonCallback true",
            "wait 6", Tut, "wait 2", "click Canvas/PopupManager/popupGetCheeze ButtonCallback true", Tut, "key Escape", "wait 1" }).ToArray());
        // An openArea of 1 confirms the plot opened, so a sequence that fell out of step with the
        // popups fails here rather than later in the calling test.
        Assert.Equal(1, Play.Data.area.openArea);
    }

    // Nine plots filled (set in the save: many hours of play), with these coins and gems.
    public static void NinePlots(int coins, int gems)
    {
        // NewGame clears the save folder first, so the fields below are written over a clean save.
        Play.NewGame();
        var d = Play.Data;
        (d.area.openArea, d.area.openHeight, d.currency.Coin, d.currency.Gem) = (9, 3, coins, gems);
        // Plot i gets creature i, so plots 0 to 8 hold creatures 0 to 8, each with careTick 600
        // and its nametag, house and floor set to -1.
        for (int i = 0; i < 9; i++)
        {
            d.area.SetCheezeIndex(i, i);
            d.cheeze[i].careTick = 600f;
            d.cheeze[i].nametag = d.cheeze[i].house = d.cheeze[i].floor = -1;
        }
        // Save then Restart makes the game load these values from disk instead of keeping the
        // objects already built from the blank start.
        d.Save();
        Play.Restart();
    }

    /// <summary>
    /// Repeats the same two-command pair n times and flattens it. For example, Taps(2) gives
    /// collect, wait 0.05, collect, wait 0.05, and Taps(0) is empty.
    /// </summary>
    public static string[] Taps(int n) => Enumerable.Repeat(new[] { "click SeedManager CollectSeed", "wait 0.05" }, n).SelectMany(x => x).ToArray();

    public static double Seeds => Play.Data.currency.Seed.ToRawValue();
}

public class MenuTests
{
    /// <summary>
    /// Up + Panel reaches the cloned per-plot panel:
    /// "Canvas/fieldUI/Menu/page/MenuUpgrade/contentPanel/MenuUpgradePanel(Clone)".
    /// </summary>
    const string Menu = "Canvas/fieldUI/Menu", Up = Menu + "/page/MenuUpgrade", Shop = Menu + "/page/MenuShop", Book = Menu + "/page/MenuCollection",
        Option = "Canvas/PopupManager/popupOption", Gem = "Canvas/PopupManager/popupGem", Coin = "Canvas/PopupManager/popupCoin",
        Panel = "/contentPanel/MenuUpgradePanel(Clone)";

    [Fact]
    public void LevelUpMenuBuysLevelsOnlyWhenAffordable()
    {
        Played.OneCreature();
        // Zero seeds, whatever the opening collected, so all three level-up buttons must start
        // disabled.
        Play.Data.currency.Seed = Unit.zero;
        // ChangeMenu 0 opens the upgrade page, and Tut closes the tutorial shown with it.
        Play.Do($"click {Menu} ChangeMenu 0", Played.Tut);
        var basket = Play.Get<MenuUpgradeBasket>(Up + "/basketPanel");
        var panel = Play.Get<MenuUpgradePanel>(Up + Panel);
        var all = Play.Get<MenuUpgradeAllCheeze>(Up + "/allCheezePanel");
        // Area 0 is the plot the opening filled, so its creature is the one the per-plot panel
        // levels.
        var area = AreaManager.instance.GetArea(0);
        Assert.False(basket.lvUpButton.interactable || panel.lvUpButton.interactable || all.lvUpButton.interactable);

        // Seeds reaching the costs enable the buttons; each purchase pays its cost and the texts move on.
        Play.Data.currency.Seed = Unit.Parse(1000);
        // The short wait lets the menu see the new seed count before the buttons are read.
        Play.Do("wait 0.1");
        Assert.True(basket.lvUpButton.interactable && panel.lvUpButton.interactable && all.lvUpButton.interactable);
        Assert.False(basket.lv10UpButton.gameObject.activeSelf);
        // One click each on the basket panel, the plot's panel and the all-creatures panel. The
        // "screen" command prints the UI texts checked below.
        var screen = Play.Do($"click {Up}/basketPanel LevelUp", $"click {Up}{Panel} LevelUp", $"click {Up}/allCheezePanel LevelUp", "screen");
        Assert.Equal(2, Play.Data.basket.Level);
        // The creature starts at level 1 and gains one level from the plot panel and one from the
        // all-creatures panel, giving 3.
        Assert.Equal(3, area.cheeze.level);
        // The three costs sum to 307.22, so the lower bound is 692.78. The upper bound, 697.78,
        // allows up to 5 seeds of production during the clicks.
        Assert.InRange(Played.Seeds, 1000 - 57.5 - 116.15 - 133.57, 1000 - 307.22 + 5);
        foreach (var text in new[] { "/basketPanel/costText: 66", "/basketPanel/dcText: Basket now: 11", Panel + "/lvText: Lv 3", Panel + "/dcText: Production now: 13" })
            Assert.Contains(Up + text, screen);

        // Ten levels cost the ten single costs; short of them the button stays off and a tap buys nothing.
        Assert.True(basket.lv10UpButton.gameObject.activeSelf && !basket.lv10UpButton.interactable);
        // The button is disabled and the seeds are short, so this tap must leave the basket at
        // level 2.
        Play.Do($"click {Up}/basketPanel Level10Up");
        Assert.Equal(2, Play.Data.basket.Level);
        Play.Do("wait 150"); // the creature's care runs out, and with it its production
        // Range(2, 10) covers basket levels 2 through 11, and Range(3, 10) covers creature levels
        // 3 through 12. Exactly the two ten-level purchases are paid for.
        Play.Data.currency.Seed = Unit.Parse(Enumerable.Range(2, 10).Sum(l => new BasketData(l).Cost.ToRawValue())
            + Enumerable.Range(3, 10).Sum(l => LevelData.Instance.GetAreaData(area, l).LvUpCost.ToRawValue()));
        Play.Do("wait 0.1", $"click {Up}/basketPanel Level10Up", $"click {Up}{Panel} Level10Up");
        // Basket 2 + 10 = 12 and creature 3 + 10 = 13. With production stopped, what is left is a
        // few seeds at most, hence the 0 to 10 range.
        Assert.Equal(12, Play.Data.basket.Level);
        Assert.Equal(13, area.cheeze.level);
        Assert.InRange(Played.Seeds, 0, 10);

        // Seeds of exactly ten levels' cost leave plain 0, short of one more level.
        Play.Data.currency.Seed = Enumerable.Range(12, 10).Aggregate(Unit.zero, (sum, l) => sum + new BasketData(l).Cost);
        var spent = Play.Do("wait 0.1", $"click {Up}/basketPanel Level10Up", "wait 0.1", "screen");
        Assert.Equal(22, Play.Data.basket.Level);
        // The trailing newline anchors the match, so the printed seed text must be exactly 0 and
        // not just start with it.
        Assert.Contains("Canvas/seedText: 0\n", spent);
        Assert.False(basket.lvUpButton.interactable);
    }

    [Fact]
    public void ShopBonusForGemsRunsItsTimerAndFreeSeedPays()
    {
        Played.OneCreature();
        // ChangeMenu 3 opens the shop page.
        Play.Do($"click {Menu} ChangeMenu 3", Played.Tut);
        Play.Data.currency.Gem = 15;
        double s0 = Played.Seeds;
        Play.Do("wait 1");
        // Seeds gained over one second with no bonus, the baseline for the doubled rate checked
        // below.
        double rate = Played.Seeds - s0;
        Assert.Contains(Gem + "/iosPanel/descText_iOS: Spend gems?", Play.Do($"click {Shop}/shopPanels0 BuyBonus", "screen"));
        Play.Do($"click {Gem} ButtonCallback true");
        // 15 - 10 = 5, so this bonus costs 10 gems.
        Assert.Equal(5, Play.Data.currency.Gem);
        s0 = Played.Seeds;
        var screen = Play.Do("wait 1", "screen");
        // With the bonus running, one second yields about twice the baseline, within 1.9 to 2.1
        // times.
        Assert.InRange(Played.Seeds - s0, 1.9 * rate, 2.1 * rate);
        // About a second after purchase the timer reads between 1797 and 1799, which the panel
        // prints as 29m 57s to 29m 59s.
        Assert.InRange(Play.Data.bonus.Get(Enums.Bonus.CHEEZE_PRODUCT).timer, 1797f, 1799f);
        Assert.Contains(Shop + "/shopPanels0/timerText: 29m 5", screen);
        // The panel's button stays off while its bonus runs.
        Assert.False(Play.Get<MenuShopPanel>(Shop + "/shopPanels0").button.interactable);

        // Free seed: short of gems the popup names the missing ones; bought, it pays the plots' level-up cost at once.
        Assert.Contains(Gem + "/iosPanel/costText_iOSGroup/costText_iOS: 5 more needed", Play.Do($"click {Shop}/shopPanels2 BuyBonus", "screen", "key Escape"));
        Assert.Equal(5, Play.Data.currency.Gem);
        Play.Data.currency.Gem = 10;
        // The plot's level-up cost is read before buying, so the gain can be compared with it.
        double cost = AreaManager.instance.GetArea(0).LevelUpCost().ToRawValue();
        s0 = Played.Seeds;
        Play.Do($"click {Shop}/shopPanels2 BuyBonus", $"click {Gem} ButtonCallback true");
        // The gain minus the cost must be 0 to 3, leaving room for the production of the few
        // steps.
        Assert.InRange(Played.Seeds - s0 - cost, 0, 3);
        Assert.Equal(0, Play.Data.currency.Gem);
        // FREE_SEED is not left active: it pays at once instead of running a timer.
        Assert.False(Play.Data.bonus.Get(Enums.Bonus.FREE_SEED).IsActive());
    }

    [Fact]
    public void CollectionShowsOwnedAndLockedCreaturesAndBadgesOnce()
    {
        Played.OneCreature();
        // The creature index on plot 0 is also its child index in the collection list and its data
        // slot.
        var owned = AreaManager.instance.GetArea(0).chzIndex;
        Play.Do($"click {Menu} ChangeMenu 2", Played.Tut);
        Assert.True(Engine.Find(Book + "/chzContentPanel").transform.GetChild(owned).GetComponent<MenuCollectionChz>().newBadge.activeSelf);
        // The [owned] suffix selects the clone at that index among same-named children.
        var screen = Play.Do($"click {Book}/chzContentPanel/MenuCollectionChz(Clone)[{owned}] ViewDetail", "screen");
        // The title is the index plus one, padded to three digits, then the name. For example,
        // owned 4 gives "005." followed by the creature's name.
        Assert.Contains($"{Book}/detailPanel/detailTitle: {owned + 1:D3}.{CheezeManager.instance.GetCheeze(owned).GetName()}", screen);
        // Opening the detail cleared the creature's collection badge in the save data.
        Assert.False(Play.Data.cheeze[owned].badgeBook);
        // Escape closes the detail only; a locked creature shows as unknown.
        Play.Do("key Escape");
        // Escape closed only the detail, so the collection page is still active.
        Assert.True(Play.Get<MenuCollection>(Book).isActiveAndEnabled);
        Assert.Contains(Book + "/detailPanel/detailTitle: 001.??????", Play.Do($"click {Book}/chzContentPanel/MenuCollectionChz(Clone)[0] ViewDetail", "screen"));

        // An artifact from an adventure: its count shows, its badge only the first time the tab is checked.
        var artifact = Play.Data.artifact.Get(Enums.Artifact.ADV_REWARD_SEED);
        // Artifact count and badge are set in the data directly, as an adventure reward would
        // leave them.
        artifact.count = 2;
        artifact.badge = true;
        // The row at child 1 is fetched before the tab is switched, so its badge object can be
        // read afterwards.
        var row = Engine.Find(Book + "/artifactContentPanel").transform.GetChild(1).GetComponent<MenuCollectionArtifact>();
        // The tabs are switched by toggling the two content panels, then the badge check runs
        // once.
        screen = Play.Do("key Escape", $"click {Book}/chzContentPanel SetActive false", $"click {Book}/artifactContentPanel SetActive true",
            $"click {Book} CheckArtifactBadge", "wait 0.1", "screen");
        Assert.Contains("MenuCollectionArtifact(Clone)/countText: Owned: 2", screen);
        Assert.True(row.newBadge.activeSelf);
        // The second check hides the badge that the first one showed.
        Play.Do($"click {Book} CheckArtifactBadge");
        Assert.False(row.newBadge.activeSelf);
    }

    [Fact]
    public void OptionsMuteSaveRemindersAndBackUpThenRestore()
    {
        Played.OneCreature();
        // Before any backup the cloud line reads Unconnected.
        Assert.Contains(Option + "/cloudText: Unconnected", Play.Do($"click {Option} SetActive true", "screen"));
        // Music and effects toggles go off and ValueChanged applies them. Then the first-care
        // reminder goes on and the last-care one off.
        Play.Do($"click {Option}/bgmToggle set_isOn false", $"click {Option}/fxToggle set_isOn false", $"click {Option} ValueChanged", $"click {Option}/firstCareToggle set_isOn true", $"click {Option}/lastCareToggle set_isOn false", "key Escape");
        Assert.True(MasterAudio.PlaylistsMuted && MasterAudio.MixerMuted);
        // That reminder pair, first on and last off, gives notiType 1. Both on gives 3 at the end
        // of the test.
        Assert.Equal(1, AreaManager.instance.notiType);
        // The mute flags are set back directly, so the rest of the run plays unmuted.
        MasterAudio.PlaylistsMuted = MasterAudio.MixerMuted = false;

        // The backup button, not the start, sends this game to the cloud; a new install restores it from there.
        Assert.False(System.IO.File.Exists(System.IO.Path.Combine(Application.persistentDataPath, "savedgames.json")));
        // With the options open, RequestRecentData writes the cloud copy and reports "Game saved"
        // and "0 seconds ago".
        var screen = Play.Do($"click {Option} SetActive true", "click CloudManager RequestRecentData", "screen");
        Assert.Contains("Game saved", screen);
        Assert.Contains(Option + "/cloudText: 0 seconds ago", screen);
        Play.Do("key Escape", "pause");
        var chz = AreaManager.instance.GetArea(0).chzIndex;
        // Deleting prefs.json removes the local save but leaves savedgames.json, like a new
        // install with a cloud copy.
        System.IO.File.Delete(System.IO.Path.Combine(Application.persistentDataPath, "prefs.json"));
        Play.Restart();
        // The restarted game is blank: no plot open.
        Assert.Equal(0, Play.Data.area.openArea);
        // The same command that backed up now brings the cloud copy back: the plot count and the
        // creature on plot 0 return.
        Play.Do($"click {Option} SetActive true", "click CloudManager RequestRecentData", "wait 0.2");
        Assert.Equal(1, Play.Data.area.openArea);
        Assert.Equal(chz, Play.Data.area.GetCheezeIndex(0));

        // Reminder settings are read back on the next start.
        Play.Do($"click {Option} SetActive true", $"click {Option}/firstCareToggle set_isOn true", "key Escape", "pause");
        // A restart after pause tests that the toggles come back from the saved settings.
        Play.Restart();
        Play.Do($"click {Option} SetActive true");
        Assert.True(Play.Get<MenuOption>(Option).firstCareToggle.isOn && Play.Get<MenuOption>(Option).lastCareToggle.isOn);
        // Both reminders on gives notiType 3.
        Assert.Equal(3, AreaManager.instance.notiType);
    }

    [Fact]
    public void AchievementsCountUnlockAndReachTheLeaderboard()
    {
        // These platform-client collections are static and outlive a restart, so they are cleared
        // before counting.
        UM_AchievementsClient.Unlocked.Clear();
        UM_LeaderboardsClient.BestScores.Clear();
        Played.OneCreature();
        var taps = Play.Data.achievement.Get(Enums.Achievement.TAP_COUNT);
        // One creature owned gives CHZ_COUNT 1, and no platform achievement is unlocked yet.
        Assert.Equal(1, Play.Data.achievement.Get(Enums.Achievement.CHZ_COUNT).value.ToRawValue());
        Assert.Empty(UM_AchievementsClient.Unlocked);

        // Reaching a goal raises the menu badge; opening the achievement popup clears it.
        taps.value = Unit.Parse(998);
        // 998 plus two taps gives 1000, the goal that raises the menu badge.
        Play.Do(Played.Taps(2).Append("wait 2").ToArray());
        Assert.Equal(1000, taps.value.ToRawValue());
        Assert.True(UIController.instance.menuController.badgeAchievement.activeSelf);
        Play.Do("click Canvas/PopupManager/popupAchievement SetActive true", "key Escape", "wait 0.2");
        Assert.False(taps.badge || UIController.instance.menuController.badgeAchievement.activeSelf);

        // One platform achievement per full row of plots; an adventure's last stage goes to the leaderboard.
        Played.NinePlots(0, 0);
        Assert.Equal(new[] { "ACHIEVEMENT_ID_01", "ACHIEVEMENT_ID_02", "ACHIEVEMENT_ID_03" }, UM_AchievementsClient.Unlocked.OrderBy(x => x));
        // ChangeMenu 1 opens the adventure, and the tap at (120, 595) picks the creature on plot
        // 0. The 62 s wait lets the run finish before the result and the first box.
        Play.Do($"click {Menu} ChangeMenu 1", Played.Tut, "tap 120 595", "click Canvas/MenuAdventure/pickPanel ButtonCallback", "wait 1",
            Played.Tut, "wait 62", Played.Tut, "click Canvas/MenuAdventure/resultPanel ShowReward", "wait 2", "click Canvas/MenuAdventure/resultPanel OpenBox 0");
        Assert.True(Play.Data.adventure.stage > 1);
        // The best score sent is the stage reached.
        Assert.Equal(Play.Data.adventure.stage, UM_LeaderboardsClient.BestScores["LEADERBOARD_ID"]);
    }

    [Fact]
    public void CoinPopupSpendsOnlyOnYesAndNamesTheShortage()
    {
        // 150 coins and 20 gems, enough for the 50-coin costume but not for the one that asks 50
        // more.
        Played.NinePlots(150, 20);
        const string Costume = "Canvas/pubUI/CostumePanel";
        // The wait 3 after entering the pub comes before the tutorial close and the costume panel.
        Play.Do("wait 1", "click Canvas PubButton", "wait 3", Played.Tut, $"click {Costume} SetActive true");
        var item = Play.Get<CostumeItem>(Costume + "/items1");
        // A first Buy declined with "no" and a second closed with Escape: neither may spend.
        var screen = Play.Do($"click {Costume}/items1 Buy", "screen", $"click {Coin} ButtonCallback false", $"click {Costume}/items1 Buy", "key Escape");
        Assert.Contains(Coin + "/btnCoinText: 50", screen);
        Assert.Equal(150, Play.Data.currency.Coin);
        Play.Do($"click {Costume}/items1 Buy", $"click {Coin} ButtonCallback true");
        // Confirming spends the 50 shown: 150 - 50 = 100.
        Assert.Equal(100, Play.Data.currency.Coin);
        Assert.True(ItemManager.instance.HasItem(UIController.instance.pubArea.area.chzIndex, item.itemPart, item.itemCode));

        // Short: the popup says how many are missing and spends nothing; the gem one's button leads to the gem shop.
        screen = Play.Do($"click {Costume}/items4 Buy", "screen", $"click {Coin} ButtonCallback true");
        Assert.Contains(Coin + "/costTextGroup/costText: 50 more needed", screen);
        Assert.Equal(100, Play.Data.currency.Coin);
        // The screen output ends with the list of open popups. Confirming a gem popup while short
        // of gems leaves only the gem shop open.
        Assert.EndsWith("popups: popupGemShop\n", Play.Do($"click {Costume}/items3 Buy", $"click {Gem} ButtonCallback true", "screen"));
        Assert.Equal(20, Play.Data.currency.Gem);
    }
}
