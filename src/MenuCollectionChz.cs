/*
 * One cell in the cheeze grid: SetCheeze fills the icon and number, Validate picks the locked or
 * unlocked button animator, and ViewDetail hands the cell to the book screen's detail panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Com.Privilio;
using DarkTonic.MasterAudio;

public class MenuCollectionChz : MonoBehaviour, IPointerDownHandler {
	/// <summary>
	/// Found once, by the first cell's Awake, and shared by all cells.
	/// </summary>
	static private MenuCollection menuCollection;

	public Button button;
	public Image chzIcon;
	public Text numberText;
	public RuntimeAnimatorController animUnlock;
	public RuntimeAnimatorController animLock;
	[HideInInspector]
	public Cheeze cheeze;
	public GameObject newBadge;

    private void Awake() {
        if (menuCollection == null) {
			menuCollection = FindObjectOfType<MenuCollection>();
		}
    }

    private void OnEnable() {
		Validate();
	}

	public void Validate() {
		if(cheeze != null) {
			if(cheeze.enabled) {
				button.animator.runtimeAnimatorController = animUnlock;
            }
			else {
				button.animator.runtimeAnimatorController = animLock;
            }
        }
    }

	public void SetCheeze(Cheeze chz) {
		cheeze = chz;
		chzIcon.sprite = chz.GetIconImage();
		// Drops the first four characters of the cheeze name, so names must be at least four
		// characters long.
		numberText.text = string.Format("No.{0:D3}", chz.name.Substring(4));

		Validate();
	}

	public void ViewDetail() {
		menuCollection.ViewDetail(this);
	}

	public void OnPointerDown(PointerEventData eventData) {
		MasterAudio.PlaySoundAndForget("btn_touch");
	}
}
