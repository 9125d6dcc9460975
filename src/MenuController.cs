/*
 * Drives the bottom menu bar: it opens one page at a time, folds the bar down or up, keeps it
 * above the banner board and lights badges. Tick is called from outside rather than by Unity, and
 * it scans areas, achievements and artifacts for pending flags. The fold state is saved in
 * PlayerPrefs and restored by Init.
 */
using UnityEngine;
using UnityEngine.UI;
using Com.Privilio;
using UnityEngine.SceneManagement;

public class MenuController : MonoBehaviour {
	public GameObject page;
	public Button[] menuBtn;
	public GameObject foldBtn;
	public GameObject unfoldBtn;
	public GameObject badgeFold;
	public GameObject badgeLvUp;
	public GameObject badgeAdventure;
	public GameObject badgeBook;
	public GameObject badgeAchievement;
	public RectTransform bannerBoard;
	public RectTransform petBoard;
	public RectTransform rtTransform;
	bool isFold;

	public void Init() {
		// A stored 0 means folded and 1 means unfolded; with no saved value, the default 1 opens
		// the bar unfolded.
		isFold = PlayerPrefs.GetInt("MenuFold", 1) == 0;
		if(isFold) {
			Fold();
		}
		else {
			UnFold();
		}
	}

	public void Tick() {
		bool badgeLvUpNotice = false;
		bool badgeBookNotice = false;
		bool badgeAchievementNotice = false;
		Area[] areas = AreaManager.instance.GetList();
		for(int i = 0; i < areas.Length; i++) {
			// The scan stops at the first empty area.
			if(areas[i].IsEmpty()) break;
			if(areas[i].cheeze.badgeLvUp) {
				badgeLvUpNotice = true;
			}
			if(areas[i].cheeze.badgeBook) {
				badgeBookNotice = true;
			}
		}

		foreach(Enums.Achievement achv in System.Enum.GetValues(typeof(Enums.Achievement))) {
			var data = DataManager.instance.achievement.Get(achv);
			if(data.badge) {
				badgeAchievementNotice = true;
			}
		}

		foreach(Enums.Artifact type in System.Enum.GetValues(typeof(Enums.Artifact))) {
			ArtifactData.Artifact data = DataManager.instance.artifact.Get(type);
			if(data.badge) {
				badgeBookNotice = true;
			}
		}

		badgeLvUp.SetActive(badgeLvUpNotice);
		badgeAdventure.SetActive(AdventureManager.instance.GetAdventure().state == AdventureData.STATE.END);
		badgeBook.SetActive(badgeBookNotice);
		badgeAchievement.SetActive(badgeAchievementNotice);

		// The fold badge sums up the level-up, adventure and book badges, and it shows only while
		// the bar is folded.
		badgeFold.SetActive(isFold && (badgeLvUp.activeSelf || badgeAdventure.activeSelf || badgeBook.activeSelf));
	}

	public void ChangeMenu(int menuIdx) {
		// Every call unfolds the bar first.
		UnFold();
		// Tapping the button that is already selected closes everything by recursing with -1.
		if(menuIdx >= 0 && menuBtn[menuIdx].animator != null && menuBtn[menuIdx].animator.GetBool("isSelected")) {
			ChangeMenu(-1);
			return;
		}

		// Index 1 is the adventure tab. With no adventure running, the page stays hidden and the
		// adventure menu is reset, though the button is still marked selected.
		if(menuIdx == 1) {
			if(AdventureManager.instance.GetAdventure().state == AdventureData.STATE.NONE) {
				page.SetActive(false);
				for(int i = 0; i < menuBtn.Length; i++) {
					UIController.instance.menus[i].SetActive(false);
					if(menuBtn[i].animator != null) {
						menuBtn[i].animator.SetBool("isSelected", i == menuIdx);
					}
				}
				AdventureManager.instance.menuAdventure.Reset();
			}
			else {
				page.SetActive(true);
				for(int i = 0; i < menuBtn.Length; i++) {
					UIController.instance.menus[i].SetActive(i == menuIdx);
					if(menuBtn[i].animator != null) {
						menuBtn[i].animator.SetBool("isSelected", i == menuIdx);
					}
				}
				AdventureManager.instance.menuAdventure.Show(AdventureManager.instance.GetAdventure());
			}
		}
		else {
			AdventureManager.instance.menuAdventure.Off();
			if(menuIdx < 0) {
				page.SetActive(false);
				for(int i = 0; i < menuBtn.Length; i++) {
					UIController.instance.menus[i].SetActive(false);
					if(menuBtn[i].animator != null) {
						menuBtn[i].animator.SetBool("isSelected", false);
					}
				}
			}
			else {
				// Opening another page while in pet mode zooms out first.
				if(UIController.instance.uiMode == UIController.UI_MODE.PET) {
					UIController.instance.ZoomOut();
				}
				page.SetActive(true);
				for(int i = 0; i < menuBtn.Length; i++) {
					UIController.instance.menus[i].SetActive(i == menuIdx);
					if(menuBtn[i].animator != null) {
						menuBtn[i].animator.SetBool("isSelected", i == menuIdx);
					}
				}
			}
		}
	}

	public void Fold() {
		// Folding moves the bar 135 below the unfolded position, and both positions follow the
		// banner height minus its 112 base.
		rtTransform.anchoredPosition = new Vector2(0, -135 + bannerBoard.sizeDelta.y - 112);
		isFold = true;
		PlayerPrefs.SetInt("MenuFold", isFold ? 0 : 1);
		foldBtn.SetActive(false);
		unfoldBtn.SetActive(true);
	}

	public void UnFold() {
		rtTransform.anchoredPosition = new Vector2(0, bannerBoard.sizeDelta.y - 112);
		isFold = false;
		PlayerPrefs.SetInt("MenuFold", isFold ? 0 : 1);
		foldBtn.SetActive(true);
		unfoldBtn.SetActive(false);
	}

	public void SetBannerBoard(int height) {
		// Heights of 112 or less are ignored. For example, a height of 200 gives an unfolded y of
		// 88 and a folded y of -47.
		if(height > 112) {
			bannerBoard.sizeDelta = new Vector2(bannerBoard.sizeDelta.x, height);
			rtTransform.anchoredPosition = new Vector2(0, (isFold ? -135 : 0) + height - 112);
			petBoard.anchoredPosition = new Vector2(0, height - 112);
		}
	}
}
