/*
 * Animates one item icon with an amount label. Throw shows it and starts a one-second arc from a
 * fixed start point to a random landing point. Update moves and spins the icon, then fades it and
 * hides it. Reset hides it at once, and the state field carries the phase between frames.
 */
using UnityEngine;
using UnityEngine.UI;

public class FxSeed : MonoBehaviour
{
	public RectTransform rtTransform;
	public Image img;
	public Text text;
	public CanvasGroup textGroup;
	private Vector2 beginPos;
	private Vector2 endPos;
	private Vector2 delta;
	public float moveX;
	private float tick;
	public STATE state;


	public enum STATE
	{
		THROW, DROP, STAY
	}


	public void Throw(Unit amount)
	{
		gameObject.SetActive(true);
		img.color = Color.white;
		text.text = amount.ToUnitString();
		textGroup.alpha = 0;

		beginPos = new Vector2(200, 290);
		// The landing x is random within 250 units of centre, so the spin rate, which comes from
		// delta.x, changes from throw to throw.
		endPos = new Vector2(Random.Range(-250f, 250f), 250);
		delta = endPos - beginPos;

		tick = 0;
		moveX = 0;
		state = STATE.THROW;
	}


	public void Reset()
	{
		state = STATE.STAY;
		rtTransform.anchoredPosition = beginPos;
		textGroup.alpha = 0;
		gameObject.SetActive(false);
	}


	private void Update()
	{
		tick += Time.deltaTime;
		if (state == STATE.THROW)
		{
			img.rectTransform.Rotate(new Vector3(0, 0, Time.deltaTime * delta.x));
			if (tick > 1)
			{
				tick = 1;
				state = STATE.DROP;
				textGroup.alpha = 1;
			}

			// Both halves of the arc meet at tick 0.5, because 290 + 200 = 250 + 240 = 490; at
			// tick 1 the sine is 0, so the icon lands on endPos.y.
			if (tick < 0.5f)
				rtTransform.anchoredPosition = new Vector2(moveX + beginPos.x + delta.x * tick, beginPos.y + Mathf.Sin(Mathf.PI * tick) * 200);
			else
				rtTransform.anchoredPosition = new Vector2(moveX + beginPos.x + delta.x * tick, endPos.y + Mathf.Sin(Mathf.PI * tick) * 240);
		}
		else if (state == STATE.DROP)
		{
			rtTransform.anchoredPosition = new Vector2(moveX + endPos.x, endPos.y);
			// The image fades twice as fast as the label and is gone after half a second, while
			// the label's alpha ends the phase after one second.
			img.color = new Color(1, 1, 1, img.color.a - Time.deltaTime*2);
			textGroup.alpha -= Time.deltaTime;
			if (textGroup.alpha <= 0)
			{
				state = STATE.STAY;
				rtTransform.anchoredPosition = beginPos;
				gameObject.SetActive(false);
			}
		}
	}
}
