/*
 * Queues on-time bonus results and shows them one at a time. ShowResult either displays a bonus
 * straight away or appends it behind the one on screen. ButtonCallback grants the shown bonus,
 * removes it, and then shows the next or closes. The head of popupList is always the bonus on
 * screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class PopupBonus : MonoBehaviour 
{
    public Text bonusTitle;
    public Text bonusDesc;	

	public Text rewardText;

    private Enums.Bonus bonusType;

    private List<BonusData.Bonus> _popupList;
    /// <summary>
    /// Created on first use, so ShowResult works even before any other setup.
    /// </summary>
    private List<BonusData.Bonus> popupList
    {
        get
        {
            if (_popupList == null)
            {
                _popupList = new List<BonusData.Bonus>();
            }
            return _popupList;
        }
    }
    public void ShowResult(BonusData.Bonus bonus)
    {
        if (popupList.Count > 0)
        {
            // If the same bonus is already at the head, the display is only refreshed and the
            // bonus is not queued twice. Any other bonus waits behind the head.
            if (popupList[0] == bonus)
            {
                SetResult();
            }
            else
            {
                popupList.Add(bonus);
            }
        }
        else
        {
            popupList.Add(bonus);
            SetResult();
        }        
    }

    private void SetResult()
    {
        gameObject.SetActive(true);

        rewardText.text = popupList[0].GetEffect();
        bonusTitle.text = I2.Loc.LocalizationManager.GetTranslation("popup_ontimebonus_title");
        bonusDesc.text = I2.Loc.LocalizationManager.GetTranslation("popup_ontimebonus_description");
    }

	public void ButtonCallback(bool isYes)
	{
        MasterAudio.PlaySoundAndForget("store_bonus");

        // Grants the head bonus before removing it. What is left then decides whether the next
        // result is shown or the popup closes.
        popupList[0].RewardBonus();

        if (popupList.Count > 0)
        {
            popupList.RemoveAt(0);
        }

        if (popupList.Count > 0)
        {
            SetResult();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape accepts, which also grants the shown bonus.
            ButtonCallback(true);
        }        
    }
}
