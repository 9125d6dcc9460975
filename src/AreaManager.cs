/*
 * Builds the grid of cheeze areas, three per row, and runs the field economy. Init instantiates
 * one Area per slot, restores its saved data and places the row locks and the slot key. Each frame
 * Tick counts down care timers and turns the summed production of the open areas into seeds, while
 * CheckLoop rerolls conditions and shows talk bubbles near the camera. Skip applies a block of
 * elapsed seconds in one go. OpenArea and OpenLine grow the field and advance the openArea and
 * openHeight counters kept in DataManager, which most other methods read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;
using Firebase.Analytics;
using Spine.Unity;
using Facebook.Unity;

public class AreaManager : MonoBehaviour {
	/// <summary>
	/// Cached singleton; the instance getter fills it on first access and runs Init once.
	/// </summary>
	private static AreaManager _instance;
	/// <summary>
	/// Slots in row-major order, three per row; most loops stop at the first empty area, so filled
	/// areas are expected to come first.
	/// </summary>
	private Area[] areaList;

	public Transform areaBack;
	public Transform areaFront;
	public SkeletonAnimation slotKey;

	/// <summary>
	/// Bit flags read by SetNotification: 1 targets the soonest care timer, 2 the latest; the
	/// default from PlayerPrefs is 2.
	/// </summary>
	[HideInInspector] public int notiType;
	
	/// <summary>
	/// Production per second of all producing open areas; Tick rebuilds it only when some area's
	/// state changes.
	/// </summary>
	public Unit totalPdAmount;
	/// <summary>
	/// Two lock animators used in turn, chosen by lockIndex.
	/// </summary>
	public Animator[] lineLock;
	public Animator lineLast;
	public Animator pubEntrance;
	
	/// <summary>
	/// Whether each area was producing at the last Tick, used to detect changes.
	/// </summary>
	private bool[] areaProduct;
	private bool areaCheck;
	private int lockIndex;
	
	/// <summary>
	/// CheckLoop lowers talkTimer by 0.1 per call and shows talk when it drops below zero, then
	/// resets it to talkDelay.
	/// </summary>
	public float talkDelay = 60f;
	private float talkTimer;

	public static AreaManager instance {
		get {
			if(!_instance) {
				_instance = FindObjectOfType<AreaManager>();
				_instance.Init();
			}

			return _instance;
		}
	}

	/// <summary>
	/// Number of unlocked rows, stored in the save data.
	/// </summary>
	public int openHeight {
		get {return DataManager.instance.area.openHeight;}
		set {DataManager.instance.area.openHeight = value;}
	}

	/// <summary>
	/// Number of opened areas, which is also the index of the next area OpenArea fills.
	/// </summary>
	public int openArea {
		get {return DataManager.instance.area.openArea;}
		set {DataManager.instance.area.openArea = value;}
	}

	private void Init() {
		// One slot per cheeze plus three more.
		areaList = new Area[CheezeManager.instance.GetList().Length + 3];
		areaProduct = new bool[areaList.Length];
		for(int i=0; i<areaList.Length; i++) {
			// Column and row from the index; for i = 4, x = 1 and y = 1, giving world position (0,
			// 9.15).
			int x = i % 3;
			int y = i / 3;
			GameObject _obj = (GameObject)Instantiate(Resources.Load("Area"), new Vector3(-2.4f + 2.4f * x, 5.95f + 3.2f * y), Quaternion.identity);
			_obj.transform.parent = areaBack;
			_obj.name = string.Format("area_{0}", i+1);
			Area _area = _obj.GetComponent<Area>();
			_area.areaIndex = i;
			// A stored index equal to -AreaRandomRange is replaced by a random value from
			// -(AreaRandomRange-1) to -1, since the int Random.Range excludes its maximum.
			if(DataManager.instance.area.GetCheezeIndex(i) == -Const.AreaRandomRange) {
				DataManager.instance.area.SetCheezeIndex(i, -UnityEngine.Random.Range(1, Const.AreaRandomRange));
			}
			_area.LoadData();
			areaList[i] = _area;
		}

		// Local units are 320 per row; with 12 cheezes there are 4 rows and the last line sits at
		// y = 1920.
		lineLast.transform.localPosition = new Vector2(0, 640 + 320 * (CheezeManager.instance.GetList().Length / 3));
		notiType = PlayerPrefs.GetInt("cheeze_noti", 2);

		lockIndex = 0;
		// While locked rows remain, lock 0 sits just above the open rows; otherwise it is parked
		// at (10, 19).
		if(openHeight < CheezeManager.instance.GetList().Length / 3) {
			lineLock[0].transform.localPosition = new Vector2(0, 640 + 320 * openHeight);
		} else {
			lineLock[0].transform.localPosition = new Vector2(10, 19);
		}
		lineLock[1].transform.localPosition = new Vector2(10, 19);

		SetSlotKey();

		// The pub entrance opens only after nine areas are open and the pub tutorial is marked
		// finished.
		if(openArea >= 9 && PlayerPrefs.GetInt(string.Format("tutorial_{0}_end" , (int)TutorialManager.TYPE.PUB_OPEN)) == 1) {
			pubEntrance.Play("PubToFieldOpen");
		}

		DataManager.instance.achievement.Get(Enums.Achievement.CHZ_COUNT).Doing(Unit.zero);
	}

	/// <summary>
	/// Gives each field cheeze whose care timer has run out a random condition, then handles the
	/// talk timer.
	/// </summary>
	public void CheckLoop() {
		for(int i=0; i<areaList.Length; i++) {
			if(areaList[i].IsEmpty()) {
				break;
			}

			if(areaList[i].cheeze.status == Cheeze.STATUS_TYPE.FIELD && areaList[i].cheeze.careTick <= 0f) {
				areaList[i].cheeze.SetCondition((Cheeze.CONDITION_TYPE)UnityEngine.Random.Range(0, (int)Cheeze.CONDITION_TYPE.COUNT));
			}
		}
		
		// The talk timer stays frozen while sharing is in progress.
		if(!ShareScript.instance.isSharing) {
			talkTimer -= 0.1f;
		}
		if(talkTimer < 0) {
			talkTimer = talkDelay;
			// First area of the two rows near the camera; at camera y 12.8, (12.8 - 6.4) / 3.2 = 2
			// rows, so index 6.
			int _topIndex = (int)((Camera.main.transform.position.y - 3.2f * 2f) / 3.2f) * 3;
			if(_topIndex < 0) {_topIndex = 0;}
			int _randomOffset = UnityEngine.Random.Range(0, 6);
			// There is a 70% chance that the first speaker gets ShowTalk(false) and the second
			// ShowTalk(true). The first speaker is picked only when the sixth area of the window
			// is filled.
			bool _myTalk = UnityEngine.Random.Range(0, 10) < 7;
			if(!areaList[_topIndex + 5].IsEmpty()) {
				// Starts at a random slot and wraps modulo 6, so each of the six slots is tried
				// once.
				for(int i=0; i<6; i++) {
					if(!areaList[_topIndex + _randomOffset].IsEmpty()
						&& areaList[_topIndex + _randomOffset].cheeze.isActiveAndEnabled && areaList[_topIndex + _randomOffset].cheeze.status == Cheeze.STATUS_TYPE.FIELD && !areaList[_topIndex + _randomOffset].cheeze.haveQuest
						&& !areaList[_topIndex + _randomOffset].talkGroup.gameObject.activeSelf) {
						areaList[_topIndex + _randomOffset].ShowTalk(!_myTalk);
						break;
					}
					_randomOffset = (_randomOffset + 1) % 6;
				}
			}
			// The second speaker is chosen the same way but ignores whether a talk bubble is
			// already showing.
			_randomOffset = UnityEngine.Random.Range(0, 6);
			for(int i=0; i<6; i++) {
				if(!areaList[_topIndex + _randomOffset].IsEmpty()
					&& areaList[_topIndex + _randomOffset].cheeze.isActiveAndEnabled && areaList[_topIndex + _randomOffset].cheeze.status == Cheeze.STATUS_TYPE.FIELD && !areaList[_topIndex + _randomOffset].cheeze.haveQuest) {
					areaList[_topIndex + _randomOffset].ShowTalk(_myTalk);
					break;
				}
				_randomOffset = (_randomOffset + 1) % 6;
			}
		}
	}
	
	/// <summary>
	/// Per-frame update that runs each area's Tick and converts production into seeds.
	/// </summary>
	public void Tick() {
		areaCheck = false;
		for(int i=0; i<areaList.Length; i++) {
			if(areaList[i].IsEmpty()) {
				break;
			}
			areaList[i].Tick();

			// Care timers run at the CHZ_STACK artifact rate and pause while the CHEEZE_STACK
			// bonus is active.
			if(areaList[i].cheeze.careTick > 0f && !DataManager.instance.bonus.Get(Enums.Bonus.CHEEZE_STACK).IsActive()) {
				areaList[i].cheeze.careTick -= Time.deltaTime * DataManager.instance.artifact.Get(Enums.Artifact.CHZ_STACK).Effect;
			}
			
			// Marks a rebuild when an area's data was reloaded or its producing state flipped.
			if(!areaList[i].isValidData || areaProduct[i] != (areaList[i].cheeze.status == Cheeze.STATUS_TYPE.FIELD)) {
				areaList[i].isValidData = true;
				areaProduct[i] = areaList[i].cheeze.status == Cheeze.STATUS_TYPE.FIELD;
				areaCheck = true;
			}
		}

		if(areaCheck) {
			totalPdAmount = Unit.zero;
			// Only the first openArea slots count toward production.
			for(int i=0; i<openArea; i++) {
				if(!areaProduct[i]) continue;
				totalPdAmount += areaList[i].GetProductAmount(0);
			}
		}

		// Seeds this frame are the total times deltaTime, times the bonus effect if active; 10 ×
		// 0.02 × 2 = 0.4.
		if(totalPdAmount.isOverZero()) {
			Unit pdAmount;
			var cheezeProduct = DataManager.instance.bonus.Get(Enums.Bonus.CHEEZE_PRODUCT);
			if(cheezeProduct.IsActive()) {
				pdAmount = totalPdAmount * (Time.deltaTime * cheezeProduct.effect);
			} else {
				pdAmount = totalPdAmount * (double)Time.deltaTime;
			}

			DataManager.instance.achievement.Get(Enums.Achievement.CHZ_PRODUCT).Doing(pdAmount);
			SeedManager.instance.RewardSeed(pdAmount);
		}
	}

	/// <summary>
	/// Applies the given number of elapsed seconds at once, for production and care timers.
	/// </summary>
	public void Skip(float second) {
		BonusData.Bonus cheezeStack = DataManager.instance.bonus.Get(Enums.Bonus.CHEEZE_STACK);
		BonusData.Bonus cheezeProduct = DataManager.instance.bonus.Get(Enums.Bonus.CHEEZE_PRODUCT);

		for(int i=0; i<areaList.Length; i++) {
			if(areaList[i].IsEmpty()) {
				break;
			}

			float second_wk = second;
			if(areaList[i].cheeze.status == Cheeze.STATUS_TYPE.FIELD) {
				// Production lasts only while care time remains; with 100 seconds elapsed and
				// careTick 30, 30 seconds are paid.
				if(areaList[i].cheeze.careTick < second_wk) {
					second_wk = areaList[i].cheeze.careTick;
				}
				if(second_wk > 0f) {
					Unit _pdAmount = areaList[i].GetProductAmount(0);
					if(cheezeProduct.IsActive()) {
						// Splits boosted and plain time; with timer 10 and 30 seconds, 10 s are
						// paid at the effect rate and 20 s at the plain rate.
						if(cheezeProduct.timer > second_wk) {
							SeedManager.instance.RewardSeed(_pdAmount * (double)second_wk * cheezeProduct.effect);
						} else {
							SeedManager.instance.RewardSeed(_pdAmount * (double)cheezeProduct.timer * cheezeProduct.effect);
							SeedManager.instance.RewardSeed(_pdAmount * (double)(second_wk - cheezeProduct.timer));
						}
					} else {
						SeedManager.instance.RewardSeed(_pdAmount * (double)second_wk);
					}

					DataManager.instance.achievement.Get(Enums.Achievement.CHZ_PRODUCT).Doing(_pdAmount * (double)second_wk);
				}
			}
			// Time covered by the stack bonus timer does not reduce careTick; only the excess past
			// it counts. A careTick already at or below zero is set to 0.
			if(areaList[i].cheeze.careTick > 0f) {
				if(cheezeStack.IsActive()) {
					if(cheezeStack.timer < second) {
						areaList[i].cheeze.careTick -= (second - cheezeStack.timer) * DataManager.instance.artifact.Get(Enums.Artifact.CHZ_STACK).Effect;
					}
				} else {
					areaList[i].cheeze.careTick -= second * DataManager.instance.artifact.Get(Enums.Artifact.CHZ_STACK).Effect;
				}
			} else {
				areaList[i].cheeze.careTick = 0f;
			}
		}
	}

	public Area[] GetList() {
		return areaList;
	}

	public Area GetArea(int index) {
		return areaList[index];
	}

	/// <summary>
	/// Matches by Unity instance ID, skips empty slots instead of stopping, and returns null when
	/// nothing matches.
	/// </summary>
	public Area FindCheeze(Cheeze _cheeze) {
		for(int i=0; i<areaList.Length; i++) {
			if(areaList[i].IsEmpty()) {continue;}
			if(areaList[i].cheeze.GetInstanceID() == _cheeze.GetInstanceID()) {
				return areaList[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Draws random cheeze indices until it finds a disabled cheeze, then binds it to the next
	/// slot. openArea is read before it is incremented, so the event logs a zero-based index.
	/// </summary>
	public Area OpenArea() {
		int _cheezeIndex;
		do {
			_cheezeIndex = UnityEngine.Random.Range(0, CheezeManager.instance.GetList().Length);
		} while(CheezeManager.instance.GetCheeze(_cheezeIndex).enabled);
		Area _openArea = areaList[openArea];
		Cheeze _cheeze = CheezeManager.instance.GetCheeze(_cheezeIndex);
		_cheeze.house = _openArea.chzIndex;
		// Floor and nametag each get a random value from -3 to -1.
		_cheeze.floor = -UnityEngine.Random.Range(1, 4);
		_cheeze.nametag = -UnityEngine.Random.Range(1, 4);
		DataManager.instance.area.SetCheezeIndex(_openArea.areaIndex, _cheezeIndex);
		GameController.instance.ZoomIn(_openArea);
		StartCoroutine(OpenAreaResult(_openArea));
		LogAreaOpenEvent(openArea.ToString(), 0);
		openArea ++;
		return _openArea;
	}

	/// <summary>
	/// Sends a Facebook app event named areaOpen with the area number as a parameter.
	/// </summary>
	public void LogAreaOpenEvent(string areaNumber, double valToSum)
    {
        var parameters = new Dictionary<string, object>();
        parameters["areaNumber"] = areaNumber;

        FB.LogAppEvent("areaOpen", (float)valToSum, parameters);
    }

	/// <summary>
	/// Times the unlock sequence: 1 s, slot animation and particles, 4 s, load and show the cheeze,
	/// 0.3 s, move the slot key, 1.5 s, popup.
	/// </summary>
	IEnumerator OpenAreaResult(Area area) {
		int totalLv = 0;
		for(int i=0; i<areaList.Length; i++) {
			if(areaList[i].IsEmpty()) {
				break;
			}
			totalLv += areaList[i].cheeze.level;
		}
		
		yield return new WaitForSeconds(1f);
		slotKey.state.SetAnimation(0, "slot_open_af", false);
		slotKey.state.AddAnimation(0, "slot_open", true, 0);

		ParticleSystem ptc = slotKey.GetComponentInChildren<ParticleSystem>();
		ptc.GetComponent<Renderer>().sortingLayerName = "Cheeze";
		ptc.GetComponent<Renderer>().sortingOrder = 4;
		ptc.Play();
		yield return new WaitForSeconds(4f);
		area.LoadData();
		area.SetCheeze();
		area.Care();
		area.cheeze.PlayCheers(2);
		yield return new WaitForSeconds(0.3f);
		SetSlotKey();
		GameController.instance.CheckScrollLimit();
		yield return new WaitForSeconds(1.5f);
		PopupManager.instance.popupGetCheeze.ShowGetCheeze(area);
	}

	/// <summary>
	/// Unlocks the next row and reloads its three areas; when openHeight becomes 2, indices 3 to 5
	/// are reloaded.
	/// </summary>
	public void OpenLine() {
		MasterAudio.PlaySoundAndForget("line_open");
		
		openHeight ++;
		for(int i=openHeight * 3 - 3; i<openHeight * 3; i++) {
			areaList[i].LoadData();
		}
		
		lineLock[lockIndex].Play("LineLock_Open");
		lineLock[lockIndex].GetComponentInChildren<ParticleSystem>().Play();
		// The lock just opened is left in place, and the other animator becomes the next row's
		// lock if one remains.
		lockIndex = (lockIndex + 1) % 2;
		
		if(openHeight < CheezeManager.instance.GetList().Length / 3) {
			lineLock[lockIndex].Play("LineLock_Lock");
			lineLock[lockIndex].transform.localPosition = new Vector2(0, 640 + 320 * openHeight);
		}
		
		SetSlotKey();
		GameController.instance.CheckScrollLimit();
		GameController.instance.SaveData();
	}

	/// <summary>
	/// Hides the slot key, then shows it at the first empty area whose row (i / 3) is already
	/// unlocked.
	/// </summary>
	public void SetSlotKey() {
		slotKey.gameObject.SetActive(false);
		for(int i=0; i<areaList.Length; i++) {
			if(areaList[i].IsEmpty() && openHeight > i / 3) {
				slotKey.gameObject.SetActive(true);
				slotKey.transform.position = areaList[i].transform.position + new Vector3(0, -0.26f, 0);
				slotKey.state.SetAnimation(0, "slot_open", true);
				break;
			}
		}
	}

	/// <summary>
	/// Among areas with positive care time, flag 1 marks the smallest timer with SetNoti. Flag 2
	/// schedules a local notification for the largest one, only when that area is in the field.
	/// </summary>
	public void SetNotification() {
		float bigTick = 0;
		float smallTick = float.MaxValue;
		Area bigArea = null;
		Area smallArea = null;
		for(int i=0; i<areaList.Length; i++) {
			if(areaList[i].IsEmpty() || areaList[i].cheeze.careTick <= 0f) continue;
			if((notiType & 1) == 1
				&& smallTick > areaList[i].cheeze.careTick) {
				smallTick = areaList[i].cheeze.careTick;
				smallArea = areaList[i];
			}
			if((notiType & 2) == 2
				&& bigTick < areaList[i].cheeze.careTick) {
				bigTick = areaList[i].cheeze.careTick;
				bigArea = areaList[i];
			}
		}
		if((notiType & 1) == 1 && smallArea != null) {
			smallArea.SetNoti();
		}
		if((notiType & 2) == 2 && bigArea != null) {
			BonusData.Bonus cheezeStack = DataManager.instance.bonus.Get(Enums.Bonus.CHEEZE_STACK);
			// Delay in seconds is the bonus timer plus careTick / artifact effect; timer 30 with
			// careTick 120 and effect 2 gives 90.
			float _remain = 0;
			if(cheezeStack.IsActive()) {
				_remain += cheezeStack.timer;
			}
			_remain += bigArea.cheeze.careTick / DataManager.instance.artifact.Get(Enums.Artifact.CHZ_STACK).Effect;

			if(bigArea.cheeze.status == Cheeze.STATUS_TYPE.FIELD) {
				string _title = I2.Loc.LocalizationManager.GetTermTranslation("noti_condition_title");
				string _message = I2.Loc.LocalizationManager.GetTermTranslation("noti_condition_description_all");
				SA.CrossPlatform.Notifications.UM_iNotificationsClient _cli = SA.CrossPlatform.Notifications.UM_NotificationCenter.Client;
				SA.CrossPlatform.Notifications.UM_Notification _notif = new SA.CrossPlatform.Notifications.UM_Notification();
				_notif.SetTitle(_title);
				_notif.SetBody(_message);
				SA.CrossPlatform.Notifications.UM_TimeIntervalNotificationTrigger _trigger = new SA.CrossPlatform.Notifications.UM_TimeIntervalNotificationTrigger((long)_remain);
				SA.CrossPlatform.Notifications.UM_NotificationRequest _req = new SA.CrossPlatform.Notifications.UM_NotificationRequest(2, _notif, _trigger);
				_cli.AddNotificationRequest(_req, (result) => {});
			}
		}
	}
}
