/*
 * Builds the collection book screen: a four-column grid of cheeze entries and a single column of
 * artifact entries, each created from a Resources prefab once in Awake. Update polls area and
 * artifact data every frame to refresh the two tab badges and to pass artifact data to the
 * entries. OnEnable sizes the cheeze grid and clears new-item markers for whichever tab is
 * visible. Entries call back into ViewDetail, which fills the shared detail panel, and disabling
 * the screen closes that panel.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Com.Privilio;

public class MenuCollection : MonoBehaviour {
	public Text titleText;
	public RectTransform chzContentPanel;
	private MenuCollectionChz[] chzItems;
	public RectTransform artifactContentPanel;
	private MenuCollectionArtifact[] artifactItems;
	public GameObject detailPanel;
	public Text detailTitle;
	public SkeletonAnimation detailView;
	public Text detailDesc;
	[HideInInspector]
	public MenuCollectionChz selectedItem;
	public GameObject badgeChz;
	public GameObject badgeArtifact;
	public GameObject shareUI;
	public GameObject shareShot;

	private void Awake() {
		chzItems = new MenuCollectionChz[CheezeManager.instance.GetList().Length];
		for(int i = 0; i < chzItems.Length; i++) {
			// Each cheeze gets a cell at column i % 4 and row i / 4, so i = 5 lands at column 1,
			// row 1. Cells start from a 10-unit margin and step by the cell size plus a 15-unit
			// gap.
			int x = i % 4;
			int y = i / 4;

			GameObject obj = (GameObject)Instantiate(Resources.Load("MenuCollectionChz"));
			RectTransform rt = obj.GetComponent<RectTransform>();
			rt.SetParent(chzContentPanel, false);
			rt.anchoredPosition = new Vector2(10 + x * (rt.sizeDelta.x + 15), -10 - y * (rt.sizeDelta.y + 15));
			chzItems[i] = obj.GetComponent<MenuCollectionChz>();
			chzItems[i].SetCheeze(CheezeManager.instance.GetCheeze(i));
		}

		// The artifact list starts 15 high and grows by one row height plus gap for each entry, so
		// the scroll area fits them all.
		artifactContentPanel.sizeDelta = new Vector2(680, 15);
		int cnt = System.Enum.GetValues(typeof(Enums.Artifact)).Length;
		artifactItems = new MenuCollectionArtifact[cnt];
		for(int i = 0; i < artifactItems.Length; i++) {
			GameObject obj = (GameObject)Instantiate(Resources.Load("MenuCollectionArtifact"));
			RectTransform rt = obj.GetComponent<RectTransform>();
			rt.SetParent(artifactContentPanel, false);
			rt.anchoredPosition = new Vector2(0, -15 - i * (rt.sizeDelta.y + 15));
			artifactItems[i] = obj.GetComponent<MenuCollectionArtifact>();

			artifactContentPanel.sizeDelta += new Vector2(0, rt.sizeDelta.y + 15);
		}
	}

	private void OnEnable() {
		TutorialManager.instance.ViewTutorial(Com.Privilio.TutorialManager.TYPE.MENU_BOOK);

		titleText.text = I2.Loc.LocalizationManager.GetTermTranslation("menu_book");
		// The height allows n / 4 + 1 rows of 169; with 10 cheezes that is 3 rows, giving 15 + 3 *
		// 169 = 522.
		chzContentPanel.sizeDelta = new Vector2(680, 15 + (chzItems.Length / 4 + 1) * 169);
		// Only the visible tab has its markers checked.
		if(chzContentPanel.gameObject.activeInHierarchy) {
			CheckChzBadge();
		}
		else if(artifactContentPanel.gameObject.activeInHierarchy) {
			CheckArtifactBadge();
		}
	}

	private void OnDisable() {
		detailPanel.SetActive(false);
	}

	void Update() {
		bool badgeChzNotice = false;
		bool badgeArtifactNotice = false;
		Area[] areas = AreaManager.instance.GetList();
		for(int i = 0; i < areas.Length; i++) {
			// Filled areas are expected to come first, since the scan stops at the first empty
			// one.
			if(areas[i].IsEmpty()) break;
			if(areas[i].cheeze.badgeBook) {
				badgeChzNotice = true;
			}
		}
		foreach(Enums.Artifact type in System.Enum.GetValues(typeof(Enums.Artifact))) {
			ArtifactData.Artifact data = DataManager.instance.artifact.Get(type);
			// Entries are indexed by the enum's integer value, so artifact values must run from 0
			// to count - 1 in step with the array built in Awake.
			artifactItems[(int)type].SetArtifact(data);
			if(data.badge) {
				badgeArtifactNotice = true;
			}
		}
		badgeChz.SetActive(badgeChzNotice);
		badgeArtifact.SetActive(badgeArtifactNotice);

		if(detailPanel.activeSelf && Input.GetKeyDown(KeyCode.Escape)) {
			detailPanel.SetActive(false);
		}
	}

	public void CheckChzBadge() {
		for(int i = 0; i < chzItems.Length; i++) {
			// Cheezes not found in any area keep their marker unchanged.
			if(AreaManager.instance.FindCheeze(chzItems[i].cheeze) == null) {
				continue;
			}

			chzItems[i].newBadge.SetActive(chzItems[i].cheeze.badgeBook);
		}
	}

	public void CheckArtifactBadge() {
		for(int i = 0; i < artifactItems.Length; i++) {
			// A marker is shown and its flag cleared at the same time, so the next check hides it.
			if(artifactItems[i].artifact.badge) {
				artifactItems[i].newBadge.SetActive(true);
				artifactItems[i].artifact.badge = false;
			}
			else {
				artifactItems[i].newBadge.SetActive(false);
			}
		}
	}

	public void ViewDetail(MenuCollectionChz item) {
		item.cheeze.badgeBook = false;
		item.newBadge.SetActive(false);
		selectedItem = item;

		var cheeze = selectedItem.cheeze;
		detailPanel.SetActive(true);
		detailView.skeletonDataAsset = cheeze.spine.skeletonDataAsset;
		detailView.Initialize(true);
		// Unlocked cheezes show their name, normal colours and the after description. Locked ones
		// get a black silhouette, a ?????? name and the before description. The number is the
		// one-based index padded to three digits, so index 4 gives "005.".
		if(cheeze.enabled) {
			detailTitle.text = string.Format("{0:D3}.{1}", CheezeManager.instance.GetIndexOfCheeze(cheeze) + 1, cheeze.GetName());
			detailView.skeleton.SetColor(Color.white);
			detailDesc.text = I2.Loc.LocalizationManager.GetTermTranslation(string.Format("{0}_afterdescription", cheeze.name));
		}
		else {
			detailTitle.text = string.Format("{0:D3}.??????", CheezeManager.instance.GetIndexOfCheeze(cheeze) + 1);
			detailView.skeleton.SetColor(Color.black);
			detailDesc.text = I2.Loc.LocalizationManager.GetTermTranslation(string.Format("{0}_beforedescription", cheeze.name));
		}
	}
}
