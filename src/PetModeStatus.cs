/*
 * Shows the status tab for the focused pet. Each frame it enables the four item buttons by the
 * pet's item counts and refreshes the output and item-bonus texts. ChangeName routes through the
 * gem popup: with too few gems it asks for more, otherwise it charges the rename cost and, through
 * a callback, opens the rename popup for the focused area.
 */
using UnityEngine;
using UnityEngine.UI;

public class PetModeStatus : MonoBehaviour 
{
    public Text productText;
    public Text bonusText;
    public Button[] items;
    public Animator toggleAnimator;

    void OnEnable()
    {
        toggleAnimator.SetBool("isSelected", true);
    }

    void OnDisable()
    {
        if (toggleAnimator.isActiveAndEnabled)
        {
            toggleAnimator.SetBool("isSelected", false);
        }
    }

    void Update()
    {
        if (UIController.instance.focusArea != null && UIController.instance.focusArea.cheeze != null)
        {
            // Expects at least four item buttons, in the order nametag, house, deco, floor. Each
            // is usable only when its count is above zero.
            items[0].interactable = (UIController.instance.focusArea.cheeze.nametag > 0);
            items[1].interactable = (UIController.instance.focusArea.cheeze.house > 0);
            items[2].interactable = (UIController.instance.focusArea.cheeze.deco > 0);
            items[3].interactable = (UIController.instance.focusArea.cheeze.floor > 0);
            
            productText.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("lvup_chz_cdescription"), UIController.instance.focusArea.GetProductAmount(0).ToUnitString());
            bonusText.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("pet_itempdbonus_description"), Mathf.RoundToInt((UIController.instance.focusArea.GetItemBonus() - 1.0f) * 100.0f));
        }
    }

    public void ChangeName()
    {
        if (DataManager.instance.currency.Gem < Const.ChangeNameCost)
        {
            // With too few gems the shortage popup gets no callback, so the rename never opens
            // from this path.
            PopupManager.instance.popupGem.MoreGem(Const.ChangeNameCost, null);
        }
        else
        {
            PopupManager.instance.popupGem.ConsumeGem(Const.ChangeNameCost, new PopupGem.CallbackFunc(ActiveChangeName));
        }
    }

    /// <summary>
    /// Called back by the gem popup after the charge. It reads focusArea at that moment, not at the
    /// time of the click.
    /// </summary>
    void ActiveChangeName()
    {
        PopupManager.instance.popupGetCheeze.ShowChangeName(UIController.instance.focusArea);
    }
}
