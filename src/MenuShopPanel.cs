/*
 * One bonus offer in the shop, refreshed every frame by Validate to show the title, effect and
 * remaining time, plus the seeds it would grant for the free seed bonus. BuyBonus spends gems or
 * asks for more.
 */
using UnityEngine;
using UnityEngine.UI;
using Com.Privilio;
using I2.Loc;

public class MenuShopPanel : MonoBehaviour {
	public Image icon;
	public Text titleText;
	public Text descText;

	public Text costText;
	public Text timerText;
	public Text seedText;
	public Button button;
	BonusData.Bonus bonus;

	public void SetPanel(BonusData.Bonus _bonus) {
		bonus = _bonus;
		costText.text = string.Format("{0}", bonus.price);
	}

	public void Validate() {
		if(bonus == null) return;
		titleText.text = bonus.GetTitle();
		descText.text = bonus.GetEffect();
		button.interactable = !bonus.IsActive();
		if(bonus.IsActive()) {
			// Remaining seconds are split into hours and minutes: 3725 gives 1 h 2 m, and 125
			// gives 2 m 5 s.
			int hour = (int)bonus.timer / 3600;
			int min = ((int)bonus.timer % 3600) / 60;
			if(hour > 0) {
				timerText.text = string.Format(LocalizationManager.GetTermTranslation("lefttime_hm"), hour, min);
			}
			else if(min > 0) {
				int sec = (int)bonus.timer % 60;
				timerText.text = string.Format(LocalizationManager.GetTermTranslation("lefttime_ms"), min, sec);
			}
			else {
				timerText.text = string.Format(LocalizationManager.GetTermTranslation("lefttime_s"), (int)bonus.timer);
			}
		}
		else {
			timerText.text = string.Empty;
		}
		if(bonus.type == BonusData.Bonus.TYPE.FREE_SEED) {
			if(!seedText.isActiveAndEnabled) {
				seedText.transform.parent.gameObject.SetActive(true);
			}
			// The seeds shown are the summed level-up cost of the filled areas times the bonus
			// effect, and the button is off when that sum is zero.
			Area[] areas = AreaManager.instance.GetList();
			int first = 0;
			Unit sum = Unit.zero;
			for(int i = 0; i < areas.Length; i++) {
				if(areas[i].IsEmpty()) break;
				first++;
				sum += areas[i].LevelUpCost();
			}
			sum *= bonus.effect;
			seedText.text = sum.ToUnitString();
			button.interactable = !bonus.IsActive() && sum > Unit.zero;
		}
	}

	public void BuyBonus() {
		if(DataManager.instance.currency.Gem < bonus.price) {
			PopupManager.instance.popupGem.MoreGem(bonus.price);
		}
		else {
			// The bonus is applied through the callback only after the gem popup consumes the
			// price.
			PopupManager.instance.popupGem.ConsumeGem(bonus.price, bonus.BuyBonus);
		}
	}
}
