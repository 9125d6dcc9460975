/*
 * Keeps the basket UI in step with the game state. Each frame it fades the basket canvas out in
 * pet mode and back in in field mode. It also starts or stops the bonus animation and particles
 * when the PLAYER_PRODUCT bonus turns on or off. BasketAnimate plays the tap reaction.
 */
using UnityEngine;
using Spine.Unity;

public class Basket : MonoBehaviour {
	private static Basket _instance;
	
	public Animator basketAnimator;
	public ParticleSystem basketParticle;
	public Transform seedGroup;

	private CanvasGroup canvasGroup;
	/// <summary>
	/// Copied into the particle material's alpha each frame while the particles play.
	/// </summary>
	public float alpha;
	private Renderer particleRenderer;

	public static Basket instance {
		get {
			if(!_instance) {
				_instance = FindObjectOfType<Basket>();
				_instance.Init();
			}

			return _instance;
		}
	}

	private void Init() {
		canvasGroup = GetComponent<CanvasGroup>();
		
		particleRenderer = basketParticle.GetComponent<Renderer>();
		particleRenderer.sortingLayerName = "UI";
		particleRenderer.sortingOrder = -9;
	}

	public void Tick() {
		// Fades at twice zoomSpeed per second; other UI modes leave the alpha unchanged.
		if(canvasGroup.alpha > 0f && UIController.instance.uiMode == UIController.UI_MODE.PET) {
			canvasGroup.alpha -= Time.deltaTime * Const.zoomSpeed * 2f;
		} else if(canvasGroup.alpha < 1f && UIController.instance.uiMode == UIController.UI_MODE.FIELD) {
			canvasGroup.alpha += Time.deltaTime * Const.zoomSpeed * 2f;
		}
		if(basketParticle.isPlaying) {
			particleRenderer.material.color = new Color(particleRenderer.material.color.r, particleRenderer.material.color.g, particleRenderer.material.color.b, alpha);
		}

		if(DataManager.instance.bonus.Get(Enums.Bonus.PLAYER_PRODUCT).IsActive()) {
			// The animator's isBonus flag latches the state, so the particles are started or
			// stopped only when the state changes.
			if(!basketAnimator.GetBool("isBonus")) {
				basketAnimator.SetBool("isBonus", true);
				basketParticle.Play();
			}
		} else if(!DataManager.instance.bonus.Get(Enums.Bonus.PLAYER_PRODUCT).IsActive() && basketAnimator.GetBool("isBonus")) {
			basketAnimator.SetBool("isBonus", false);
			basketParticle.Stop();
		}
	}

	public void BasketAnimate() {
		if(DataManager.instance.bonus.Get(Enums.Bonus.PLAYER_PRODUCT).IsActive()) {
			// Layer -1 with time 0 restarts the clip on every tap.
			basketAnimator.Play("basket_touch_tapbonus", -1, 0);
		} else {
			basketAnimator.Play("basket_touch", -1, 0);
		}
	}
}
