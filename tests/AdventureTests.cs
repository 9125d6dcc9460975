/*
 * Tests the adventure mode: picking up to three idle creatures, the 60-second run of stages, the
 * gem skip, catching up after time away, and the result boxes with the leaderboard score.
 * FourPlots builds a four-plot game once through the game's own screens, copies the saved prefs to
 * a temp file in the static fourSave, and each later call restarts from that copy with
 * Play.RestartOn. Send opens page 1, taps the chosen plots and starts the run. Adv always reads
 * the manager's current adventure, so checks after a command see its new state. HpUpTo gives the
 * seed reward expected for the stages cleared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SA.CrossPlatform.GameServices;
using UnityEngine;
using Xunit;

public class AdventureTests
{
    /// <summary>
    /// Panels of page 1: the pick, the running adventure and the result.
    /// </summary>
    const string Pick = "Canvas/MenuAdventure/pickPanel", Ing = "Canvas/MenuAdventure/ingPanel", Result = "Canvas/MenuAdventure/resultPanel";
    const string GemYes = "click Canvas/PopupManager/popupGem ButtonCallback true";
    /// <summary>
    /// Null until the first FourPlots call, then shared by every test in the class.
    /// </summary>
    static string fourSave;

    // Four plots filled by the game's own flow (the seeds and gems given through SeedManager), kept to start each test from.
    static void FourPlots()
    {
        Play.NewGame();
        string prefs = Path.Combine(Application.persistentDataPath, "prefs.json");
        if (fourSave == null)
        {
            // The four plot prices (FieldTests shows 100, 822, 13700 and 464.00a), and the gems
            // for one row.
            SeedManager.instance.RewardSeed(Unit.Parse(100 + 822 + 13700 + 464000));
            SeedManager.instance.RewardGem(Const.LineOpenCost);
            for (int i = 0; i < 4; i++)
            {
                // Plot 3 starts the second row, so that row is opened first.
                if (i == 3)
                    Play.Do("click GameController LineOpen", "click Canvas/PopupManager/popupLineOpen ButtonCallback true");
                Play.Do(Tap(i), "click Canvas/PopupManager/popupGetCheeze ButtonCallback true",
                    "wait 7", "click Canvas/PopupManager/popupGetCheeze ButtonCallback true");
                Play.CloseTutorials();
                Play.Do("key Escape", "wait 0.5");
            }
            // The pause writes prefs.json, which is copied before anything else changes it.
            Play.Do("pause");
            fourSave = Path.GetTempFileName();
            File.Copy(prefs, fourSave, true);
        }
        // Every call, including the first, resumes from the copied save, so each test starts from
        // the same four plots.
        Play.RestartOn(fourSave);
        Play.CloseTutorials();
        // All four creatures start free to be picked.
        Assert.All(Enumerable.Range(0, 4), i => Assert.True(Plot(i).IsFree()));
    }

    /// <summary>
    /// Three plots per row, 240 pixels apart across and 320 down; plot 4 is at 360 915.
    /// </summary>
    static string Tap(int plot) => $"tap {120 + 240 * (plot % 3)} {595 + 320 * (plot / 3)}";

    static Area Plot(int i) => AreaManager.instance.GetArea(i);

    static AdventureData Adv => AdventureManager.instance.GetAdventure();

    /// <summary>
    /// Visible counting its parents, not just its own active flag.
    /// </summary>
    static bool Shown(string path) => Engine.Find(path).activeInHierarchy;

    static void Send(params int[] plots)
    {
        Play.Do("click Canvas/fieldUI/Menu ChangeMenu 1");
        Play.CloseTutorials();
        Play.Do(plots.Select(Tap).Append($"click {Pick} ButtonCallback").ToArray());
        Play.CloseTutorials();
    }

    // The app left for some seconds: the stamp the pause saved is moved back by that much before resuming.
    static void Away(double seconds)
    {
        Play.Do("pause");
        // Sets the stamp from the current clock rather than shifting the saved one; seconds × 1e7
        // ticks, so 20 s is 200,000,000.
        SecurePlayerPrefs.SetLong("initTicks", DateTime.UtcNow.Ticks - (long)(seconds * 1e7));
        Play.Do("resume");
    }

    /// <summary>
    /// Sums the HP of stages 1 to stage − 1, the ones already cleared. HpUpTo(1) is zero.
    /// </summary>
    static Unit HpUpTo(int stage)
    {
        var sum = Unit.zero;
        for (int s = 1; s < stage; s++) sum += LevelData.Instance.GetAdventureEnemyData(s).Hp;
        return sum;
    }

    [Fact]
    public void PickUpToThreeIdleCreaturesAndSendThem()
    {
        FourPlots();
        Play.Do("click Canvas/fieldUI/Menu ChangeMenu 1");
        Play.CloseTutorials();
        Assert.True(Shown(Pick));
        // With nothing picked, the send button does not start a run.
        Play.Do($"click {Pick} ButtonCallback");
        Assert.Equal(AdventureData.STATE.NONE, Adv.state);
        Assert.True(Shown(Pick));

        // The fourth tap is ignored because three are already picked.
        Play.Do(Tap(0), Tap(1), Tap(2), Tap(3));
        Assert.Equal(new[] { true, true, true, false }, Enumerable.Range(0, 4).Select(i => Plot(i).advPick.activeSelf));
        var sum = Plot(0).GetProductAmount(0) + Plot(1).GetProductAmount(0) + Plot(2).GetProductAmount(0);
        Assert.Contains($"pdText: Party production {sum.ToUnitString()} / Field production", Play.Do("screen"));
        // Tapping a picked plot unpicks it, which frees a place for plot 3.
        Play.Do(Tap(1), Tap(3));
        Assert.Equal(new[] { true, false, true, true }, Enumerable.Range(0, 4).Select(i => Plot(i).advPick.activeSelf));

        // A picked creature whose care runs out drops from the picks, freeing its place.
        Plot(0).cheeze.careTick = 0.05f;
        Play.Do("wait 0.2", Tap(1));
        Assert.Equal(new[] { false, true, true, true }, Enumerable.Range(0, 4).Select(i => Plot(i).advPick.activeSelf));
        sum = Plot(1).GetProductAmount(0) + Plot(2).GetProductAmount(0) + Plot(3).GetProductAmount(0);
        Assert.Contains($"pdText: Party production {sum.ToUnitString()} / Field production", Play.Do("screen"));

        var output = Play.Do($"click {Pick} ButtonCallback", "screen");
        Assert.Equal(AdventureData.STATE.ING, Adv.state);
        // Only the three picked plots go; plot 0, out of care, stays home.
        Assert.Equal(new List<int> { 1, 2, 3 }, Adv.areaList);
        Assert.Equal(new[] { Cheeze.STATUS_TYPE.CARE, Cheeze.STATUS_TYPE.ADVENTURE, Cheeze.STATUS_TYPE.ADVENTURE, Cheeze.STATUS_TYPE.ADVENTURE },
            Enumerable.Range(0, 4).Select(i => Plot(i).cheeze.status));
        Assert.False(Shown(Pick));
        Assert.Contains("ingPanel/stageText: Stage 1", output);
        // FindArea returns the run that a plot's creature is on, or null.
        Assert.Same(Adv, AdventureManager.instance.FindArea(Plot(2)));
        Assert.Null(AdventureManager.instance.FindArea(Plot(0)));

        // Back on the field, a tap on a creature away opens its run again.
        Play.Do("click Canvas/fieldUI/Menu ChangeMenu -1");
        Assert.False(Shown(Ing));
        Play.Do(Tap(1));
        Assert.True(Shown(Ing));
    }

    [Fact]
    public void TheRunClearsStagesByStrikesAndTapsFeverAndHelperThenEndsAtSixtySeconds()
    {
        FourPlots();
        Send(0);
        var ing = Play.Get<MenuAdventureIng>(Ing);
        // Backs out the time already played, so the check below measures the whole run.
        float start = Time.time - Adv.playTime;
        bool fever = false;
        string helped = null;
        // Each loop click strikes once. Fever counts as seen when any buff has time left; the
        // helper is called the first time its icon is enabled, and that screen is kept for the
        // attack check.
        while (Adv.state == AdventureData.STATE.ING)
        {
            int stage = Adv.stage;
            Play.Do($"click {Ing} ButtonCallback");
            fever |= Adv.buff.Any(b => b.effectTick > 0);
            if (ing.helpIcon.interactable && helped == null)
                helped = Play.Do($"click {Ing} ActiveHelper", "wait 1.5", "screen");
        }
        // The run ends at 60 s of game time, ±0.1 s.
        Assert.InRange(Time.time - start, 59.9f, 60.1f);
        Assert.Contains($"ingPanel/rewardSeedText: {Adv.rewardSeed.ToUnitString()}", Play.Do("screen"));
        Assert.True(Adv.stage > 10);
        // The seed reward equals the HP of every stage cleared.
        Assert.Equal(HpUpTo(Adv.stage).ToUnitString(), Adv.rewardSeed.ToUnitString());
        Assert.True(fever);
        // While helping, the party attack is the run's production plus that of one of the three
        // creatures left home.
        Assert.Contains(Enumerable.Range(1, 3).Select(i => $"chzAtkText: Party attack {(Adv.chzProduct + Plot(i).GetProductAmount(0)).ToUnitString()}"),
            text => helped.Contains(text));

        // The result panel opens a short time after the run ends.
        var output = Play.Do("wait 2.5", "screen");
        Assert.True(Shown(Result));
        Assert.Contains("resultPanel/titleText: Welcome back!", output);
        Assert.Contains($"resultPanel/lastStageText: Last stage: {Adv.stage}", output);
    }

    [Fact]
    public void GemSkipNeedsTenGemsAndEndsTheRunAndTimeAwayIsCaughtUp()
    {
        FourPlots();
        Send(0, 1);
        Play.Do("wait 5");
        // With 0 gems, the skip asks for its full cost.
        var output = Play.Do($"click {Ing} UseSkipAdventure", "screen");
        Assert.Contains($"costText_iOS: {Const.AdventureSkipCost} more needed", output);
        Play.Do("click Canvas/PopupManager/popupGem ButtonCallback false");
        Assert.Equal(AdventureData.STATE.ING, Adv.state);

        Play.Do("pause");
        Play.Restart();
        Assert.Equal(AdventureData.STATE.ING, Adv.state);
        // The run and its members are restored from the save.
        Assert.Equal(new List<int> { 0, 1 }, Adv.areaList);
        Assert.Equal(Cheeze.STATUS_TYPE.ADVENTURE, Plot(1).cheeze.status);
        float played = Adv.playTime;
        int stage = Adv.stage;
        Away(20);
        // The 20 s away is played as run time, with up to 0.5 s extra for the resume.
        Assert.InRange(Adv.playTime - played, 20f, 20.5f);
        Assert.True(Adv.stage > stage);
        Assert.Equal(HpUpTo(Adv.stage).ToUnitString(), Adv.rewardSeed.ToUnitString());

        // Gives the cost plus 5, so paying it leaves exactly 5.
        SeedManager.instance.RewardGem(Const.AdventureSkipCost + 5);
        Play.Do("click Canvas/fieldUI/Menu ChangeMenu 1");
        Play.CloseTutorials();
        Play.Do($"click {Ing} UseSkipAdventure", GemYes);
        Assert.Equal(AdventureData.STATE.END, Adv.state);
        // Skipping jumps play time to the full run length.
        Assert.Equal(Const.AdventureTime, Adv.playTime);
        Assert.Equal(5, Play.Data.currency.Gem);
        Play.Do("wait 2.5");
        Assert.True(Shown(Result));
    }

    /// <summary>
    /// The seed multiplier of a reward, or 0 for a reward that pays no seeds.
    /// </summary>
    static int SeedTimes(Enums.AdventureReward r) =>
        r == Enums.AdventureReward.SEED_1 ? Const.SeedReward1 : r == Enums.AdventureReward.SEED_2 ? Const.SeedReward2 : r == Enums.AdventureReward.SEED_3 ? Const.SeedReward3 : 0;

    /// <summary>
    /// Gems from the GEM rewards, a fixed amount each.
    /// </summary>
    static int Gems(IEnumerable<Enums.AdventureReward> rs) => rs.Count(r => r == Enums.AdventureReward.GEM) * Const.AdventureRewardGemAmount;

    [Fact]
    public void ResultBoxesPayTheCreaturesComeHomeAndTheScoreIsSent()
    {
        FourPlots();
        UM_LeaderboardsClient.BestScores.Clear();
        Send(0, 1, 2);
        Play.Do("click Canvas/fieldUI/Menu ChangeMenu -1");
        // Away longer than a whole run, so the run has ended by the time the game resumes.
        Away(Const.AdventureTime + 10);
        Assert.Equal(AdventureData.STATE.END, Adv.state);
        Play.Do("wait 0.2");
        // A finished run lights the adventure badge on the menu.
        Assert.True(UIController.instance.menuController.badgeAdventure.activeSelf);

        Play.Do("click Canvas/fieldUI/Menu ChangeMenu 1");
        Play.CloseTutorials();
        Assert.Contains("resultPanel/titleText: Welcome back!", Play.Do("screen"));
        Play.Do($"click {Result} ShowReward", "wait 1.5");
        var seeds = Play.Data.currency.Seed;
        int gems = Play.Data.currency.Gem, stage = Adv.stage;
        var reward = Adv.rewardSeed;
        Play.Do($"click {Result} OpenBox 0", $"click {Result} OpenBox 4");
        // Two boxes opened, so the run is still waiting for the third.
        Assert.Equal(AdventureData.STATE.END, Adv.state);
        Play.Do($"click {Result} OpenBox 8", "wait 4");

        var items = Adv.rewardItem;
        // The test treats items 0, 3 and 6 as paid by the three opened boxes, one per creature.
        // Items are grouped three per plot (see i / 3 below).
        var chosen = new[] { items[0], items[3], items[6] };
        var others = items.Where((r, i) => i % 3 != 0).ToArray();
        Assert.Equal(AdventureData.STATE.NONE, Adv.state);
        Assert.All(new[] { 0, 1, 2 }, i => Assert.NotEqual(Cheeze.STATUS_TYPE.ADVENTURE, Plot(i).cheeze.status));
        Assert.Equal(stage, UM_LeaderboardsClient.BestScores[Const.LeaderboardId()]);
        // The base reward is paid once, and each chosen seed reward adds its multiple: with SEED_1
        // and two other rewards, seeds grow by reward × (1 + SeedReward1).
        Assert.Equal((seeds + reward * (1 + chosen.Sum(SeedTimes))).ToUnitString(), Play.Data.currency.Seed.ToUnitString());
        Assert.Equal(gems + Gems(chosen), Play.Data.currency.Gem);
        // The first plot's creature, still in its default house, brings a house home.
        Assert.Equal(Enums.AdventureReward.ITEM_HOUSE, items[0]);
        Assert.True(ItemManager.instance.HasItem(Plot(0).chzIndex, "house", 1));
        Assert.Equal(1, Plot(0).cheeze.house);
        Assert.Contains("resultPanel/titleText: Get your rewards", Play.Do("screen"));

        // The extra bonus opens the other boxes for gems: refused when short, then paid.
        Play.Data.currency.RemoveGem(Play.Data.currency.Gem);
        Assert.Contains($"costText_iOS: {Const.AdventureOpenCost} more needed", Play.Do($"click {Result} UseExtraBonus", "screen"));
        Play.Do("click Canvas/PopupManager/popupGem ButtonCallback false");
        SeedManager.instance.RewardGem(Const.AdventureOpenCost);
        seeds = Play.Data.currency.Seed;
        // Artifact counts before the extra bonus, in enum order.
        var artifacts = Enum.GetValues<Enums.Artifact>().Select(a => Play.Data.artifact.Get(a).count).ToArray();
        var output = Play.Do($"click {Result} UseExtraBonus", GemYes, "wait 3", "screen");
        Assert.Contains("resultPanel/titleText: The adventure is over", output);
        Assert.Equal((seeds + reward * others.Sum(SeedTimes)).ToUnitString(), Play.Data.currency.Seed.ToUnitString());
        Assert.Equal(Gems(others), Play.Data.currency.Gem);
        // Artifact number a is reward value a + 9, so each artifact count grows by the matching
        // rewards among the other boxes.
        Assert.Equal(artifacts.Select((n, a) => n + others.Count(r => r == (Enums.AdventureReward)(a + 9))),
            Enum.GetValues<Enums.Artifact>().Select(a => Play.Data.artifact.Get(a).count));
        var parts = new Dictionary<Enums.AdventureReward, string> { [Enums.AdventureReward.ITEM_NAMETAG] = "nametag",
            [Enums.AdventureReward.ITEM_HOUSE] = "house", [Enums.AdventureReward.ITEM_FLOOR] = "floor", [Enums.AdventureReward.ITEM_DECO] = "deco" };
        for (int i = 0; i < 9; i++)
            if (parts.TryGetValue(items[i], out var part))
                Assert.True(ItemManager.instance.HasItem(Plot(i / 3).chzIndex, part, 1));

        // Closing the page and opening it again starts a new pick; the creatures home but run down on care can't go.
        Play.Do("click Canvas/fieldUI/Menu ChangeMenu 1", "click Canvas/fieldUI/Menu ChangeMenu 1");
        Assert.True(Shown(Pick));
        Assert.Equal(Cheeze.STATUS_TYPE.CARE, Plot(0).cheeze.status);
        Play.Do(Tap(0));
        // A creature out of care cannot be picked.
        Assert.False(Plot(0).advPick.activeSelf);
    }
}
