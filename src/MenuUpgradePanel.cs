/*
 * Shows and upgrades one area's cheese in the upgrade menu. SetArea binds the Area and fills the
 * icon, the name and a one-time level-up badge. Validate takes costs from the area and from
 * LevelData, enables the one-level and ten-level buttons against the seed count, and refreshes the
 * texts. LevelUp and Level10Up spend seeds through SeedManager, call area.LevelUp and ask the
 * shared MenuUpgrade to revalidate. Update polls and revalidates only when a disabled button's
 * cached cost is now covered.
 */
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using I2.Loc;

public class MenuUpgradePanel : MonoBehaviour
{
    public Image chzIcon;
    public Text nameText;
    public Text lvText;
    public Text dcText;
    public Text pdText;    
    public Button lvUpButton;
    public Button lv10UpButton;
    public Text costText;
    public GameObject newBadge;

    /// <summary>
    /// This stays null until SetArea runs, and Validate does nothing before then.
    /// </summary>
    private Area area;
    private MenuUpgrade menu;
    private Unit lvUpCost;
    private Unit lv10UpCost;

    void Awake()
    {
        menu = FindObjectOfType<MenuUpgrade>();
    }

    void OnEnable()
    {        
        // The ten-level button stays hidden after each enable until a single level-up succeeds.
        lv10UpButton.gameObject.SetActive(false);        
    }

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

    public void SetArea(Area _area)
    {
        area = _area;
        chzIcon.sprite = area.cheeze.GetIconImage();
        // The badge is shown once: the flag is cleared on the area's cheese here, so the next
        // SetArea for the same area hides it.
        if(area.cheeze.badgeLvUp)
        {
            newBadge.SetActive(true);
            area.cheeze.badgeLvUp = false;
        }

        else
        {
            newBadge.SetActive(false);
        }
        nameText.text = string.Format("{0}", area.cheeze.GetName());
    }
    

    public void LevelUp()
    {
        if (SeedManager.instance.ConsumeSeed(lvUpCost))
        {
            MasterAudio.PlaySoundAndForget("cheers");

            area.LevelUp(1);
            menu.Validate();
            lv10UpButton.gameObject.SetActive(true);
        }
    }

    public void Level10Up()
    {
        if (SeedManager.instance.ConsumeSeed(lv10UpCost))
        {
            MasterAudio.PlaySoundAndForget("cheers");

            area.LevelUp(10);
            menu.Validate();
        }
    }

    /// <summary>
    /// Adds the LvUpCost from LevelData for the current level and the nine after it. For example,
    /// at level 3 it covers levels 3 through 12.
    /// </summary>
    private Unit Level10UpCost()
    {
        Unit ret = Unit.zero;

        for(int i = 0; i < 10; i++)
        {
            ret += LevelData.Instance.GetAreaData(area, area.cheeze.level + i).LvUpCost;
        }

        return ret;
    }

    public void Validate()
    {
        if (area != null)
        {
            lvUpCost = area.LevelUpCost();
            lvUpButton.interactable = DataManager.instance.currency.Seed >= lvUpCost;
            if (lvUpButton.interactable)
            {
                costText.color = Color.white;
                // lv10UpCost is refreshed only when the single level is affordable; otherwise it
                // keeps its last value, and the lvUpCost check below still disables the ten-level
                // button.
                lv10UpCost = Level10UpCost();
            }
            else
            {
                costText.color = Const.RedColor;
            }

            lv10UpButton.interactable = DataManager.instance.currency.Seed >= lvUpCost && DataManager.instance.currency.Seed >= lv10UpCost;

            lvText.text = string.Format("Lv {0}", area.cheeze.level);
            // GetProductAmount(0) fills the current-production line, and GetProductAmount(1) fills
            // the next-level line.
            dcText.text = string.Format(LocalizationManager.GetTranslation("lvup_chz_cdescription"), area.GetProductAmount(0).ToUnitString());
            pdText.text = string.Format(LocalizationManager.GetTranslation("lvup_chz_ndescription"), area.GetProductAmount(1).ToUnitString());
            costText.text = lvUpCost.ToUnitString();
        }
    }
}
