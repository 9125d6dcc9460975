/*
 * A juggling minigame: the character walks back and forth throwing items upward with Rigidbody2D
 * physics, and each tap on an item bounces it back up for one point. A collision reported to this
 * component deactivates the colliding object and, outside fever, starts a 3-second penalty that
 * blocks throws and blinks the character. Score thresholds raise the level, adding items and
 * reward, and the first two also start a 5-second fever in which every slot is thrown quickly. The
 * controller calls Tick once per frame during PLAY, while Pause and Resume freeze and restore item
 * velocities.
 */
using DarkTonic.MasterAudio;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class Minigame_02 : MinigameCommon
{
    private enum ITEM_CODE
    {
        ITEM,
        FEVER,
    }

    private enum ITEM_STATE
    {
        READY,
        THROW,
        OUT
    }

    public SkeletonAnimation chz;
    public CanvasGroup feverGroup;
    /// <summary>
    /// Seconds of fever left; Fever sets it to 5, and it only counts down once the fever overlay
    /// has fully faded in.
    /// </summary>
    private float feverTime;

    /// <summary>
    /// How many leading slots of itemArray are thrown in normal play.
    /// </summary>
    private int itemCount;
    private bool blink;
    private float paneltyTime;
    /// <summary>
    /// Seconds until the next throw is allowed; it is set to 0.5 in normal play and 0.2 in fever,
    /// and it may go negative.
    /// </summary>
    private float throwDelay;

    public Sprite feverSprite;
    public Sprite[] itemSprite;
    public RectTransform itemGroup;
    /// <summary>
    /// arrowArray and effectArray are indexed in step with itemArray and must be at least as long.
    /// </summary>
    public RectTransform[] arrowArray;
    public RectTransform[] itemArray;
    public RectTransform[] effectArray;
    public Animator effect;
    private Rigidbody2D[] itemRigid;
    private Vector2[] itemPauseVec;
    private float[] itemPauseVecAngle;

    public override void Reset()
    {
        // These arrays are built on the first Reset and reused afterwards.
        if (itemRigid == null)
        {
            itemRigid = new Rigidbody2D[itemArray.Length];
            for (int i = 0; i < itemArray.Length; i++)
            {
                itemRigid[i] = itemArray[i].GetComponent<Rigidbody2D>();
            }
        }

        if (itemPauseVec == null)
        {
            itemPauseVec = new Vector2[itemArray.Length];
        }

        if (itemPauseVecAngle == null)
        {
            itemPauseVecAngle = new float[itemArray.Length];
        }

        // The integer Random.Range excludes its upper bound, so one of areas 0 to openArea - 1 is
        // picked for the character's look.
        Area area = AreaManager.instance.GetArea(Random.Range(0, AreaManager.instance.openArea));

        chz.skeletonDataAsset = area.cheeze.spine.skeletonDataAsset;
        chz.Initialize(true);
        chz.skeleton.SetSkin(area.cheeze.spine.skeleton.skin.name);
        chz.skeleton.SetToSetupPose();
        chz.state.SetAnimation(0, "idle_01", true);

        paneltyTime = 0f;
        index = 2;
        timer = 60.0f;
        score = 0;
        // Level starts at 0 so the LevelUp below makes it 1: one item, no reward.
        level = 0;
        goal = 100;

        LevelUp();
        feverTime = 0;
        feverGroup.interactable = false;
        feverGroup.alpha = 0;

        // Items left active are frozen, so the controller's countdown runs with nothing moving
        // until PLAY calls Resume.
        Pause();
    }

    public override void LevelUp()
    {
        level++;

        // Level 2 gives 2 items and reward 3, and level 3 gives 3 items and reward 6; level 4
        // keeps 3 items and raises the reward to 9, and higher levels change nothing.
        switch (level)
        {
            case 1:
                itemCount = 1;
                reward = 0;
                break;

            case 2:
                itemCount = 2;
                reward = 3;
                break;

            case 3:
                itemCount = 3;
                reward = 6;
                break;

            case 4:
                reward = 9;
                break;
        }
    }

    public override void Over()
    {
        Pause();
        chz.skeleton.SetColor(new Color(1, 1, 1, 1));

        if (level > 1)
        {
            MasterAudio.PlaySound("cheer_loud", 1f);
            chz.state.SetAnimation(0, "cheers", true);
        }
        else
        {
            MasterAudio.PlaySound("mg_01_stress", 1f);
            chz.state.SetAnimation(0, "condition", true);
        }
    }

    public override void Resume()
    {
        for (int i = 0; i < itemArray.Length; i++)
        {
            if (itemArray[i].gameObject.activeSelf == false)
            {
                continue;
            }

            itemRigid[i].isKinematic = false;
            itemRigid[i].velocity = itemPauseVec[i];
            itemRigid[i].angularVelocity = itemPauseVecAngle[i];
        }
    }

    /// <summary>
    /// Kinematic bodies ignore gravity but still move at their velocity, so it is saved and
    /// zeroed for Resume to restore; items already paused keep what was saved.
    /// </summary>
    public override void Pause()
    {
        for (int i = 0; i < itemArray.Length; i++)
        {
            if (itemArray[i].gameObject.activeSelf == false || itemRigid[i].isKinematic)
            {
                continue;
            }

            itemPauseVec[i] = itemRigid[i].velocity;
            itemPauseVecAngle[i] = itemRigid[i].angularVelocity;

            itemRigid[i].isKinematic = true;
            itemRigid[i].velocity = Vector2.zero;
            itemRigid[i].angularVelocity = 0f;
        }
    }

    public override void Tick()
    {
        // With goal 100, score 20 reaches level 2, 60 reaches level 3 and 100 reaches level 4; the
        // else-if chain allows at most one level-up per Tick.
        if (level == 1 && score >= goal * 0.2)
        {
            LevelUp();
            Fever();
        }
        else if (level == 2 && score >= goal * 0.6)
        {
            LevelUp();
            Fever();
        }
        else if (level == 3 && score >= goal)
        {
            LevelUp();
        }

        // interactable doubles as the fever-active flag: it turns on only once the overlay is
        // fully shown, and off once it has faded out.
        if (feverGroup.interactable)
        {
            if (feverTime <= 0)
            {
                if (feverGroup.alpha > 0f)
                {
                    feverGroup.alpha -= Time.deltaTime * 2f;
                    // Returning here skips the game timer, the throw delay and touch handling for
                    // the fade frames.
                    return;
                }
                else
                {
                    feverGroup.interactable = false;
                    chz.state.SetAnimation(0, "idle_01", true);
                    paneltyTime = 0f;

                    for (int i = 0; i < itemArray.Length; i++)
                    {
                        itemArray[i].gameObject.SetActive(false);
                    }

                    return;
                }
            }

            feverTime -= Time.deltaTime;

            for (int i = 0; i < itemArray.Length; i++)
            {
                // In fever all slots are thrown, not just itemCount; the throwDelay set inside the
                // loop holds back further slots until 0.2 seconds pass.
                if (itemArray[i].gameObject.activeSelf == false && throwDelay <= 0)
                {
                    MasterAudio.PlaySoundAndForget("fruits_throw");
                    throwDelay = 0.2f;
                    itemArray[i].gameObject.SetActive(true);
                    itemArray[i].localPosition = chz.transform.localPosition + new Vector3(0, 50);

                    // The angle is up to 0.3 radians either side of vertical, with sine as x and
                    // cosine as y, e.g. 0 gives (0, 1), straight up; the speed comes out between
                    // 13 and 14.
                    float lotation = Random.Range(-0.3f, 0.3f);
                    Vector2 direction = new Vector2(Mathf.Sin(lotation), Mathf.Cos(lotation));

                    itemRigid[i].velocity = direction.normalized * 12.0f + direction.normalized * Random.Range(1.0f, 2.0f);
                }
            }
        }
        else
        {
            if (feverTime > 0)
            {
                // The overlay fades in at 2 alpha per second, about half a second, before fever
                // actions start; the return also holds the game timer meanwhile.
                if (feverGroup.alpha < 1f)
                {
                    feverGroup.alpha += Time.deltaTime * 2f;
                }
                else
                {
                    feverGroup.interactable = true;
                }
                
                return;
            }

            paneltyTime -= Time.deltaTime;

            if (paneltyTime > 0)
            {
                // The pulse darkens by 4 per second down to about 0.5 and brightens back to 1,
                // flipping blink at each end, so each half takes about 0.125 seconds.
                if (blink && chz.skeleton.r > 0.5f)
                {
                    chz.skeleton.SetColor(new Color(chz.skeleton.r - Time.deltaTime * 4, chz.skeleton.r - Time.deltaTime * 4, chz.skeleton.r - Time.deltaTime * 4, 1));
                }
                else if (blink == false && chz.skeleton.r < 1.0f)
                {
                    float value = chz.skeleton.r + Time.deltaTime * 4;

                    value = value > 1.0f ? 1.0f : value;

                    chz.skeleton.SetColor(new Color(value, value, value, 1));
                }
                else
                {
                    blink = !blink;
                }
            }

            // When a penalty starts, the animation switches to condition once; when it ends, idle
            // returns and the colour resets to white.
            if (paneltyTime > 0 && chz.AnimationName.Equals("condition") == false)
            {
                chz.state.SetAnimation(0, "condition", true);
            }
            else if (paneltyTime <= 0 && chz.AnimationName.Equals("condition") == true)
            {
                chz.state.SetAnimation(0, "idle_01", true);
                chz.skeleton.SetColor(new Color(1, 1, 1, 1));
            }

            if (feverTime <= 0 && paneltyTime <= 0)
            {
                if (chz.AnimationName.Equals("idle_01"))
                {
                    // The sign of the local z position serves as the walk direction: positive
                    // walks right, and negative walks left.
                    if (chz.transform.localPosition.z > 0)
                    {
                        chz.state.SetAnimation(0, "walk_r", true);
                    }
                    else
                    {
                        chz.state.SetAnimation(0, "walk_l", true);
                    }
                }

                // Past x 200 or -200 the character turns around by flipping the z sign, and it
                // walks at 100 units per second.
                if (chz.transform.localPosition.z > 0 && chz.transform.localPosition.x > 200)
                {
                    chz.state.SetAnimation(0, "walk_l", true);
                    chz.transform.localPosition = new Vector3(chz.transform.localPosition.x, chz.transform.localPosition.y, -1);
                }
                else if (chz.transform.localPosition.z < 0 && chz.transform.localPosition.x < -200)
                {
                    chz.state.SetAnimation(0, "walk_r", true);
                    chz.transform.localPosition = new Vector3(chz.transform.localPosition.x, chz.transform.localPosition.y, 1);
                }

                if (chz.AnimationName.Contains("walk"))
                {
                    float walk_x = 100 * Time.deltaTime * (chz.transform.localPosition.z > 0 ? 1 : -1);
                    chz.transform.localPosition += new Vector3(walk_x, 0);
                }
            }

            for (int i = 0; i < itemCount; i++)
            {
                // Normal throws use only the first itemCount slots and wait for both the penalty
                // and the 0.5-second delay to run out.
                if (paneltyTime <= 0 && itemArray[i].gameObject.activeSelf == false && throwDelay <= 0)
                {
                    MasterAudio.PlaySoundAndForget("fruits_throw");
                    chz.state.SetAnimation(0, "cheers", false);
                    chz.state.AddAnimation(0, "idle_01", true, 0);
                    throwDelay = 0.5f;
                    itemArray[i].gameObject.SetActive(true);
                    itemArray[i].localPosition = chz.transform.localPosition + new Vector3(0, 50);
                    itemArray[i].GetComponent<Image>().sprite = itemSprite[i];

                    float lotation = Random.Range(-0.3f, 0.3f);
                    Vector2 direction = new Vector2(Mathf.Sin(lotation), Mathf.Cos(lotation));

                    itemRigid[i].velocity = direction.normalized * 12.0f + direction.normalized * Random.Range(1.0f, 2.0f);
                }
            }
        }

        timer -= Time.deltaTime;
        throwDelay -= Time.deltaTime;

        for (int i = 0; i < itemArray.Length; i++)
        {
            if (itemArray[i].gameObject.activeSelf == true)
            {
                if (feverGroup.interactable == true)
                {
                    effectArray[i].anchoredPosition = itemArray[i].anchoredPosition;
                }

                // Above y 450 the slot's arrow appears and tracks the item's x while keeping its
                // own y.
                if (itemArray[i].localPosition.y >= 450 && arrowArray[i].gameObject.activeSelf == false)
                {
                    arrowArray[i].gameObject.SetActive(true);
                }
                else if (itemArray[i].localPosition.y < 450 && arrowArray[i].gameObject.activeSelf == true)
                {
                    arrowArray[i].gameObject.SetActive(false);
                }

                if (arrowArray[i].gameObject.activeSelf == true)
                {
                    arrowArray[i].localPosition = new Vector3(itemArray[i].localPosition.x, arrowArray[i].localPosition.y);
                }
            }
            else if (arrowArray[i].gameObject.activeSelf == true)
            {
                arrowArray[i].gameObject.SetActive(false);
            }
        }

        // On mobile every touch is passed on; otherwise the mouse button is mapped to a phase, and
        // TouchEvent acts only on Began.
        if (Application.isMobilePlatform == true)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.touches[i];
                TouchEvent(touch.phase, touch.position);
            }
        }
        else if (Input.GetMouseButtonDown(0) == true)
        {
            TouchEvent(TouchPhase.Began, Input.mousePosition);
        }
        else if (Input.GetMouseButton(0) == true)
        {
            TouchEvent(TouchPhase.Moved, Input.mousePosition);
        }
        else if (Input.GetMouseButtonUp(0) == true)
        {
            TouchEvent(TouchPhase.Ended, Input.mousePosition);
        }
    }

    private void TouchEvent(TouchPhase phase, Vector3 position)
    {
        if (phase != TouchPhase.Began) return;

        Vector2 localPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(itemGroup, position, UIController.instance.uiCamera, out localPos);

        // The bounds are plus or minus half of sizeDelta, which assumes itemGroup is centred on
        // its pivot; taps outside are ignored.
        if (localPos.x < -itemGroup.sizeDelta.x / 2 || localPos.x > itemGroup.sizeDelta.x / 2 || localPos.y < -itemGroup.sizeDelta.y / 2 || localPos.y > itemGroup.sizeDelta.y / 2)
        {
            return;
        }

        for (int i = 0; i < itemArray.Length; i++)
        {
            if (itemArray[i].gameObject.activeSelf == false)
            {
                continue;
            }

            Vector2 difference = itemArray[i].anchoredPosition - localPos;

            // A hit is any tap within one item width of the item's position, e.g. within 100 units
            // for a 100-wide item, so one tap can hit and score several items.
            if (difference.sqrMagnitude < itemArray[i].sizeDelta.x * itemArray[i].sizeDelta.x)
            {
                if (effect.isActiveAndEnabled == false)
                {
                    effect.gameObject.SetActive(true);
                }

                effect.transform.localPosition = localPos;
                effect.Play("AdvenAttack", -1, 0f);

                score += 1;

                // difference.x is item minus tap, so a tap left of centre sends the item right:
                // for width 100 and a tap 50 units left, the angle is 50 / 125 = 0.4 radians, at a
                // speed of 9 to 10.
                Vector2 direction = new Vector2(Mathf.Sin(difference.x / (itemArray[i].sizeDelta.x * 1.25f)), Mathf.Cos(difference.x / (itemArray[i].sizeDelta.x * 1.25f)));
                itemRigid[i].velocity = direction.normalized * 8.0f + direction.normalized * Random.Range(1.0f, 2.0f);

                if (feverGroup.interactable == true)
                {
                    effectArray[i].GetComponent<Animator>().Play("Minigame02ItemFever");
                    MasterAudio.PlaySound("achievement", 1f);
                }
                else
                {
                    MasterAudio.PlaySound("fruits_shooting", 1f);
                }
            }
        }

        return;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // The penalty only starts outside fever and when none is running, so repeated collisions
        // do not extend it.
        if (feverGroup.interactable == false && paneltyTime <= 0)
        {
            MasterAudio.PlaySound("mg_01_stress", 1f);

            paneltyTime = 3f;
            chz.state.SetAnimation(0, "condition", true);
        }

        // The colliding object is deactivated in every case; if it is an item, its slot can be
        // thrown again.
        collision.collider.gameObject.SetActive(false);
    }

    private void Fever()
    {
        MasterAudio.PlaySound("cheer_loud", 1f);
        chz.state.SetAnimation(0, "cheers", true);
        // Fever clears any penalty and gives every slot the fever sprite; a feverTime of 5 first
        // drives the overlay fade-in in Tick.
        paneltyTime = 0f;

        for (int i = 0; i < itemArray.Length; i++)
        {
            itemArray[i].GetComponent<Image>().sprite = feverSprite;
        }

        feverTime = 5;
    }
}
