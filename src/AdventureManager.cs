using UnityEngine;

/// <summary>
/// Runs the saved adventure every frame and on time away, and holds the adventure menu.
/// </summary>
public class AdventureManager : MonoBehaviour {
	private static AdventureManager _instance;

	private AdventureData adventure;

	public MenuAdventure menuAdventure;

	public static AdventureManager instance {
		get {
			if(!_instance) {
				_instance = FindObjectOfType<AdventureManager>();
				_instance.Init();
			}

			return _instance;
		}
	}

	private void Init() {
		adventure = DataManager.instance.adventure;
	}

	public AdventureData GetAdventure() {
		return adventure;
	}

	/// <summary>
	/// The running or finished adventure whose party holds this plot, else null.
	/// </summary>
	public AdventureData FindArea(Area area) {
		if(adventure.state != AdventureData.STATE.NONE && adventure.areaList.Contains(area.areaIndex)) {
			return adventure;
		}

		return null;
	}

	public void Tick(bool isSkip) {
		adventure.Tick(Time.deltaTime, isSkip);
	}

	public void Skip(float dt) {
		adventure.Tick(dt, true);
	}
}
