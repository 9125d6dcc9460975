/*
 * Drives the basket upgrade row. Validate reads the basket's level, cost and production from
 * DataManager, compares the one-level and ten-level costs with the seed count to enable the
 * buttons, and fills the texts. LevelUp and Level10Up spend seeds through SeedManager, raise the
 * basket level and ask the MenuUpgrade found in Awake to revalidate. Update polls every frame and
 * calls Validate again only when a disabled button has become affordable. The ten-level button is
 * hidden on each enable and shown after the first successful single level-up.
 */
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using I2.Loc;

public class MenuUpgradeBasket : MonoBehaviour
{
    public Text lvText;
    public Text dcText;
    public Text pdText;
    public Button lvUpButton;
    public Button lv10UpButton;
    public Text costText;

    private MenuUpgrade menu;
    /// <summary>
    /// Both costs are cached by Validate, and Update compares them with the seed count, so they
    /// keep their last computed values until Validate runs again.
    /// </summary>
    private Unit lvUpCost;
    private Unit lv10UpCost;

    void Awake()
    {
        menu = FindObjectOfType<MenuUpgrade>();
    }

    void OnEnable()
    {
        lv10UpButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// This only re-enables buttons: an interactable button is never turned off here, only in
    /// Validate.
    /// </summary>
    void Update()
    {
        if (!lvUpButton.interactable && DataManager.instance.currency.Seed >= lvUpCost)
        {
            Validate();
        }
        else
        {
            if (lv10UpButton.gameObject.activeSelf && !lv10UpButton.interactable && DataManager.instance.currency.Seed >= lv10UpCost)
            {
                Validate();
            }
        }
    }

    public void LevelUp()
    {
        // The level changes only when ConsumeSeed reports that the seeds were spent.
        if (SeedManager.instance.ConsumeSeed(lvUpCost))
        {
            MasterAudio.PlaySoundAndForget("cheers");

            DataManager.instance.basket.Level++;
            menu.Validate();
            lv10UpButton.gameObject.SetActive(true);
        }
    }

    public void Level10Up()
    {
        if (SeedManager.instance.ConsumeSeed(lv10UpCost))
        {
            MasterAudio.PlaySoundAndForget("cheers");

            DataManager.instance.basket.Level += 10;
            menu.Validate();
        }
    }

    /// <summary>
    /// Sums the Cost of ten consecutive levels starting at the current one, using a single scratch
    /// BasketData whose Level is reassigned each pass. For example, at level 5 it adds the costs of
    /// levels 5 to 14.
    /// </summary>
    private Unit Level10UpCost()
    {
        Unit ret = Unit.zero;
        BasketData nextLv = new BasketData(0);

        for (int i = 0; i < 10; i++)
        {
            nextLv.Level = DataManager.instance.basket.Level + i;
            ret += nextLv.Cost;
        }

        return ret;
    }

    public void Validate()
    {
        lvUpCost = DataManager.instance.basket.Cost;
        lvUpButton.interactable = DataManager.instance.currency.Seed >= lvUpCost;
        if(lvUpButton.interactable)
        {
            costText.color = Color.white;
        }
        else
        {
            costText.color = Const.RedColor;
        }

        lv10UpCost = Level10UpCost();

        if (DataManager.instance.currency.Seed >= lv10UpCost)
        {
            lv10UpButton.interactable = true;
        }
        else
        {
            lv10UpButton.interactable = false;
        }

        // A second BasketData at level + 1 supplies the production shown for the next level.
        var nextLv = new BasketData(DataManager.instance.basket.Level + 1);

        lvText.text = string.Format("Lv {0}", DataManager.instance.basket.Level);
        dcText.text = string.Format(LocalizationManager.GetTranslation("lvup_basket_cdescription"), DataManager.instance.basket.Production.ToUnitString());
        pdText.text = string.Format(LocalizationManager.GetTranslation("lvup_basket_ndescription"), nextLv.Production.ToUnitString());
        costText.text = lvUpCost.ToUnitString();
    }
}
