using UnityEngine;

/// <summary>
/// Achievement pop-up: opens the platform's achievement and leaderboard screens. Opening it clears
/// the achievement badges of the bottom menu.
/// </summary>
public class MenuAchievement : MonoBehaviour {
	void OnEnable() {
		foreach(Enums.Achievement type in System.Enum.GetValues(typeof(Enums.Achievement))) {
			DataManager.instance.achievement.Get(type).badge = false;
		}
	}

	public void ShowAchievement() {
		GameService.ShowAchievement();
	}

	public void ShowLeaderboard() {
		GameService.ShowLeaderboard();
	}

	void Update() {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			gameObject.SetActive(false);
		}
	}
}
