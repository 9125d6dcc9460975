/*
 * Runs the free-bonus delivery quest and the bonus timers. CheckLoop attaches a pending bonus to a
 * random open area's cheeze or cancels it when that cheeze leaves the field. Skip, also called by
 * Tick with deltaTime, counts down the delivery timer and every active timed bonus.
 */
using System.Collections.Generic;
using UnityEngine;

public class BonusManager : MonoBehaviour {
	private static BonusManager _instance;

	/// <summary>
	/// Shared with the save data, so its timer and area persist.
	/// </summary>
	private BonusData.Deliver bonusDeliver;

	public static BonusManager instance {
		get {
			if(!_instance) {
				_instance = FindObjectOfType<BonusManager>();
				_instance.Init();
			}

			return _instance;
		}
	}

	private void Init() {
		bonusDeliver = DataManager.instance.bonus.deliver;
	}

	public void CheckLoop() {
		if(ShareScript.instance.isSharing) return;

		//bonus delivery
		if(bonusDeliver.isActive) {
			Cheeze _cheeze = AreaManager.instance.GetArea(bonusDeliver.areaIdx).cheeze;
			// A cheeze that has left the field loses the quest and the delivery ends.
			if(_cheeze.status != Cheeze.STATUS_TYPE.FIELD) {
				_cheeze.haveQuest = false;

				_cheeze.SetAnimation();
				bonusDeliver.isActive = false;
			} else if(!ShareScript.instance.isSharing && !_cheeze.haveQuest) {
				_cheeze.haveQuest = true;
				_cheeze.SetAnimation();
			}
		} else if(bonusDeliver.timer <= 0f) {
			// Picks among bonuses that are free and not yet running.
			List<BonusData.Bonus> _freeBonusList = DataManager.instance.bonus.Filter((BonusData.Bonus bonus) => {
				return (bonus.IsFree() && !bonus.IsActive());
			});
			// If the random area is empty or not free, nothing is scheduled; the timer stays at or
			// below zero, so the next call tries again.
			Area _area = AreaManager.instance.GetArea(Random.Range(0, AreaManager.instance.openArea));
			if(_freeBonusList.Count > 0 && (!_area.IsEmpty() && _area.IsFree())) {
				bonusDeliver.type = _freeBonusList[Random.Range(0, _freeBonusList.Count)].type;
				bonusDeliver.areaIdx = _area.areaIndex;
				bonusDeliver.isActive = true;
				// The next delivery interval starts counting only after this one ends, because
				// Skip pauses the timer while a delivery is active.
				bonusDeliver.timer = Const.BonusInterval;
			}
		}
	}

	public void Tick() {
		Skip(Time.deltaTime);
	}

	public void Skip(float dt) {
		// No timer moves until at least one area is open.
		if(AreaManager.instance.openArea > 0) {
			//bonusDeliver timer
			if(!bonusDeliver.isActive) {
				bonusDeliver.timer -= dt;
			}

			//bonus timer check
			List<BonusData.Bonus> _bonus = DataManager.instance.bonus.Filter((BonusData.Bonus bonus) => {
				// Only active bonuses with a positive duration are counted down.
				return (bonus.IsActive() && bonus.duration > 0);
			});
			foreach(BonusData.Bonus bonus in _bonus) {
				bonus.timer -= dt;
			}
		}
	}
}
