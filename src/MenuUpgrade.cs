/*
 * Level-up screen: Awake builds one panel per cheeze, and OnEnable shows and binds only those
 * whose area is filled, growing the scroll content to match. Validate refreshes the title, basket,
 * all-cheeze and area panels, and other panels call it after a change.
 */
using UnityEngine;
using Com.Privilio;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using I2.Loc;

public class MenuUpgrade : MonoBehaviour {
	public Text titleText;
	public MenuUpgradeBasket basketPanel;
	public MenuUpgradeAllCheeze allCheezePanel;
	public RectTransform contentPanel;
	MenuUpgradePanel[] cheezePanels;

    private void Awake() {
		cheezePanels = new MenuUpgradePanel[CheezeManager.instance.GetList().Length];
        for(int i = 0; i < cheezePanels.Length; i++) {
			GameObject obj = (GameObject)Instantiate(Resources.Load("MenuUpgradePanel"));
			RectTransform rt = obj.GetComponent<RectTransform>();
			rt.SetParent(contentPanel, false);
			// Panels stack 175 apart below a 365-unit header.
			rt.localPosition = new Vector3(0, -365 - i * 175);
			cheezePanels[i] = obj.GetComponent<MenuUpgradePanel>();
        }
    }

    private void OnEnable() {
		TutorialManager.instance.ViewTutorial(Com.Privilio.TutorialManager.TYPE.MENU_LVUP);

		Area[] areas = AreaManager.instance.GetList();
		contentPanel.sizeDelta = new Vector2(600, 365);
		// Reads areas[i] for every panel, so the area list must be at least as long as the cheeze
		// list.
		for(int i = 0; i < cheezePanels.Length; i++) {
			if(!areas[i].IsEmpty()) {
				cheezePanels[i].gameObject.SetActive(true);
				cheezePanels[i].SetArea(areas[i]);
				contentPanel.sizeDelta += new Vector2(0, 175);
			}
			else {
				cheezePanels[i].gameObject.SetActive(false);
			}
		}

		Validate();
	}

	public void Validate() {
		titleText.text = LocalizationManager.GetTermTranslation("menu_lvup");
		basketPanel.Validate();
		allCheezePanel.Validate();
		Area[] areas = AreaManager.instance.GetList();
		for(int i = 0; i < areas.Length; i++) {
			if(areas[i].IsEmpty()) break;
			cheezePanels[i].Validate();
		}
	}
}
