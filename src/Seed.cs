/*
 * Animates one seed flying from a start point to a landing point in the clicker UI and then fading
 * out. Throw sets up a player tap: it computes the production amount with any player-product
 * bonus, shows a "+amount" label, plays a sound and records tap achievements. ThrowByCheeze
 * launches a label-free seed from far to one side. Update moves a thrown seed along a sine arc and
 * switches it to DROP once it falls below the landing height after the apex, crediting a player
 * seed's amount at that moment. It then fades the seed over 0.8 s and returns it inactive to STAY.
 * Reset restores a reused seed's alpha and transform, and must come before each throw.
 */
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class Seed : MonoBehaviour
{
    public enum STATE
    {
        THROW, DROP, STAY
    }

    public enum TYPE
    {
        USER, CHEEZE
    }




    /// <summary>
    /// Peak of the arc, in units of 100 UI pixels above begin.y.
    /// </summary>
    public float height;
    /// <summary>
    /// Seconds the flight takes; the progress ratio t / delay stops at 1.
    /// </summary>
    public float delay;
    float t;
    float sinceThrow;
    /// <summary>
    /// dir is end minus begin, so x moves linearly from begin.x to end.x as the ratio goes from 0
    /// to 1.
    /// </summary>
    Vector2 begin, end, dir;

    Transform localTrans;

    Image image;
    RectTransform imgTrans;

    Text text;
    RectTransform txtTrans;

    
    public STATE state;
    public TYPE type;

    public Unit pdAmount;

    public CanvasGroup textGroup;

    Color textColor;

    // Use this for initialization
    void Awake()
    {
        localTrans = transform;

        image = GetComponentInChildren<Image>();
        imgTrans = image.rectTransform;

        text = GetComponentInChildren<Text>();
        txtTrans = text.rectTransform;

        state = STATE.STAY;
        
        textColor = new Color(246.0f / 255.0f, 255.0f / 255.0f, 0.0f);
    }

    // Update is called once per frame
    void Update()
    {
        // sinceThrow counts the time since the user's throw. IsClicker relies on it.
        sinceThrow += Time.deltaTime;
        if (state == STATE.THROW)
        {
            t += Time.deltaTime;
            float ratio = t / delay;
            if (ratio > 1.0f)
            {
                ratio = 1.0f;
            }
            // y ignores end.y: it is begin.y plus sin(pi * ratio) * height * 100. With height 3
            // the seed is 300 above begin.y at ratio 0.5 and back at begin.y at ratio 1.
            imgTrans.anchoredPosition = new Vector2(begin.x + dir.x * ratio, begin.y + Mathf.Sin(Mathf.PI * ratio) * height * 100.0f);
            imgTrans.eulerAngles = new Vector3(0.0f, 0.0f, imgTrans.eulerAngles.z + 720.0f * Time.deltaTime);
            
            if (textGroup.alpha > 0)
            {
                // The label stays fully opaque for 0.3 s, then fades at 5 per second while
                // drifting up and right.
                if (t > 0.3f)
                    textGroup.alpha -= Time.deltaTime * 5;
                // As alpha falls the colour moves back toward textColor: at alpha 1 the offset
                // (100, 44, -43)/255 is fully subtracted, and at alpha 0 none of it is.
                text.color = textColor - new Color(100.0f / 255.0f, 44.0f / 255.0f, -43.0f / 255.0f, 0.0f) * textGroup.alpha;
                txtTrans.anchoredPosition += new Vector2(53, 64) * Time.deltaTime * 2.0f;
            }

            

            // Landing is detected only on the way down, once y drops below end.y after the apex.
            // If the arc never rises above end.y, the seed lands right after the apex.
            if (ratio > 0.5f && imgTrans.anchoredPosition.y < end.y)
            {
                t = 0;
                state = STATE.DROP;
                
                if (type == TYPE.USER)
                {
                    // A player tap's currency is granted on landing, not at the tap; seeds thrown
                    // by a character carry zero and grant nothing.
                    SeedManager.instance.RewardSeed(pdAmount);
                }
            }

            
        }
        
        else if (state == STATE.DROP)
        {
            t += Time.deltaTime;
            if (t < 0.8f)
            {
                // Alpha falls by 1.25 per second, reaching 0 at 0.8 s, when the seed is
                // deactivated and set back to STAY so the pool can reuse it.
                image.color = new Color(1.0f, 1.0f, 1.0f, image.color.a - Time.deltaTime * 1.25f);
            }
            else
            {
                gameObject.SetActive(false);
                state = STATE.STAY;
            }
            
        }
    }

    public void SetParent(Transform parent, bool worldPositionStays)
    {
        localTrans.SetParent(parent, worldPositionStays);
    }

    public void Throw()
    {
        type = TYPE.USER;
        state = STATE.THROW;

        image.sprite = SeedManager.instance.GetSeedImage();
        image.SetNativeSize();

        t = 0.0f;
        sinceThrow = 0.0f;

        pdAmount = DataManager.instance.basket.Production;
        BonusData.Bonus bonus = DataManager.instance.bonus.Get(Enums.Bonus.PLAYER_PRODUCT);
        if (bonus.IsActive())
            pdAmount *= bonus.effect;

        txtTrans.anchoredPosition = new Vector2(218, 433);
        text.text = $"+{pdAmount.ToUnitString()}";
        textGroup.alpha = 1.0f;
        text.color = textColor - new Color(100.0f / 255.0f, 44.0f / 255.0f, -43.0f / 255.0f, 0.0f) * textGroup.alpha;

        imgTrans.eulerAngles = new Vector3(0, 0, Random.Range(0, 360));
        float scale = Random.Range(0.6f, 0.7f);
        imgTrans.localScale = new Vector2(scale, scale);

        // Start x is random in [-200, 240] at y 200; landing x uses the same range at a y of 425
        // to 470.
        begin = new Vector2(Random.Range(-2.0f, 2.4f) * 100.0f, 200.0f);
        end = new Vector2(Random.Range(-2.0f, 2.4f) * 100.0f, Random.Range(4.25f, 4.7f) * 100.0f);

        dir = end - begin;

        
        if (UIController.instance.IsMenu() == false)
        {
            MasterAudio.PlaySoundAndForget( "clicker_touch");
        }
        DataManager.instance.achievement.Get(Enums.Achievement.TAP_COUNT).Doing(Unit.one);
        DataManager.instance.achievement.Get(Enums.Achievement.TAP_PRODUCT).Doing(pdAmount);
    }

    public void ThrowByCheeze(Cheeze chz)
    {
        type = TYPE.CHEEZE;
        state = STATE.THROW;

        image.sprite = SeedManager.instance.GetSeedImage(chz);
        image.SetNativeSize();

        t = 0.0f;

        pdAmount = Unit.zero;
        textGroup.alpha = 0;

        imgTrans.eulerAngles = new Vector3(0, 0, Random.Range(0, 360));
        imgTrans.localScale = Vector3.one;

        // Character seeds start 480 to 500 pixels from centre, on the left or right with even
        // odds.
        begin = new Vector2(Random.Range(4.8f, 5.0f) * 100.0f, 200.0f);
        if (Random.Range(-1.0f, 1.0f) >= 0.0f)
            begin.x *= -1.0f;

        end = new Vector2(Random.Range(-2.0f, 2.4f) * 100.0f, Random.Range(4.25f, 4.7f) * 100.0f);

        dir = end - begin;
    }

    /// <summary>
    /// True for a player seed within one second of Throw while it is still active; SeedManager sums
    /// these seeds' amounts each tick.
    /// </summary>
    public bool IsClicker()
    {
        return isActiveAndEnabled && type == TYPE.USER && sinceThrow < 1.0f;
    }

    /// <summary>
    /// Makes the object active again and restores full alpha, the origin position and unit scale,
    /// all of which the previous flight changed.
    /// </summary>
    public void Reset()
    {
        this.gameObject.SetActive(true);
        this.state = STATE.STAY;
        this.image.color = Color.white;
        this.imgTrans.anchoredPosition = Vector2.zero;
        this.imgTrans.localScale = Vector3.one;
    }
}
