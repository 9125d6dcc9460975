/*
 * Minigame selection menu: each frame it picks the main text by whether any ticket remains and,
 * below the cap, shows the refill timer, and selecting a game opens its popup only while a ticket
 * remains.
 */
using DarkTonic.MasterAudio;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class MinigamePanel : MonoBehaviour
{
    public Transform contentPanel;
    public Text mainText;
    public Text subText;

    void OnEnable()
    {
        // The tutorial view is requested each time the panel is enabled.
        TutorialManager.instance.ViewTutorial(TutorialManager.TYPE.PUB_MINIGAME);
    }

    void Update()
    {
        if (DataManager.instance.currency.Ticket > 0)
        {
            mainText.text = LocalizationManager.GetTermTranslation("pub_minigame_mainline_play");
        }
        else
        {
            mainText.text = LocalizationManager.GetTermTranslation("pub_minigame_mainline_empty");
        }

        // Below the ticket cap, the refill timer is shown.
        if (DataManager.instance.currency.Ticket < Const.TicketMax)
        {
            subText.text = string.Format(LocalizationManager.GetTermTranslation("pub_minigame_sub_empty"), SeedManager.instance.GetTicketTimer());
        }
        else
        {
            subText.text = string.Empty;
        }
    }

    public void SelectMinigame(int index)
    {
        if (DataManager.instance.currency.Ticket > 0)
        {
            PopupManager.instance.popupMinigame.Show(index);
        }
        else
        {
            // With no ticket the ticket popup opens instead; no ticket is spent here.
            PopupManager.instance.popupTicket.gameObject.SetActive(true);
        }
    }
}
