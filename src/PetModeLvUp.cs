/*
 * Shows the level-up tab for the focused pet. The texts give current output, next-level output,
 * item bonus and cost, and the button is enabled only while seeds cover the cost. A successful
 * click spends the seeds through SeedManager, raises the level by one and refreshes the texts.
 */
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class PetModeLvUp : MonoBehaviour
{
    public Text currentPdText;
    public Text bonusText;
    public Text nextPdText;
    public Text costText;

    public Button lvUp;
    public Animator toggleAnimator;

    void OnEnable()
    {
        SetText();
        toggleAnimator.SetBool("isSelected", true);
    }

    void OnDisable()
    {
        if (toggleAnimator.isActiveAndEnabled)
        {
            toggleAnimator.SetBool("isSelected", false);
        }
    }

    /// <summary>
    /// This only greys the button out. LevelUpButton still checks the cost itself through
    /// ConsumeSeed.
    /// </summary>
    void Update()
    {
        if (UIController.instance.focusArea != null && UIController.instance.focusArea.cheeze != null)
        {
            if (DataManager.instance.currency.Seed < UIController.instance.focusArea.LevelUpCost())
            {
                lvUp.interactable = false;
            }
            else
            {
                lvUp.interactable = true;
            }
        }
    }

    public void LevelUpButton()
    {
        Unit cost = UIController.instance.focusArea.LevelUpCost();
        // If the seeds cannot be consumed, nothing else happens: no sound, no level and no text
        // update.
        if (!SeedManager.instance.ConsumeSeed(cost))
        {
            return;
        }

        MasterAudio.PlaySoundAndForget("cheers");
        UIController.instance.focusArea.LevelUp(1);
        // The texts are refreshed after leveling because cost and output depend on the new level.
        SetText();
    }

    void SetText()
    {
        if (UIController.instance.focusArea != null && UIController.instance.focusArea.cheeze != null)
        {
            // Turns the bonus multiplier into a whole percentage. For example, 1.25 becomes (1.25
            // - 1) * 100 = 25.
            bonusText.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("pet_itempdbonus_description"), Mathf.RoundToInt((UIController.instance.focusArea.GetItemBonus() - 1.0f) * 100.0f));
            currentPdText.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("lvup_chz_cdescription"), UIController.instance.focusArea.GetProductAmount(0).ToUnitString());
            nextPdText.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("lvup_chz_ndescription"), UIController.instance.focusArea.GetProductAmount(1).ToUnitString());
            costText.text = UIController.instance.focusArea.LevelUpCost().ToUnitString();
        }
    }
}
