/*
 * Drives the pet care tab for the focused area. Update enables the care buttons only while the
 * pet's status is CARE, and shows a first-time pointer on the button matching its condition.
 * ValidateText sets the description for the pet's status. CareButton is the click handler: it
 * compares the chosen care with the pet's condition and either performs the care or reports a
 * miss. missCount ties the last two together: once a miss is recorded, ValidateText stops
 * overwriting the wrong-condition message.
 */
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class PetModeCare : MonoBehaviour 
{
    public Text descText;
    public Button[] careButtons;
    public GameObject[] carePointer;
    public Animator toggleAnimator;


    /// <summary>
    /// Number of wrong care choices since the tab was last enabled. It is reset in OnEnable.
    /// </summary>
    private int missCount;
    void OnEnable()
    {
        toggleAnimator.SetBool("isSelected", true);
        missCount = 0;
    }

    void OnDisable()
    {
        // Only touches the animator while it is active, since the tab can be disabled as part of
        // its parent being deactivated.
        if (toggleAnimator.isActiveAndEnabled)
        {
            toggleAnimator.SetBool("isSelected", false);
        }
    }

    void Update()
    {
        if (UIController.instance.focusArea != null && UIController.instance.focusArea.cheeze != null)
        {
            // Button and pointer index i is compared with the integer value of CONDITION_TYPE, so
            // the arrays must be ordered like that enum.
            for (int i = 0; i < careButtons.Length; i++)
            {
                if (UIController.instance.focusArea.cheeze.status != Cheeze.STATUS_TYPE.CARE)
                {
                    careButtons[i].interactable = false;
                    carePointer[i].SetActive(false);                    
                }
                else
                {
                    careButtons[i].interactable = true;
                    if ((int)UIController.instance.focusArea.cheeze.condition == i)
                    {
                        // The PlayerPrefs flag makes each condition's pointer appear only the
                        // first time. After the flag is 1, this branch leaves the pointer as it
                        // is.
                        if (PlayerPrefs.GetInt(string.Format("PetCarePointer_{0}", i), 0) == 0)
                        {
                            PlayerPrefs.SetInt(string.Format("PetCarePointer_{0}", i), 1);                            
                            carePointer[i].SetActive(true);
                        }
                    }
                    else
                    {
                        carePointer[i].SetActive(false);
                    }
                }
            }

            ValidateText();
        }
    }

    void ValidateText()
    {
        if (UIController.instance.focusArea.cheeze.status == Cheeze.STATUS_TYPE.FIELD)
        {
            descText.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("pet_care_condition"), UIController.instance.focusArea.cheeze.GetName());
        }
        else if (UIController.instance.focusArea.cheeze.status == Cheeze.STATUS_TYPE.ADVENTURE)
        {
            descText.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("pet_care_adventure"), UIController.instance.focusArea.cheeze.GetName());
        }
        else
        {
            // In CARE status the prompt is written only before any miss, so CareButton's
            // wrong-condition text stays visible.
            if (missCount == 0)
                descText.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("pet_care_needCondition"), UIController.instance.focusArea.cheeze.GetName());
        }
    }

    public void CareButton(string condition)
    {
        if (UIController.instance.focusArea.cheeze.status != Cheeze.STATUS_TYPE.CARE)
        {
            return;
        }

        // COUNT is the fallback: an unrecognised string leaves careCondition at COUNT.
        Cheeze.CONDITION_TYPE careCondition = Cheeze.CONDITION_TYPE.COUNT;

        switch (condition)
        {
            case "stress":
                careCondition = Cheeze.CONDITION_TYPE.STRESS;
                break;
            case "disease":
                careCondition = Cheeze.CONDITION_TYPE.DISEASE;
                break;
            case "dirty":
                careCondition = Cheeze.CONDITION_TYPE.DIRTY;
                break;
            case "hunger":
                careCondition = Cheeze.CONDITION_TYPE.HUNGER;
                break;
        }

        if (UIController.instance.focusArea.cheeze.condition == careCondition)
        {
            // On a correct choice it plays the matching interaction sound, stops the Care audio
            // bus, adds one to the care achievement, and then lets the area perform the care.
            MasterAudio.PlaySoundAndForget(string.Format("interaction_{0}", condition));
            MasterAudio.StopBus("Care");
            DataManager.instance.achievement.Get(Enums.Achievement.CHZ_CARE).Doing(Unit.one);            
            UIController.instance.focusArea.Care();
        }
        else
        {
            MasterAudio.PlaySoundAndForget("interaction_miss");
            // The clicked condition's own name is translated from the key "pet_care_" plus the
            // string, for example "pet_care_hunger", and inserted into the wrong-condition
            // message.
            var wrongConditionText = I2.Loc.LocalizationManager.GetTranslation(string.Format("pet_care_{0}", condition));
            descText.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("pet_care_wrongcondition"), UIController.instance.focusArea.cheeze.GetName(), wrongConditionText);
            missCount++;
        }
    }
}
