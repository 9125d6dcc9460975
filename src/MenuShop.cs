/*
 * Shop screen: Awake binds each bonus panel to a paid bonus and registers six gem products with
 * the Android billing settings, then fills in prices once the store connects. Update has each
 * panel refresh itself every frame, and purchase buttons pass their index on to the IAP manager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Com.Privilio;
using SA.Android.Vending.Billing;
using SA.CrossPlatform.InApp;

public class MenuShop : MonoBehaviour {
	public Text titleText;
	public Text[] iapTitle;
	public Text[] iapBonus;
	public Text[] iapText;
	public List<MenuShopPanel> shopPanels;

	private void Awake() {
		var bonuses = DataManager.instance.bonus.Filter(bonus => {
			return !bonus.IsFree();
		});
		for(int i = 0; i < shopPanels.Count; i++) {
			// Needs at least as many paid bonuses as there are panels, matched by order.
			shopPanels[i].SetPanel(bonuses[i]);
		}

		//iap
		SA.Android.AN_Settings setting = SA.Foundation.Patterns.SA_ScriptableSingleton<SA.Android.AN_Settings>.Instance;
		setting.InAppProducts.Clear();
		for(int i = 0; i < 6; i++) {
			var iap = new AN_Product("gem" + (i + 1), AN_ProductType.Product);
			iap.Title = "Gem " + (i + 1);
			setting.InAppProducts.Add(iap);

			iapTitle[i].text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("shop_iap_title"), Const.IAP_NAME[i]);
		}
		UM_InAppService.Client.Connect((result) => {
			if(result.IsSucceeded) {
				for(int i = 0; i < 6; i++) {
					// Prices are read by position, so the store's product order must match the six
					// buttons.
					UM_iProduct product = UM_InAppService.Client.Products[i];
					iapText[i].text = product.Price;
				}
			}
		});
	}

	private void OnEnable() {
		if(titleText != null) {
			TutorialManager.instance.ViewTutorial(Com.Privilio.TutorialManager.TYPE.MENU_SHOP);

			titleText.text = I2.Loc.LocalizationManager.GetTermTranslation("menu_shop");
		}
	}

	void Update() {
		for(int i = 0; i < shopPanels.Count; i++) {
			shopPanels[i].Validate();
		}
	}

	public void ButtonCallback(int index) {
		IAPManager.instance.BuyItem((IAPManager.ITEM)index);
	}
}
