/*
 * Covers the pub, open once nine plots are filled, where the creatures stand in a row to buy
 * costumes and play two minigames paid with tickets. NinePlots builds the nine-plot save once
 * through the game's own flow and keeps a copy. Later calls start a new game and restart on that
 * copy. Minigame helpers send ThrowItem commands or screen taps. Away moves the save's time stamp
 * back between pause and resume to fake time away.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class PubTests
{
    const string Costume = "Canvas/pubUI/CostumePanel";
    const string Game1 = "Canvas/MinigameController/minigamePanel/Minigame_01(Clone)";
    /// <summary>
    /// Path of the cached nine-plot prefs, null until the first call builds it. Being static, it is
    /// shared by the tests in this run.
    /// </summary>
    static string nineSave;

    // Nine plots filled by the game's own flow (seeds and gems given through SeedManager), kept to start later tests from.
    static void NinePlots()
    {
        // NewGame runs on every call, so each test starts from a cleared save folder before the
        // copy is restored.
        Play.NewGame();
        string prefs = Path.Combine(Application.persistentDataPath, "prefs.json");
        if (nineSave == null)
        {
            // Seeds and gems go in through SeedManager so the purchases below run the game's own
            // paths.
            SeedManager.instance.RewardSeed(Unit.Parse(1e30));
            SeedManager.instance.RewardGem(90);
            for (int i = 0; i < 9; i++)
            {
                // Before plots 3 and 6 a new row is opened with LineOpen and its popup confirmed.
                if (i == 3 || i == 6)
                    Play.Do("click GameController LineOpen", "click Canvas/PopupManager/popupLineOpen ButtonCallback true");
                // Column i % 3 gives x 120, 360 or 600, and row i / 3 gives y 595, 915 or 1235.
                // For example, i = 4 taps (360, 915).
                Play.Do($"tap {120 + 240 * (i % 3)} {595 + 320 * (i / 3)}", "click Canvas/PopupManager/popupGetCheeze ButtonCallback true",
                    "wait 7", "click Canvas/PopupManager/popupGetCheeze ButtonCallback true");
                Play.CloseTutorials();
                Play.Do("key Escape", "wait 1");
            }
            // The game is paused before prefs.json is copied aside for later tests.
            Play.Do("pause");
            nineSave = Path.GetTempFileName();
            File.Copy(prefs, nineSave, true);
        }
        // RestartOn copies the save back and sets initTicks to now, so no time away is counted.
        Play.RestartOn(nineSave);
        Play.CloseTutorials();
    }

    static void EnterPub()
    {
        Play.Do("click Canvas PubButton");
        Play.CloseTutorials();
    }

    /// <summary>
    /// Shortcut to the save's currency data for the coin, gem and ticket checks.
    /// </summary>
    static CurrencyData Money => Play.Data.currency;

    [Fact]
    public void PubLocksBelowNinePlotsThenShowsTheCreaturesInARowAndGoesBack()
    {
        Play.NewGame();
        // On a new game the pub button only shows the lock popup and the mode stays FIELD.
        Assert.Contains("popupPubLock/descText: Open 9 more plots to enter the pub.", Play.Do("click Canvas PubButton", "screen"));
        Assert.Equal(UIController.UI_MODE.FIELD, UIController.instance.uiMode);
        Play.Do("key Escape");
        Assert.False(PopupManager.instance.popupPubLock.gameObject.activeSelf);

        NinePlots();
        var ui = UIController.instance;
        var areas = AreaManager.instance.GetList();
        EnterPub();
        Assert.Equal(UIController.UI_MODE.PUB, ui.uiMode);
        Assert.True(ui.pubUI.activeSelf && !ui.fieldUI.activeSelf);
        // In the pub each creature is moved under pubAreaList at local x = 2i: 0, 2, 4 and so on.
        for (int i = 0; i < 9; i++)
        {
            Assert.Same(GameController.instance.pubAreaList, areas[i].cheeze.transform.parent);
            Assert.Equal(i * 2f, areas[i].cheeze.transform.localPosition.x, 3);
        }
        Assert.Same(areas[0], ui.pubArea.area);

        // Dragging left moves on to a later creature. The list shifts by -2 × index, and the
        // focused creature is raised by 0.25.
        Play.Do("drag 500 640 200 640", "wait 1");
        int index = GameController.instance.pubAreaIndex;
        Assert.True(index > 0);
        Assert.Equal(-2f * index, GameController.instance.pubAreaList.localPosition.x, 1);
        Assert.Same(areas[index], ui.pubArea.area);
        Assert.Equal(0.25f, areas[index].cheeze.localTransform.localPosition.y, 3);
        Assert.Equal(0f, areas[0].cheeze.localTransform.localPosition.y, 3);

        // Back on the field each creature returns under its plot, 0.26 below the plot's position.
        Play.Do("click Canvas FieldButton", "wait 0.2");
        Assert.Equal(UIController.UI_MODE.FIELD, ui.uiMode);
        Assert.True(ui.fieldUI.activeSelf && !ui.pubUI.activeSelf);
        Assert.Equal(0f, Camera.main.transform.position.x, 3);
        foreach (var area in areas[..9])
        {
            Assert.Same(area.transform, area.cheeze.transform.parent);
            Assert.Equal(area.transform.position.y - 0.26f, area.cheeze.transform.position.y, 3);
        }
    }

    [Fact]
    public void CostumeShopPreviewsBuysWithCoinsOrGemsEquipsAndKeepsItAfterARestart()
    {
        NinePlots();
        // 60 coins and 40 gems: one 50-coin costume and one 40-gem costume exactly.
        SeedManager.instance.RewardCoin(60);
        SeedManager.instance.RewardGem(40);
        EnterPub();
        Play.Do($"click {Costume} SetActive true");
        var area = UIController.instance.pubArea.area;
        var production = area.GetProductAmount();
        var coinRow = Play.Get<CostumeItem>(Costume + "/items1");
        var gemRow = Play.Get<CostumeItem>(Costume + "/items3");

        // Preview checks the row and shows its buy button, and the creature's costume value reads
        // 1.
        Play.Do($"click {Costume}/items1 Preview");
        Assert.True(coinRow.itemCheck.activeSelf && coinRow.buyBtn.activeSelf);
        Assert.Equal(1, area.cheeze.costume);

        Play.Do($"click {Costume}/items1 Buy");
        Assert.Contains("popupCoin/descText: Spend coins?", Play.Do("screen"));
        Play.Do("click Canvas/PopupManager/popupCoin ButtonCallback true", $"click {Costume}/items1 Equip");
        // 60 - 50 leaves 10. Row itemsN holds code N + 1, so items1 equipped gives costume 2.
        Assert.Equal(10, Money.Coin);
        Assert.Equal(2, area.cheeze.costume);
        Assert.True(coinRow.ingBtn.activeSelf && !coinRow.buyBtn.activeSelf && !coinRow.equipBtn.activeSelf);

        // The premium costume 4 costs gems and adds a tenth to production.
        Play.Do($"click {Costume}/items3 Buy", "click Canvas/PopupManager/popupGem ButtonCallback true", $"click {Costume}/items3 Equip");
        Assert.Equal(0, Money.Gem);
        Assert.Equal(4, area.cheeze.costume);
        Assert.True(gemRow.ingBtn.activeSelf && coinRow.equipBtn.activeSelf && !coinRow.ingBtn.activeSelf);
        // Production with costume 4 is compared with 1.1 times the earlier value as printed unit
        // strings.
        Assert.Equal((production * 1.1).ToUnitString(), area.GetProductAmount().ToUnitString());

        // Short of coins, then of gems: the popups say how many are missing and nothing is bought.
        Assert.Contains("costText: 40 more needed", Play.Do($"click {Costume}/items2 Buy", "screen"));
        // Confirming while short buys nothing. ChangePart switches the panel to nametags, where
        // items3 costs 40 gems.
        Play.Do("click Canvas/PopupManager/popupCoin ButtonCallback true", $"click {Costume} ChangePart nametag");
        Assert.Contains("40 more needed", Play.Do($"click {Costume}/items3 Buy", "screen"));
        Play.Do("click Canvas/PopupManager/popupGem ButtonCallback false");
        Assert.Equal(10, Money.Coin);
        // Neither costume 3 (items2) nor nametag 4 (items3) may be owned after the short attempts.
        Assert.False(ItemManager.instance.HasItem(area.chzIndex, "costume", 3) || ItemManager.instance.HasItem(area.chzIndex, "nametag", 4));

        int chz = area.chzIndex;
        // After pause and restart, both bought costumes and the equipped costume 4 are read back
        // from the save.
        Play.Do("pause");
        Play.Restart();
        Assert.True(ItemManager.instance.HasItem(chz, "costume", 2) && ItemManager.instance.HasItem(chz, "costume", 4));
        Assert.Equal(4, CheezeManager.instance.GetCheeze(chz).costume);
    }

    static void StartMinigame(int index)
    {
        // Selects the minigame and confirms its popup, which spends one ticket.
        Play.Do($"click Canvas/pubUI/MinigamePanel SelectMinigame {index}", "click Canvas/PopupManager/popupMinigame ButtonCallback true");
    }

    /// <summary>
    /// The clear panel showing marks the end of a game.
    /// </summary>
    static bool Cleared => MinigameController.instance.clearPanel.activeSelf;

    // Throws every slot showing the requested food, or a fever item, as a player watching the screen would.
    static void ThrowMatches(Minigame_01 game)
    {
        // The four slot x positions. A slot's index here is the argument ThrowItem takes.
        var slots = new[] { -250f, -83f, 83f, 250f };
        foreach (var image in game.itemImage)
        {
            var at = image.rectTransform.anchoredPosition;
            int slot = Array.IndexOf(slots, at.x);
            // Only active images on the throw row at y -233 in one of the four slots are
            // considered.
            if (!image.gameObject.activeSelf || at.y != -233f || slot < 0) continue;
            // A fever item is thrown every time. The requested food is thrown only while the
            // request is in view.
            if (image.sprite == game.feverSprite || (game.requestItem.gameObject.activeInHierarchy && image.sprite == game.requestItem.sprite))
                Play.Do($"click {Game1} ThrowItem {slot}");
        }
    }

    [Fact]
    public void MinigameOneScoresTheRequestedFoodStunsOnAWrongOneAndPaysCoinsDoubledForGems()
    {
        NinePlots();
        SeedManager.instance.RewardGem(5);
        EnterPub();
        StartMinigame(1);
        // Five tickets before the start, four after.
        Assert.Equal(4, Money.Ticket);
        Assert.Contains("readyCountText: 3", Play.Do("screen"));
        Play.Do("wait 4.1");
        var game = (Minigame_01)MinigameController.instance.minigame;
        Assert.True(game.requestGroup.gameObject.activeSelf);

        // Throws and steps 0.1 s until level 2, failing after 300 rounds (30 s of play) with the
        // score in the message.
        for (int n = 0; game.level < 2; n++)
        {
            Assert.True(n < 300, "score " + game.score);
            ThrowMatches(game);
            Play.Do("wait 0.1");
        }
        Assert.True(game.score >= 36);
        Play.Do("wait 0.6");
        Assert.True(game.feverGroup.interactable);
        // During fever every visible item is a fever item.
        Assert.All(game.itemImage, i => Assert.True(!i.gameObject.activeSelf || i.sprite == game.feverSprite));
        // Keeps throwing until the fever group has faded out.
        for (int n = 0; game.feverGroup.alpha > 0; n++) { Assert.True(n < 300); ThrowMatches(game); Play.Do("wait 0.1"); }
        Play.Do("wait 0.2");

        // After the fever, a wrong food stuns: the request hides for three seconds and nothing scores.
        var wrong = Array.Find(game.itemImage, i => i.gameObject.activeSelf && i.rectTransform.anchoredPosition.y == -233f
            && i.sprite != game.requestItem.sprite && Array.IndexOf(game.itemSprite, i.sprite) >= 0);
        int score = game.score;
        // The slot index comes from the wrong image's x position.
        Play.Do($"click {Game1} ThrowItem {Array.IndexOf(new[] { -250f, -83f, 83f, 250f }, wrong.rectTransform.anchoredPosition.x)}", "wait 0.4");
        Assert.False(game.requestGroup.gameObject.activeSelf);
        Assert.Equal(score, game.score);
        Play.Do("wait 3");
        Assert.True(game.requestGroup.gameObject.activeSelf);

        // Waits in 5 s steps, up to 100 s, for the clear panel.
        for (int n = 0; !Cleared && n < 20; n++) Play.Do("wait 5");
        var screen = Play.Do("screen");
        Assert.Contains("clearRewardText: Reward: " + game.reward + " coins", screen);
        Assert.True(game.reward >= 3);
        int reward = game.reward * 2;
        // Doubling the reward spends the remaining 5 gems and hides the double button.
        Play.Do("click Canvas/MinigameController UseTwiceReward", "click Canvas/PopupManager/popupGem ButtonCallback true");
        Assert.Equal(reward, game.reward);
        Assert.Equal(0, Money.Gem);
        Assert.False(MinigameController.instance.clearTwiceBtn.gameObject.activeSelf);
        // Exit true asks to leave with the reward, and GiveUp there pays the doubled coins and
        // ends the game.
        Assert.Contains("Leave and take the reward?", Play.Do("click Canvas/MinigameController Exit true", "screen"));
        Play.Do("click Canvas/PopupManager/popupMinigameGiveup GiveUp");
        Assert.Equal(reward, Money.Coin);
        Assert.False(MinigameController.instance.isPlay());
    }

    // Taps the items in sight below the arrows, as a player would.
    static void TapItems(Minigame_02 game, Func<bool> done)
    {
        // Item positions are turned into screen points with the UI camera, then tapped.
        var camera = UIController.instance.uiCamera;
        for (int n = 0; !done(); n++)
        {
            Assert.True(n < 1000, "score " + game.score);
            // Takes the first active item below local y 450, or waits 0.1 s when none is. The loop
            // fails after 1000 rounds.
            var item = Array.Find(game.itemArray, i => i.gameObject.activeSelf && i.localPosition.y < 450);
            if (item == null) { Play.Do("wait 0.1"); continue; }
            var at = camera.WorldToScreenPoint(item.position);
            Play.Do($"tap {at.x} {at.y}");
        }
    }

    [Fact]
    public void MinigameTwoScoresTapsStunsOnALandingEndsAfterLevelThreeThenWantsATicket()
    {
        NinePlots();
        EnterPub();
        // Escape on the select popup closes it without spending: five tickets remain.
        Play.Do("click Canvas/pubUI/MinigamePanel SelectMinigame 2", "key Escape");
        Assert.False(PopupManager.instance.popupMinigame.gameObject.activeSelf);
        Assert.Equal(5, Money.Ticket);
        StartMinigame(2);
        Play.Do("wait 4.1");
        var game = (Minigame_02)MinigameController.instance.minigame;

        // Left untouched, the first item lands and stuns the creature.
        for (int i = 0; i < 100 && game.chz.AnimationName != "condition"; i++) Play.Do("wait 0.1");
        Assert.Equal("condition", game.chz.AnimationName);
        Assert.False(game.itemArray[0].gameObject.activeSelf);
        // Escape pauses, and Resume goes through the ready countdown, hence the 4.1 s wait.
        Play.Do("key Escape");
        Assert.True(MinigameController.instance.pausePanel.activeSelf);
        Play.Do("click Canvas/MinigameController Resume");
        Assert.True(MinigameController.instance.readyPanel.activeSelf);
        Play.Do("wait 4.1");

        // Paused with an item in the air, the item stays where it is.
        var item = game.itemArray[0];
        // Waits for the first item to show, lets it move 0.3 s, then pauses. Its position must not
        // change over the next second.
        for (int i = 0; i < 100 && !item.gameObject.activeSelf; i++) Play.Do("wait 0.1");
        Play.Do("wait 0.3", "key Escape");
        var at = item.localPosition;
        Play.Do("wait 1");
        Assert.Equal(at, item.localPosition);
        Play.Do("click Canvas/MinigameController Resume", "wait 4.1");

        TapItems(game, () => game.level == 2);
        Play.Do("wait 0.6");
        Assert.True(game.feverGroup.interactable);
        TapItems(game, () => Cleared);
        // The game cleared at level 4 with time left, so it ended after level three and not on the
        // timer.
        Assert.True(game.level == 4 && game.timer > 0, $"score {game.score} timer {game.timer}");
        Assert.Contains("Reward: 9 coins", Play.Do("wait 2.5", "screen"));
        // Leaving with the reward pays the 9 coins.
        Play.Do("click Canvas/MinigameController Exit true", "click Canvas/PopupManager/popupMinigameGiveup GiveUp");
        Assert.Equal(9, Money.Coin);

        // Giving up pays nothing; the last tickets spent, the prompt gives way to the ticket popup.
        Assert.Contains("Give up this game?", Play.Do("click Canvas/pubUI/MinigamePanel SelectMinigame 1",
            "click Canvas/PopupManager/popupMinigame ButtonCallback true", "click Canvas/MinigameController Exit false", "screen"));
        Play.Do("click Canvas/PopupManager/popupMinigameGiveup GiveUp");
        // Tickets go 5, 4 after game 2, 3 after this give-up, then 0 after three more spends.
        for (int i = 0; i < 3; i++) SpendTicket();
        Assert.Equal(9, Money.Coin);
        Assert.Equal(0, Money.Ticket);
        // With no tickets, selecting a game opens the ticket popup instead of the start prompt and
        // nothing starts.
        Play.Do("click Canvas/pubUI/MinigamePanel SelectMinigame 2");
        Assert.True(PopupManager.instance.popupTicket.activeSelf);
        Assert.False(PopupManager.instance.popupMinigame.gameObject.activeSelf);
        Assert.False(MinigameController.instance.isPlay());
    }

    /// <summary>
    /// Starts game 1 and gives it up at once: one ticket spent, nothing paid.
    /// </summary>
    static void SpendTicket()
    {
        StartMinigame(1);
        Play.Do("click Canvas/MinigameController Exit false", "click Canvas/PopupManager/popupMinigameGiveup GiveUp");
    }

    // Time away as the resume path measures it: the save's time stamp moved back.
    static void Away(int seconds)
    {
        Play.Do("pause");
        // Moves the saved start time back by seconds × 10,000,000 ticks while paused, so resume
        // counts that time as away.
        SecurePlayerPrefs.SetLong("initTicks", SecurePlayerPrefs.GetLong("initTicks", 0) - seconds * TimeSpan.TicksPerSecond);
        Play.Do("resume");
    }

    [Fact]
    public void TicketsRechargeEveryFiveMinutesUpToFiveAlsoWhileAwayAndSellForGems()
    {
        NinePlots();
        EnterPub();
        // 5 to 4. After 295 s the timer shows "00:0" and a few seconds, and 6 s later the ticket
        // is back.
        SpendTicket();
        Play.Do("wait 295");
        Assert.Equal(4, Money.Ticket);
        Assert.Contains("subText: Next ticket in 00:0", Play.Do("screen"));
        Play.Do("wait 6");
        Assert.Equal(5, Money.Ticket);
        Assert.DoesNotContain("Next ticket", Play.Do("screen"));

        // 650 s away: the running five minutes end, then one more ticket per 300 s.
        for (int i = 0; i < 3; i++) SpendTicket();
        int timer = Money.ticketChargeTimer;
        // With timer 300, 650 s away ends it at 300 s and one more ticket comes at 600 s. That
        // gives 4, and 50 s into the next period leaves 300 - 50 = 250.
        Away(650);
        Assert.Equal(4, Money.Ticket);
        Assert.Equal(300 - (650 - timer) % 300, Money.ticketChargeTimer);
        // 5000 s away stops at five tickets, with the timer back at a full 300.
        Away(5000);
        Assert.Equal(5, Money.Ticket);
        Assert.Equal(300, Money.ticketChargeTimer);

        SeedManager.instance.RewardGem(30);
        var shop = Play.Do("click Canvas/PopupManager/popupTicketShop SetActive true", "screen");
        Assert.Contains("items1/titleText: 11 tickets", shop);
        Assert.Contains("items1/descText: +10% bonus", shop);
        // That pack costs all 30 gems and gives 11 tickets: 5 + 11 = 16.
        Assert.Contains("positiveText_iOS: 30", Play.Do("click Canvas/PopupManager/popupTicketShop ButtonCallback 2", "screen"));
        Play.Do("click Canvas/PopupManager/popupGem ButtonCallback true");
        Assert.Equal(16, Money.Ticket);
        Assert.Equal(0, Money.Gem);
        // With no gems left, the other pack's popup asks for 15 more and declining leaves the
        // tickets at 16.
        Assert.Contains("15 more needed", Play.Do("click Canvas/PopupManager/popupTicketShop ButtonCallback 1", "screen"));
        Play.Do("click Canvas/PopupManager/popupGem ButtonCallback false");
        Assert.Equal(16, Money.Ticket);
    }
}
