/*
 * Sells pub tickets for gems through the gem dialog. Awake labels the five shop rows, and
 * ButtonCallback picks a ticket pack and price. If gems fall short it opens the shortage dialog;
 * otherwise it opens the spend dialog with BuyTicket as the callback that adds the tickets.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using I2.Loc;

public class PopupTicketShop : MonoBehaviour
{
    /// <summary>
    /// The pack and price chosen by the last ButtonCallback. BuyTicket reads rewardAmount later,
    /// when the spend dialog is accepted.
    /// </summary>
    int rewardAmount;
    int payAmount;

    public MenuShopPanel[] items;

    private void Awake()
    {
        int i;
        for(i = 0; i < items.Length; i++)
        {
            // Rows 0 to 4 get these label values. Any extra row is labelled with zeros.
            int amount = 0, gem = 0;

            switch (i)
            {
                case 0:
                    amount = 5;
                    break;
                case 1:
                    amount = 11;
                    gem = 10;
                    break;
                case 2:
                    amount = 22;
                    gem = 10;
                    break;
                case 3:
                    amount = 59;
                    gem = 18;
                    break;
                case 4:
                    amount = 124;
                    gem = 24;
                    break;
                default:
                    break;
            }

            items[i].titleText.text = string.Format(LocalizationManager.GetTermTranslation("pub_ticketshop_listtitle"), amount);
            items[i].descText.text = string.Format(LocalizationManager.GetTermTranslation("pub_ticketshop_listdesc"), gem);   
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            gameObject.SetActive(false);
        }	
    }

    public void ButtonCallback(int index)
    {
        // Button indices run from 1 to 5, e.g. 3 gives 22 tickets for 60 gems. Any other index
        // keeps the previous call's values, which are zero before the first call.
        switch (index)
        {
            case 1:
                rewardAmount = 5;
                payAmount = 15;
                break;
            case 2:
                rewardAmount = 11;
                payAmount = 30;
                break;
            case 3:
                rewardAmount = 22;
                payAmount = 60;
                break;
            case 4:
                rewardAmount = 59;
                payAmount = 150;
                break;
            case 5:
                rewardAmount = 124;
                payAmount = 300;
                break;
        }

        // With 40 gems and a price of 60, the shortage dialog opens with 60 and shows a gap of 20.
        // Otherwise the spend dialog runs BuyTicket and then deducts the gems.
        if (DataManager.instance.currency.Gem < payAmount)
        {
            PopupManager.instance.popupGem.MoreGem(payAmount, null);
        }
        else
        {
            PopupManager.instance.popupGem.ConsumeGem(payAmount, BuyTicket);
        }
    }

    void BuyTicket()
    {
        MasterAudio.PlaySoundAndForget("cashier");
        SeedManager.instance.RewardTicket(rewardAmount);
    }
}
