/*
 * Covers pet mode, the zoomed-in view of one plot's creature. Tests open plots through FieldTests
 * helpers, tap a creature to zoom in and step between plots with GameController commands. They
 * check camera size and position, the focused area and the petUI panels. They also test petting,
 * which refills careTick, curing a creature in CARE status with the matching button, and spending
 * seeds on levels and gems on a name. Camera is looked up again on every read.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PetModeTests
{
    const string Pet = "tap 360 712";  // the focused creature, once zoomed in

    static Camera Camera => Engine.Find("Main Camera").GetComponent<Camera>();

    [Fact]
    public void TapACreatureZoomsInStepsThroughCreaturesAndEscapeZoomsOut()
    {
        // OpenFirstPlot returns the plot it filled. After the seeds are added, OpenPlot fills the
        // second plot at (360, 595).
        var first = FieldTests.OpenFirstPlot();
        Play.Data.currency.AddSeed(Unit.Parse(822));
        FieldTests.OpenPlot(360, 595);
        var second = AreaManager.instance.GetArea(1);
        Assert.Equal(UIController.UI_MODE.FIELD, UIController.instance.uiMode);

        // Tapping the first creature switches to PET mode with that plot focused.
        Play.Do("tap 120 595", "wait 1");
        Assert.Equal(UIController.UI_MODE.PET, UIController.instance.uiMode);
        Assert.Same(first, UIController.instance.focusArea);
        Assert.True(UIController.instance.petUI.activeSelf);
        // The field size 6.4 divided by 3 is the zoomed size, within 3 decimals.
        Assert.Equal(6.4f / 3f, Camera.orthographicSize, 3);
        Assert.Equal((Vector2)first.transform.position, (Vector2)Camera.transform.position);

        // PrevArea on the first plot keeps it focused, and NextArea on the last plot keeps that
        // one. Stepping stops at the ends and does not wrap.
        Play.Do("click GameController PrevArea", "wait 1");
        Assert.Same(first, UIController.instance.focusArea);
        Play.Do("click GameController NextArea", "wait 1");
        Assert.Same(second, UIController.instance.focusArea);
        Assert.Equal((Vector2)second.transform.position, (Vector2)Camera.transform.position);
        Assert.Contains($"PetModeCare/descText: {second.cheeze.GetName()} is in good shape.", Play.Do("screen"));
        Play.Do("click GameController NextArea", "wait 1");
        Assert.Same(second, UIController.instance.focusArea);

        // The open level-up tab follows the creature.
        string lvUp = "Canvas/petUI/PetModeLvUp";
        // The care tab is closed and the level-up tab opened, so its cost text shows the focused
        // second plot.
        Assert.Contains($"{lvUp}/costText: {second.LevelUpCost().ToUnitString()}",
            Play.Do("click Canvas/petUI/PetModeCare SetActive false", $"click {lvUp} SetActive true", "screen"));
        var screen = Play.Do("click GameController PrevArea", "wait 1", "screen");
        // The two costs must differ, or the text check after the step back could not tell the
        // plots apart.
        Assert.NotEqual(first.LevelUpCost().ToUnitString(), second.LevelUpCost().ToUnitString());
        Assert.Contains($"{lvUp}/costText: {first.LevelUpCost().ToUnitString()}", screen);
        Assert.Contains($"{lvUp}/currentPdText: Production now: {first.GetProductAmount(0).ToUnitString()}", screen);

        // Escape leaves pet mode and returns the camera to size 6.4 at (0, 6.4, -10).
        Play.Do("key Escape", "wait 1");
        Assert.Equal(UIController.UI_MODE.FIELD, UIController.instance.uiMode);
        Assert.False(UIController.instance.petUI.activeSelf);
        Assert.Equal(6.4f, Camera.orthographicSize, 3);
        Assert.Equal(new Vector3(0, 6.4f, -10), Camera.transform.position);
    }

    [Fact]
    public void PettingAddsATenthOfTheStackUpToFull()
    {
        var area = FieldTests.OpenFirstPlot();
        // A full stack is the level 1 StackDelay for this plot.
        float full = LevelData.Instance.GetAreaData(area, 1).StackDelay;
        // The 20 s wait drains care below full before pet mode is entered.
        Play.Do("wait 20", "tap 120 595", "wait 1");
        float care = area.cheeze.careTick;
        Play.Do(Pet);
        // One pet adds a tenth of full, less 2/30 s that elapse during the tap, checked to 2
        // decimals.
        Assert.Equal(care + full / 10 - 2 / 30f, area.cheeze.careTick, 2);
        // Five more pets reach full, and careTick must stop there rather than pass it. The heart
        // slider then reads 1.
        Play.Do(Enumerable.Repeat(Pet, 5).ToArray());
        Assert.Equal(full, area.cheeze.careTick, 1);
        Assert.Equal(1f, Play.Get<PetModeStack>("Canvas/petUI/PetModeStack").heartSlider.value, 2);
    }

    [Fact]
    public void CareNeedsTheButtonOfTheCondition()
    {
        var area = FieldTests.OpenFirstPlot();
        // Waiting one second past the remaining careTick puts the creature in CARE status.
        Play.Do($"wait {area.cheeze.careTick + 1}");
        Assert.Equal(Cheeze.STATUS_TYPE.CARE, area.cheeze.status);

        // The side button brings the camera back to the creature in need.
        Play.Do("drag 360 400 360 900", "wait 1");
        Assert.True(Play.Get<Navigation>("Canvas/fieldUI/Navigation").careButton.gameObject.activeSelf);
        // CareNavigate moves the camera back to about y 5.95, within 0.4.
        Play.Do("click Canvas/fieldUI/Navigation CareNavigate", "wait 1");
        Assert.Equal(5.95f, Camera.transform.position.y, 0.4f);
        Play.Do("tap 120 595", "wait 1");
        Assert.Same(area, UIController.instance.focusArea);

        // The needed care is the condition's name in lower case. "wrong" is the first of the four
        // names that differs from it.
        var right = area.cheeze.condition.ToString().ToLower();
        var wrong = new[] { "stress", "disease", "dirty", "hunger" }.First(c => c != right);
        // A wrong care button only prints a refusal and leaves the creature in CARE.
        Assert.Contains($"does not want pet_care_{wrong}, try again.", Play.Do($"click Canvas/petUI/PetModeCare CareButton {wrong}", "screen"));
        Assert.Equal(Cheeze.STATUS_TYPE.CARE, area.cheeze.status);

        Play.Do($"click Canvas/petUI/PetModeCare CareButton {right}");
        Assert.Equal(Cheeze.STATUS_TYPE.FIELD, area.cheeze.status);
        Assert.Contains("is in good shape.", Play.Do("screen"));
        // With care done, seeds rise again over the next second.
        var seeds = Play.Data.currency.Seed.ToRawValue();
        Play.Do("wait 1");
        Assert.True(Play.Data.currency.Seed.ToRawValue() > seeds);
    }

    [Fact]
    public void LevelUpForSeedsAndRenameForGems()
    {
        var area = FieldTests.OpenFirstPlot();
        var lvUp = Play.Get<PetModeLvUp>("Canvas/petUI/PetModeLvUp");
        Play.Do("tap 120 595", "wait 0.5", "click Canvas/petUI/PetModeCare SetActive false", "click Canvas/petUI/PetModeLvUp SetActive true");
        // The cost shows as 116 (116.15 in the menu test), more than the opening left, so the
        // button is off and the click keeps level 1.
        Assert.Contains("PetModeLvUp/costText: 116", Play.Do("screen"));
        Assert.False(lvUp.lvUp.interactable);
        Play.Do("click Canvas/petUI/PetModeLvUp LevelUpButton");
        Assert.Equal(1, area.cheeze.level);

        // Ten seconds of production make the level affordable.
        Play.Do("wait 10");
        Assert.True(lvUp.lvUp.interactable);
        var seeds = Play.Data.currency.Seed.ToRawValue();
        Play.Do("click Canvas/petUI/PetModeLvUp LevelUpButton");
        Assert.Equal(2, area.cheeze.level);
        Assert.InRange(Play.Data.currency.Seed.ToRawValue(), seeds - 116.15, seeds - 116.15 + 1);  // + two frames of production
        // The level 2 cost shows as 134, the 133.57 seen in the menu test.
        Assert.Contains("PetModeLvUp/costText: 134", Play.Do("screen"));

        string status = "Canvas/petUI/PetModeStatus", gem = "Canvas/PopupManager/popupGem";
        Play.Do("click Canvas/petUI/PetModeLvUp SetActive false", $"click {status} SetActive true");
        // With no gems the rename popup asks for 5 more, so a new name costs 5. Declining closes
        // it.
        Assert.Contains("costText_iOS: 5 more needed", Play.Do($"click {status} ChangeName", "screen"));
        Play.Do($"click {gem} ButtonCallback false");

        // 7 gems: the popup offers the rename for 5, and 7 - 5 leaves 2.
        Play.Data.currency.AddGem(7);
        Assert.Contains("positiveText_iOS: 5", Play.Do($"click {status} ChangeName", "screen"));
        // The name is typed into the get-creature popup's input field, which is then confirmed
        // twice.
        Play.Do($"click {gem} ButtonCallback true", $"type {FieldTests.GetCheeze}/smallPanel/inputPanel/inputField Muffin",
            $"click {FieldTests.GetCheeze} ButtonCallback true", $"click {FieldTests.GetCheeze} ButtonCallback true");
        Assert.Equal(2, Play.Data.currency.Gem);
        Assert.Equal("Muffin", area.cheeze.GetName());
        // The new name also shows on the plot's name label.
        Assert.Equal("Muffin", area.nameText.text);
    }
}
