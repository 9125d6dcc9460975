/*
 * Drives one entry of the item shop list. SetItem binds a part and code and shows the price in
 * coins or gems. Validate sets the row's buttons and labels for the buy, placeholder, equip and
 * equipped states. The Buy, Purchased, Equip and Preview handlers act on that item. Buy hands
 * payment to a popup with Purchased as its callback, and both Purchased and Preview end by asking
 * the parent panel to validate again.
 */
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class CostumeItem : MonoBehaviour 
{
	/// <summary>
	/// Panel asked to Validate after every preview and purchase.
	/// </summary>
	public CostumePanel parentPanel;
	public string itemPart;
	public int itemCode;

	public Image itemIcon;
	public Text itemName;
	public Text itemEffect;
	public GameObject coinIcon;
	public GameObject gemIcon;
	public Text costText;
	public GameObject itemCheck;
	public GameObject emptyBtn;
	public GameObject buyBtn;
	public GameObject equipBtn;
	public GameObject ingBtn;

	public void SetItem(string part, int code)
	{
		this.itemPart = part;
		this.itemCode = code;

        // Premium items are priced in gems, so only the gem icon shows; every other item shows the
        // coin icon.
        bool isPremium = ItemManager.instance.IsPremium(itemPart, itemCode);
		coinIcon.SetActive(!isPremium);
		gemIcon.SetActive(isPremium);
		costText.text = ItemManager.instance.ItemPrice (itemPart, itemCode).ToString ();
	}

	public void Preview()
	{
		UIController.instance.pubArea.SetItem (this.itemPart, this.itemCode);
		parentPanel.Validate ();
	}

	public void Buy()
	{
		if(ItemManager.instance.IsPremium(itemPart, itemCode))
		{
			// When gems fall short the popup is told the full price; otherwise ConsumeGem receives
			// Purchased as its callback, so the item is granted from Purchased, not here.
			if (DataManager.instance.currency.Gem < ItemManager.instance.ItemPrice(itemPart, itemCode))
				// 젬이 모자라요!!
				PopupManager.instance.popupGem.MoreGem(ItemManager.instance.ItemPrice(itemPart, itemCode));
			else
				PopupManager.instance.popupGem.ConsumeGem(ItemManager.instance.ItemPrice(itemPart, itemCode), Purchased);
		}
		else
		{
			if (DataManager.instance.currency.Coin < ItemManager.instance.ItemPrice(itemPart, itemCode))
				// 코인이 모자라요!!
				PopupManager.instance.popupCoin.MoreCoin(ItemManager.instance.ItemPrice(itemPart, itemCode));
			else
				PopupManager.instance.popupCoin.ConsumeCoin(ItemManager.instance.ItemPrice(itemPart, itemCode), Purchased);
		}
	}

	public void Purchased()
	{
		// Grants the item to the character at pubArea's chzIndex, then has the panel validate
		// again.
		MasterAudio.PlaySoundAndForget ("cashier");

		// 구매
		ItemManager.instance.BuyItem (UIController.instance.pubArea.area.chzIndex, itemPart, itemCode);

		parentPanel.Validate ();
	}

	public void Equip()
	{
		// Writes the code into the matching slot of the shown cheeze; an unknown part changes
		// nothing, yet Preview still runs.
		switch (this.itemPart)
		{
			case "costume":
                UIController.instance.pubArea.area.cheeze.costume = this.itemCode;
				break;

			case "nametag":
                UIController.instance.pubArea.area.cheeze.nametag = this.itemCode;
				break;

			case "house":
                UIController.instance.pubArea.area.cheeze.house = this.itemCode;
				break;

			case "floor":
                UIController.instance.pubArea.area.cheeze.floor = this.itemCode;
				break;

			case "deco":
                UIController.instance.pubArea.area.cheeze.deco = this.itemCode;
				break;

			default:
				break;
		}


		Preview ();
	}

    public void Validate()
    {
        int chzIdx = UIController.instance.pubArea.area.chzIndex;

        // Owned items never show buy or placeholder. ingBtn marks the code the character at chzIdx
        // already wears, and equipBtn is its opposite. For a part outside the five cases, ingBtn
        // keeps its last state and equipBtn follows it.
        if (ItemManager.instance.HasItem (chzIdx, itemPart, itemCode))
        {
			buyBtn.SetActive (false);
			emptyBtn.SetActive (false);

			switch (itemPart) {
			case "costume":
                ingBtn.SetActive(CheezeManager.instance.GetCheeze(chzIdx).costume == itemCode);
				break;

			case "nametag":
                ingBtn.SetActive(CheezeManager.instance.GetCheeze(chzIdx).nametag == itemCode);
				break;

			case "house":
                ingBtn.SetActive(CheezeManager.instance.GetCheeze(chzIdx).house == itemCode);
				break;

			case "floor":
                ingBtn.SetActive(CheezeManager.instance.GetCheeze(chzIdx).floor == itemCode);
				break;

			case "deco":
                ingBtn.SetActive(CheezeManager.instance.GetCheeze(chzIdx).deco == itemCode);
				break;
			
			default:
				break;
			}
			this.equipBtn.SetActive (!ingBtn.activeSelf);
        }
        else
        {
            ingBtn.SetActive(false);
			equipBtn.SetActive (false);
			// An unowned code 1 of every part except costume shows emptyBtn in place of buyBtn.
			if (!this.itemPart.Equals ("costume") && this.itemCode == 1) 
			{
				emptyBtn.SetActive (true);
				buyBtn.SetActive (false);
			} 
			else
			{
				emptyBtn.SetActive (false);
				buyBtn.SetActive (true);
			}
        }

		// The checkmark follows the preview selection in pubArea.equipItem, not ownership.
		itemCheck.SetActive (UIController.instance.pubArea.equipItem[itemPart] == itemCode);
		// Unique items prefix the term key with the character name; otherwise part house, code 7
		// gives house_007_name.
		if (ItemManager.instance.IsUnique (this.itemPart, this.itemCode)) 
		{
			this.itemName.text = I2.Loc.LocalizationManager.GetTermTranslation (string.Format ("{0}_{1}_{2:D3}_name", UIController.instance.pubArea.area.cheeze.name, this.itemPart, this.itemCode));
		} 
		else
		{
			this.itemName.text = I2.Loc.LocalizationManager.GetTermTranslation (string.Format ("{0}_{1:D3}_name", this.itemPart, this.itemCode));
		}
		// The same part and code, without the suffix, select the data row; a bonus of zero or less
		// clears the effect label.
		Google2u.ItemDataRow effect = Google2u.ItemData.Instance.GetRow (string.Format("{0}_{1:D3}", itemPart, itemCode));
		if (effect._Bonus > 0)
		{
			this.itemEffect.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("item_effect"), effect._Bonus);
		}
		else
		{
			this.itemEffect.text = string.Empty;
		}
    }

    public Sprite GetItemImage()
    {
        Sprite iconSprite = UIController.instance.pubArea.area.GetItemSprite(this.itemPart, this.itemCode);
		// A missing sprite is only logged; null is still returned to the caller.
		if (iconSprite == null) 
		{
			Debug.Log (string.Format ("null : {0}/{0}_{1}_{2:D3}", UIController.instance.pubArea.area.cheeze.name, itemPart, itemCode));
		}

		return iconSprite;
    }
}
