/*
 * Level-up-all panel: the cost is the sum of each filled area's level-up cost, paid at once to
 * raise every filled area by one level. Validate sets the button state, the cost colour and the
 * two production texts, and LevelUp refreshes the whole upgrade menu after a purchase.
 */
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using I2.Loc;

public class MenuUpgradeAllCheeze : MonoBehaviour {
	public Text lvText;
	public Text dcText;
	public Text pdText;
	public Button lvUpButton;
	public Text costText;
	MenuUpgrade menu;
	Unit lvUpCost;

	private void Awake() {
		menu = FindObjectOfType<MenuUpgrade>();
		lvText.text = "Lv Up";
	}

	void Update() {
		// Re-enables the button once seeds reach the last computed cost; it never disables the
		// button here.
		if(!lvUpButton.interactable && DataManager.instance.currency.Seed >= lvUpCost) {
			Validate();
		}
	}

	private Unit AllCheezeLevelUpCost() {
		Unit sum = Unit.zero;
		Area[] areas = AreaManager.instance.GetList();
		for(int i = 0; i < areas.Length; i++) {
			if(areas[i].IsEmpty()) break;
			sum += areas[i].LevelUpCost();
		}
		return sum;
	}

	private Unit AllCheezeProduction(int value = 0) {
		Unit sum = Unit.zero;
		Area[] areas = AreaManager.instance.GetList();
		for(int i = 0; i < areas.Length; i++) {
			if(areas[i].IsEmpty()) break;
			sum += areas[i].GetProductAmount(value);
		}
		return sum;
	}

	public void LevelUp() {
		lvUpCost = AllCheezeLevelUpCost();
		// Nothing changes if the seeds can't be consumed.
		if(!SeedManager.instance.ConsumeSeed(lvUpCost)) return;
		MasterAudio.PlaySoundAndForget("cheers");
		Area[] areas = AreaManager.instance.GetList();
		for(int i = 0; i < areas.Length; i++) {
			if(areas[i].IsEmpty()) break;
			areas[i].LevelUp(1);
		}
		menu.Validate();
	}

	public void Validate() {
		lvUpCost = AllCheezeLevelUpCost();
		// The button is also off when no area is filled, since the cost is then zero.
		if(DataManager.instance.currency.Seed < lvUpCost || !lvUpCost.isOverZero()) {
			lvUpButton.interactable = false;
		}
		else {
			lvUpButton.interactable = true;
		}

		if(lvUpButton.interactable) {
			costText.color = Color.white;
		}
		else {
			costText.color = Const.RedColor;
		}

		// The two texts pass 0 and 1 to each area's production amount.
		dcText.text = string.Format(LocalizationManager.GetTermTranslation("lvup_allchz_cdescription"), AllCheezeProduction().ToUnitString());
		pdText.text = string.Format(LocalizationManager.GetTermTranslation("lvup_allchz_ndescription"), AllCheezeProduction(1).ToUnitString());
		costText.text = lvUpCost.ToUnitString();
	}

}
