/*
 * Checks the field through the command driver: the new-game layout, basket pay and the tap delay,
 * production until care runs out, buying plots and naming creatures, opening rows, camera drags
 * with the navigation buttons, creature talk, and the back key. OpenFirstPlot and OpenPlot are
 * public builders for a new game with plot 0 and for buying a further plot. Engine.FrameTime is
 * changed only inside a try/finally, so the 1/30 s frame is restored for later tests.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class FieldTests
{
    public const string GetCheeze = "Canvas/PopupManager/popupGetCheeze";

    /// <summary>
    /// n basket taps, each paid 10 seeds when it lands.
    /// </summary>
    public static string[] Taps(int n) => Enumerable.Repeat("click SeedManager CollectSeed", n).ToArray();

    /// <summary>A new game with plot 0 bought by basket taps, its creature kept unnamed, back on the field.</summary>
    public static Area OpenFirstPlot()
    {
        Play.NewGame();
        Play.Do(Taps(10));
        // The tutorial is closed at the two points where one appears during the first purchase;
        // the name prompt is skipped.
        Play.Do("wait 1", "tap 120 595", $"click {GetCheeze} ButtonCallback true", "wait 7",
            "click Canvas/TutorialManager CloseTutorial", $"click {GetCheeze} ButtonCallback true",
            "click Canvas/TutorialManager CloseTutorial", "key Escape", "wait 1");
        return AreaManager.instance.GetArea(0);
    }

    /// <summary>Buys the next plot at screen point (x, y) with seeds already in hand; ends on the field.</summary>
    public static void OpenPlot(int x, int y) =>
        Play.Do($"tap {x} {y}", $"click {GetCheeze} ButtonCallback true", "wait 7", $"click {GetCheeze} ButtonCallback true", "key Escape", "wait 1");

    static Vector3 CameraPosition => Engine.Find("Main Camera").transform.position;

    [Fact]
    public void StartNewGameThenTheSavedOne()
    {
        Play.NewGame();
        var areas = AreaManager.instance.GetList();
        // 42 plot slots and 39 creatures, all slots empty at the start.
        Assert.Equal(42, areas.Length);
        Assert.Equal(39, Engine.Find("CheezeManager").transform.childCount);
        Assert.All(areas, a => Assert.True(a.IsEmpty()));
        // The slot key sits 0.26 units below plot 0.
        Assert.Equal(areas[0].transform.position + new Vector3(0, -0.26f), AreaManager.instance.slotKey.transform.position);

        Play.Do(Taps(10));
        Play.Do("wait 1", "tap 120 595", $"click {GetCheeze} ButtonCallback true", "wait 7", $"click {GetCheeze} ButtonCallback false",
            $"type {GetCheeze}/smallPanel/inputPanel/inputField Nibbles", $"click {GetCheeze} ButtonCallback true",
            $"click {GetCheeze} ButtonCallback true", "pause");
        int chz = Play.Data.area.GetCheezeIndex(0);
        Play.Restart();
        var area = AreaManager.instance.GetArea(0);
        Assert.Equal(1, AreaManager.instance.openArea);
        // The reloaded plot holds the same creature object the manager has for the saved index.
        Assert.Same(CheezeManager.instance.GetCheeze(chz), area.cheeze);
        Assert.Contains("AreaManager/areaBack/area_1/nameText: Nibbles", Play.Do("screen"));
        Assert.True(AreaManager.instance.GetArea(1).IsEmpty());
    }

    [Fact]
    public void BasketPaysOnLandingAndIgnoresTapsInsideTouchDelay()
    {
        Play.NewGame();
        Play.Do("click SeedManager CollectSeed");
        // Nothing is paid until the seed lands.
        Assert.Equal(0, Play.Data.currency.Seed.ToRawValue());
        Play.Do("wait 1");
        Assert.Equal(10, Play.Data.currency.Seed.ToRawValue(), 3);

        // A device at 60 frames a second: a tap every two frames comes 0.033 s after the last, inside 0.04 s.
        Engine.FrameTime = 1f / 60f;
        try { Play.Do(Taps(10).Append("wait 1").ToArray()); }
        finally { Engine.FrameTime = 1f / 30f; }
        Assert.Equal(60, Play.Data.currency.Seed.ToRawValue(), 3);
    }

    [Fact]
    public void PlotsProduceUntilCareRunsOutThenNeedCare()
    {
        var area = OpenFirstPlot();
        var seeds = Play.Data.currency.Seed.ToRawValue();
        float care = area.cheeze.careTick;
        Play.Do("wait 3");
        // Plot 0 pays 10 seeds a second: 3 s gives 30.
        Assert.Equal(seeds + 30, Play.Data.currency.Seed.ToRawValue(), 0);
        Assert.Equal(care - 3, area.cheeze.careTick, 1);
        Assert.Equal(Cheeze.STATUS_TYPE.FIELD, area.cheeze.status);

        // 3 + (care − 2) s is one second past the end of care.
        Play.Do($"wait {care - 2}");
        Assert.Equal(Cheeze.STATUS_TYPE.CARE, area.cheeze.status);
        seeds = Play.Data.currency.Seed.ToRawValue();
        Play.Do("wait 2");
        // A creature waiting for care produces nothing.
        Assert.Equal(seeds, Play.Data.currency.Seed.ToRawValue());
    }

    [Fact]
    public void OpenPlotPaysSeedsBringsARandomCreatureAndChecksItsName()
    {
        Play.NewGame();
        // 9 taps give 90 seeds, 10 short of the first plot.
        Play.Do(Taps(9));
        Play.Do("wait 1", "tap 120 595", "wait 0.1");
        Assert.Contains("beforePanel/bigCostText: 100", Play.Do("screen"));
        Assert.False(Play.Get<PopupGetCheeze>(GetCheeze).bigPButton.interactable);
        // With seeds short, confirming buys nothing.
        Play.Do($"click {GetCheeze} ButtonCallback true");
        Assert.Equal(0, AreaManager.instance.openArea);
        Assert.Equal(90, Play.Data.currency.Seed.ToRawValue());

        Play.Do(Taps(1));
        Play.Do("wait 1", "tap 120 595", $"click {GetCheeze} ButtonCallback true");
        Assert.Equal(0, Play.Data.currency.Seed.ToRawValue());
        Assert.Equal(1, AreaManager.instance.openArea);
        int chz = Play.Data.area.GetCheezeIndex(0);
        // One of the 39 creatures, indexes 0 to 38.
        Assert.InRange(chz, 0, 38);
        // The default name key is the index + 1 in three digits: index 8 gives chz_009.
        Assert.Contains($"bigPanel/titleText: chz_{chz + 1:D3}_defaultname has arrived!", Play.Do("wait 7", "screen"));

        string input = $"type {GetCheeze}/smallPanel/inputPanel/inputField ";
        Play.Do("click Canvas/TutorialManager CloseTutorial", $"click {GetCheeze} ButtonCallback false");
        foreach (var bad in new[] { "", "Big Cheese" })
            Assert.Contains("smallInformDescText: That name cannot be used.", Play.Do(input + bad, $"click {GetCheeze} ButtonCallback true", "screen"));
        // A valid name first asks for confirmation, answered on the next line.
        Assert.Contains("Rename chz_", Play.Do(input + "Nibbles", $"click {GetCheeze} ButtonCallback true", "screen"));
        Play.Do($"click {GetCheeze} ButtonCallback true");
        Assert.Equal("Nibbles", AreaManager.instance.GetArea(0).nameText.text);
        Assert.False(Engine.Find(GetCheeze).activeSelf);

        // The next plot draws another creature.
        Play.Data.currency.AddSeed(Unit.Parse(822));
        Play.Do("click Canvas/TutorialManager CloseTutorial", "key Escape", "wait 1");
        OpenPlot(360, 595);
        Assert.Equal(2, AreaManager.instance.openArea);
        // The second plot draws a different creature from the first.
        Assert.NotEqual(chz, Play.Data.area.GetCheezeIndex(1));
    }

    [Fact]
    public void NextRowOpensForGemsOnlyWhenTheOpenRowsAreFull()
    {
        var popup = "Canvas/PopupManager/popupLineOpen";
        OpenFirstPlot();
        Play.Data.currency.AddSeed(Unit.Parse(822 + 13700));
        Play.Data.currency.AddGem(10);
        // The next row waits until the open row is full: two more plots.
        Assert.Contains("descText: Open 2 more plots first.", Play.Do("click GameController LineOpen", "screen"));
        Play.Do($"click {popup} ButtonCallback true");
        // Confirming while the row is not full opens nothing.
        Assert.Equal(1, AreaManager.instance.openHeight);

        OpenPlot(360, 595);
        OpenPlot(600, 595);
        Play.Do("tap 120 915");
        // Plot 3 is in the closed row, so tapping it opens no popup.
        Assert.False(PopupManager.instance.isPopup());

        Assert.Contains("costTextGroup/costText: 30", Play.Do("click GameController LineOpen", "screen"));
        // 10 gems against a 30-gem row: 20 short.
        Assert.Contains("20 more needed", Play.Do($"click {popup} ButtonCallback true", "screen"));
        Assert.Equal(1, AreaManager.instance.openHeight);

        Play.Data.currency.AddGem(20);
        Play.Do($"click Canvas/PopupManager/popupGem ButtonCallback false", "click GameController LineOpen", $"click {popup} ButtonCallback true");
        Assert.Equal(2, AreaManager.instance.openHeight);
        // Gems brought to exactly 30, all spent on the row.
        Assert.Equal(0, Play.Data.currency.Gem);
        Assert.Equal(9.6f, GameController.instance.scrollLimit, 3);
        // The first plot of the new row costs 464.00a.
        Assert.Contains("bigCostText: 464.00a", Play.Do("wait 1", "tap 120 915", "screen"));
    }

    [Fact]
    public void DragScrollsWithinLimitsAndSideButtonsFindTheirCreature()
    {
        OpenFirstPlot();
        Play.Do("drag 360 400 360 900", "wait 1");
        // A downward drag stops the camera at 3.2 and an upward one at 6.4, with one row open.
        Assert.Equal(3.2f, CameraPosition.y, 2);
        Play.Do("drag 360 900 360 200", "wait 1");
        Assert.Equal(6.4f, CameraPosition.y, 2);

        // Kept cared for until the quest courier comes at 60 s (the care button: PetModeTests).
        Play.Do("wait 40", "tap 120 595", "wait 1");
        Play.Do(Enumerable.Repeat("tap 360 712", 10).Append("key Escape").Append("wait 20").ToArray());
        Assert.True(Play.Get<Navigation>("Canvas/fieldUI/Navigation").questButton.gameObject.activeSelf);
        // After dragging away, the quest button moves the camera back to the plot the courier is
        // at.
        Play.Do("drag 360 400 360 900", "wait 1", "click Canvas/fieldUI/Navigation QuestNavigate", "wait 1");
        Assert.Equal(5.95f, CameraPosition.y, 0.4f);
        Assert.Contains("popups: popupQuest", Play.Do("tap 120 595", "screen"));

        // Declining the quest and waiting 17 s brings the reward courier, which the reward button
        // finds the same way.
        Play.Do("click Canvas/PopupManager/popupQuest ButtonCallback false", "wait 17");
        Assert.True(Play.Get<Navigation>("Canvas/fieldUI/Navigation").rewardButton.gameObject.activeSelf);
        Play.Do("drag 360 400 360 900", "wait 1", "click Canvas/fieldUI/Navigation RewardNavigate", "wait 1");
        Assert.Equal(5.95f, CameraPosition.y, 0.4f);
        Assert.Contains("popups: popupBonus", Play.Do("tap 120 595", "screen"));
    }

    [Fact]
    public void CreaturesInViewTalk()
    {
        var area = OpenFirstPlot();
        Assert.False(area.talkGroup.gameObject.activeSelf);
        // Waits until 61 s of game time.
        Play.Do($"wait {61 - Time.time}");
        Assert.True(area.talkGroup.gameObject.activeSelf);
        Assert.Matches(@"talkText: chz_(009|000)_talk_0\d", Play.Do("screen"));
        // The talk bubble hides within 11 s.
        Play.Do("wait 11");
        Assert.False(area.talkGroup.gameObject.activeSelf);
    }

    [Fact]
    public void EscapeOnTheFieldAsksToExit()
    {
        Play.NewGame();
        var exit = Engine.Find("AdController/popupExit");
        // Each Escape toggles the exit popup, over three rounds.
        for (int round = 0; round < 3; round++)
        {
            Play.Do("key Escape");
            Assert.True(exit.activeSelf);
            Play.Do("key Escape");
            Assert.False(exit.activeSelf);
        }

        // An open menu or popup takes the key first.
        Play.Do("click Canvas/fieldUI/Menu ChangeMenu 0", "click Canvas/TutorialManager CloseTutorial", "key Escape");
        Assert.False(UIController.instance.IsMenu());
        Play.Do("click GameController LineOpen", "key Escape");
        Assert.False(PopupManager.instance.isPopup());
        Assert.False(exit.activeSelf);
    }
}
