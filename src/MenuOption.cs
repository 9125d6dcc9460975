/*
 * Options screen: on enable it loads the toggles from PlayerPrefs and from the area manager's
 * notification mask. It applies audio mutes as the toggles change, and writes everything back when
 * disabled, including when Escape closes it. It also shows how long ago the cloud backup was
 * saved.
 */
using UnityEngine;
using UnityEngine.UI;
using Com.Privilio;
using System;
using SA.CrossPlatform.Cloud;
using DarkTonic.MasterAudio;

public class MenuOption : MonoBehaviour {
	public Toggle bgmToggle;
	public Toggle fxToggle;
	public Toggle firstCareToggle;
	public Toggle lastCareToggle;
	public Text idText;
	public InputField idField;
	public Text cloudText;

	private void OnEnable() {
		bgmToggle.isOn = PlayerPrefs.GetInt("bgmOn", 1) == 1;
		fxToggle.isOn = PlayerPrefs.GetInt("fxOn", 1) == 1;
		// Bit 0 of notiType is the first-care toggle and bit 1 is the last-care toggle.
		firstCareToggle.isOn = (AreaManager.instance.notiType & (1 << 0)) == (1 << 0);
		lastCareToggle.isOn = (AreaManager.instance.notiType & (1 << 1)) == (1 << 1);

		BackupValidate();

		Debug.Log(System.DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"));
	}

	private void OnDisable() {
		SaveOption();
	}

	public void ValueChanged() {
		MasterAudio.PlaylistsMuted = !bgmToggle.isOn;
		MasterAudio.MixerMuted = !fxToggle.isOn;
	}

	public void SaveOption() {
		// Both toggles on give 3, and only the last one on gives 2.
		AreaManager.instance.notiType =
			(firstCareToggle.isOn ? (1 << 0) : 0)
			| (lastCareToggle.isOn ? (1 << 1) : 0);
		PlayerPrefs.SetInt("cheeze_noti", AreaManager.instance.notiType);

		PlayerPrefs.SetInt("bgmOn", bgmToggle.isOn ? 1 : 0);
		PlayerPrefs.SetInt("fxOn", fxToggle.isOn ? 1 : 0);
	}

	public void ViewFacebookPage() {
		Application.OpenURL("https://facebook.com/000000000000000");
	}

	void Update() {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			gameObject.SetActive(false);
		}
	}

	public void BackupValidate() {
		if(CloudManager.instance.isLoaded) {
			// One tick is 100 ns, so the divisors below are ticks per day, hour, minute and
			// second.
			long diff = System.DateTime.UtcNow.Ticks - CloudManager.instance.savedTime.Ticks;
			// Over 7 days shows the save date. Otherwise each unit shows once the next smaller
			// unit passes its limit; for example, 30 hours is over 24 hours and shows "1 days
			// ago".
			if(diff / 864000000000L > 7) {
				cloudText.text = CloudManager.instance.savedTime.ToString("yyyy-MM-dd");
			}
			else if(diff / 36000000000L > 24) {
				cloudText.text = string.Format("{0} days ago", diff / 864000000000L);
			}
			else if(diff / 600000000L > 60) {
				cloudText.text = string.Format("{0} hours ago", diff / 36000000000L);
			}
			else if(diff / 10000000L > 60) {
				cloudText.text = string.Format("{0} minutes ago", diff / 600000000L);
			}
			else {
				cloudText.text = string.Format("{0} seconds ago", diff / 10000000L);
			}
		}
		else {
			cloudText.text = "Unconnected";
		}
	}

	public void OnIdFieldSelect() {
	}
}
