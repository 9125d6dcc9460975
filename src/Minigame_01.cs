/*
 * Runs a timed matching minigame. The cheese character requests an item, and the player throws one
 * of four slot items at it: matches score, while misses and landed skulls start a penalty. Reset
 * prepares the character, lazily builds a fixed pool of Item wrappers over itemImage and deals
 * four slots. Each frame, Tick raises the level by score, runs the fever fade-in and fade-out and
 * the penalty blink, ticks every pooled item and resolves items that land. SetItem fills a slot
 * from the pool, PickRandom keeps the request pointing at a ready item, and ThrowItem starts a
 * throw. Entries of itemList are references into poolList, so an item's state is shared through
 * both arrays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using DarkTonic.MasterAudio;
using I2.Loc;

public class Minigame_01: MinigameCommon
{
    public SkeletonAnimation chz;
    public CanvasGroup feverGroup;
    public Image requestItem;
    /// <summary>
    /// Fixed anchored positions of the four slots, built on the first Reset.
    /// </summary>
    private Vector2[] itemPosition;    
    public Transform requestGroup;    
    public Transform itemGroup;
    /// <summary>
    /// The four visible slots; each entry is one element of poolList and is replaced by SetItem.
    /// </summary>
    private Item[] itemList;
    private Item[] poolList;
    /// <summary>
    /// Round-robin cursor that SetItem advances to find an EMPTY pool entry.
    /// </summary>
    private int poolIndex;
    public Image[] itemImage;
    public Sprite[] itemSprite;
    public Animator feverEffect;
    public Sprite skullSprite;
    public Sprite feverSprite;
    public Animator[] btnAnimator;
    /// <summary>
    /// Seconds left of the penalty after a miss or a skull; while it is positive the request is
    /// hidden and the character blinks.
    /// </summary>
    private float paneltyTime;
    /// <summary>
    /// Seconds left of fever. Fever sets it to 5, and it counts down only once the fever group is
    /// fully faded in.
    /// </summary>
    private float feverTime;
    /// <summary>
    /// Percent chance, against a roll of 0 to 99, that SetItem deals a skull.
    /// </summary>
    private int skullRate;
    /// <summary>
    /// How many entries of itemSprite can be dealt; LevelUp raises it.
    /// </summary>
    private int itemCount;
    /// <summary>
    /// Direction of the penalty blink: true darkens the character, and false brings it back to
    /// white.
    /// </summary>
    private bool blink;

    public override void Reset()
    {
        // Random.Range with ints excludes the upper bound, so the area index runs from 0 to
        // openArea - 1.
        Area area = AreaManager.instance.GetArea(Random.Range(0, AreaManager.instance.openArea));
        // These four cheese indexes place the character 30 units lower than the others (-114
        // instead of -84).
        if(area.chzIndex == 11 || area.chzIndex == 14 || area.chzIndex == 17 || area.chzIndex == 26)
        {
            chz.transform.localPosition = new Vector2(0, -114);
        }
        else
        {
            chz.transform.localPosition = new Vector2(0, -84);
        }
        // Copies the chosen area's skeleton data and skin so the character matches that cheese;
        // Initialize(true) rebuilds the skeleton before the skin is applied.
        chz.skeletonDataAsset = area.cheeze.spine.skeletonDataAsset;
        chz.Initialize(true);
        chz.skeleton.SetSkin(area.cheeze.spine.skeleton.Skin.Name);
        chz.skeleton.SetToSetupPose();

        // The arrays are built only on the first Reset and reused afterwards; later Resets just
        // return the pool entries to EMPTY.
        if (itemPosition == null)
        {
            itemPosition = new Vector2[4];
            itemPosition[0] = new Vector2(-250f, -233f);
            itemPosition[1] = new Vector2(-83f, -233f);
            itemPosition[2] = new Vector2(83f, -233f);
            itemPosition[3] = new Vector2(250f, -233f);
        }

        if (itemList == null)
        {
            itemList = new Item[4];
        }

        if (poolList == null)
        {
            poolList = new Item[itemImage.Length];
            for (int i = 0; i < itemImage.Length; i++)
            {
                poolList[i] = new Item(itemImage[i]);
            }
        }

        index = 1;
        timer = 60;
        score = 0;
        // level starts at 0, so the LevelUp call below sets up level 1: two item kinds and reward
        // 0.
        level = 0;
        goal = 180;
        LevelUp();
        skullRate = 5;
        paneltyTime = 0;
        feverTime = 0;
        feverGroup.interactable = false;
        feverGroup.alpha = 0;
        chz.state.SetAnimation(0, "idle_01", true);

        // Every pool entry goes back to EMPTY before the four slots are dealt, so SetItem finds
        // free entries.
        for (int i = 0; i < poolList.Length; i++)
        {
            poolList[i].Reset();
        }

        for (int i = 0; i < 4; i++)
        {
            SetItem(i);
        }
        PickRandom();
        // Ends paused, with both groups hidden, until Resume is called.
        Pause();
    }

    public override void LevelUp()
    {
        // Level 4 keeps itemCount at 4 and only raises reward to 9; levels past 4 change nothing.
        level += 1;
        switch (level)
        {
            case 1:
                itemCount = 2;
                reward = 0;
                break;
            case 2:
                itemCount = 3;
                reward = 3;
                break;
            case 3:
                itemCount = 4;
                reward = 6;
                break;
            case 4:
                reward = 9;
                break;
        }
    }

    /// <summary>
    /// Starts a five-second fever by clearing all pool entries. Tick then fades the fever group in
    /// before dealing fever items into every slot.
    /// </summary>
    private void Fever()
    {
        feverEffect.Play("Minigame01FeverIn");
        MasterAudio.PlaySound("cheer_loud");
        MasterAudio.PlaySound("achievement");
        chz.state.SetAnimation(0, "cheers", true);
        feverTime = 5f;
        for (int i = 0; i < poolList.Length; i++)
        {
            poolList[i].Reset();
        }
    }

    public override void Over()
    {
        Pause();

        // The ending reaction depends on whether the first score threshold was reached, which
        // means level is above 1.
        if (level > 1)
        {
            MasterAudio.PlaySound("cheer_loud");
            chz.state.SetAnimation(0, "cheers", true);
        }
        else
        {
            MasterAudio.PlaySound("mg_01_stress");
            chz.state.SetAnimation(0, "condition", true);
        }
    }

    /// <summary>
    /// Shows the groups hidden by Pause and restarts the idle animations of ready skull and fever
    /// items.
    /// </summary>
    public override void Resume()
    {
        requestGroup.gameObject.SetActive(true);
        itemGroup.gameObject.SetActive(true);

        for (int i = 0; i < itemList.Length; i++)
        {
            if (itemList[i] != null && itemList[i].state == ITEM_STATE.READY)
            {
                if (itemList[i].itemCode == ITEM_CODE.FEVER)
                {
                    itemList[i].animator.Play("Minigame01ItemFeverIdle");
                }

                else if (itemList[i].itemCode == ITEM_CODE.SKULL)
                {
                    itemList[i].animator.Play("Minigame01ItemSkullIdle");
                }
            }
        }
    }

    public override void Pause()
    {
        requestGroup.gameObject.SetActive(false);
        itemGroup.gameObject.SetActive(false);
        
    }

    /// <summary>
    /// Per-frame update. Debug keys 1 to 4 throw slots 0 to 3 before the game logic runs.
    /// </summary>
    public override void Tick()
    {
        //Debug
        #region
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            ThrowItem(0);
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            ThrowItem(1);
        }
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            ThrowItem(2);
        }
        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            ThrowItem(3);
        }
        #endregion


        // With goal 180, the thresholds are score 36 (0.2 of goal), 108 (0.6 of goal) and 180. The
        // first two also start a fever, and at most one level is gained per frame.
        if (level == 1 && score >= goal * 0.2)
        {
            LevelUp();
            Fever();
        }        
        else if(level == 2 && score >= goal * 0.6)
        {
            LevelUp();
            Fever();
        }
        else if (level == 3 && score >= goal)
        {
            LevelUp();
        }

        // Fever active, with the group faded in: once feverTime runs out, the slots are cleared
        // and the group fades out at 2 alpha per second. Normal items and the request then return.
        if (feverGroup.interactable)
        {
            if (feverTime <= 0)
            {
                for (int i = 0; i < itemList.Length; i++)
                {
                    if (itemList[i].state != ITEM_STATE.EMPTY)
                    {
                        itemList[i].Reset();
                    }
                }
                if (feverGroup.alpha > 0)
                {
                    feverGroup.alpha -= Time.deltaTime * 2;
                }
                else
                {
                    feverGroup.interactable = false;
                    for (int i = 0; i < itemList.Length; i++)
                    {
                        SetItem(i);
                    }
                    requestGroup.gameObject.SetActive(true);
                    PickRandom();
                    chz.state.SetAnimation(0, "idle_01", true);
                }                
            }
            // feverTime keeps falling below zero during the fade-out; only its sign is checked.
            feverTime -= Time.deltaTime;
            if (requestGroup.gameObject.activeSelf)
            {
                requestGroup.gameObject.SetActive(false);
            }
        }
        else
        {
            // Fever pending: the group fades in over half a second (alpha 0 to 1 at 2 per second),
            // and then every slot gets a fever item.
            if (feverTime > 0)
            {
                if(feverGroup.alpha < 1)
                {
                    feverGroup.alpha += Time.deltaTime * 2;
                }
                else
                {
                    feverGroup.interactable = true;
                    for (int i = 0; i < itemList.Length; i++)
                    {
                        SetItem(i);
                    }
                    requestGroup.gameObject.SetActive(false);
                }
                // Returning here skips the timer and the item ticks, so the countdown pauses while
                // fever fades in.
                return;
            }
            // During the penalty, the character's color swings between about 0.5 and 1 at 4 per
            // second, and blink flips at each end.
            paneltyTime -= Time.deltaTime;
            if (paneltyTime > 0)
            {
                if(blink && chz.skeleton.r > 0.5f)
                {
                    chz.skeleton.SetColor(new Color(chz.skeleton.r - Time.deltaTime * 4, chz.skeleton.r - Time.deltaTime * 4, chz.skeleton.r - Time.deltaTime * 4, 1));
                }
                else if(!blink && chz.skeleton.r < 1)
                {
                    float color = chz.skeleton.r + Time.deltaTime * 4;
                    color = color > 1 ? 1 : color;
                    chz.skeleton.SetColor(new Color(color, color, color, 1));
                }

                else
                {
                    blink = !blink;
                }
            }
            // The request stays hidden for the whole penalty. It is shown again, with the color
            // reset to white and a fresh pick, on the first frame after the penalty ends.
            if (paneltyTime > 0 && requestGroup.gameObject.activeSelf)
            {
                requestGroup.gameObject.SetActive(false);
            }
            else if(paneltyTime <= 0 && !requestGroup.gameObject.activeSelf)
            {
                chz.skeleton.SetColor(new Color(1, 1, 1, 1));
                requestGroup.gameObject.SetActive(true);
                PickRandom();
            }

            // Skull and fever slots that timed out are redealt, because Change leaves them EMPTY.
            // SetAsLastSibling moves the expiring image last, so it draws above its siblings.
            for (int i = 0; i < itemList.Length; i++)
            {
                if (itemList[i].itemCode == ITEM_CODE.SKULL || itemList[i].itemCode == ITEM_CODE.FEVER)
                {
                    if (itemList[i].state == ITEM_STATE.EMPTY)
                    {
                        itemList[i].image.transform.SetAsLastSibling();
                        SetItem(i);
                    }
                }
            }
        }

        

        // The timer counts down on every frame except during the fever fade-in, because of the
        // return above.
        timer -= Time.deltaTime;
        for (int i = 0; i < poolList.Length; i++)
        {
            // During fever, ready fever items are not ticked, so they never reach the three-second
            // timeout that sends skull and fever items to Change.
            if (!feverGroup.interactable || poolList[i].itemCode != ITEM_CODE.FEVER || poolList[i].state != ITEM_STATE.READY)
            {
                poolList[i].Tick();
            }
            
            // isOver is called only for thrown items. When it returns true it has already moved
            // the item to DONE, so each landing is handled once.
            if(poolList[i].state == ITEM_STATE.THROW && poolList[i].isOver())
            {
                // A landing during the penalty is discarded: the item flies out and its slot is
                // redealt. Returning ends this frame's loop, and other thrown items are checked on
                // later frames.
                if(paneltyTime > 0)
                {
                    SetItem(poolList[i].index);
                    poolList[i].Out();
                    return;
                }
                // A landed skull takes one second off timer, starts a three-second penalty and
                // shows the effect text.
                if(poolList[i].itemCode == ITEM_CODE.SKULL)
                {
                    MasterAudio.PlaySound("mg_01_skull");
                    MasterAudio.PlaySound("mg_01_stress");
                    poolList[i].animator.Play("Minigame01ItemSkull");
                    poolList[i].effectText.gameObject.SetActive(true);
                    timer -= 1;
                    paneltyTime = 3;
                    chz.state.SetAnimation(0, "condition", true);
                    chz.state.AddAnimation(0, "idle_01", true, 3);                 
                    SetItem(poolList[i].index);
                    return;
                }
                else if (poolList[i].itemCode == ITEM_CODE.FEVER)
                {
                    // Each fever item that lands scores a point, whatever was requested.
                    MasterAudio.PlaySound("achievement");
                    poolList[i].animator.Play("Minigame01ItemFeverIng");
                    score += 1;
                    
                    SetItem(poolList[i].index);
                    return;
                }
                else if (poolList[i].isMatch)
                {
                    // A match scores a point and plays a short eating animation that returns to
                    // idle after 0.3 seconds. The loop then goes on to the next entry.
                    MasterAudio.PlaySound("mg_01_eat");
                    SetItem(poolList[i].index);
                    chz.state.ClearTracks();
                    chz.state.SetAnimation(0, "idle_03a", true);
                    chz.state.AddAnimation(0, "idle_01", true, 0.3f);
                    score += 1;
                }
                else
                {
                    // A miss sends the item flying out and redeals its slot; outside fever it also
                    // starts a three-second penalty.
                    poolList[i].Out();
                    SetItem(poolList[i].index);
                    if (feverTime > 0)
                    {
                        return;
                    }
                    paneltyTime = 3;
                    MasterAudio.PlaySound("mg_01_stress");
                    chz.state.SetAnimation(0, "condition", true);
                    chz.state.AddAnimation(0, "idle_01", true, 3);
                }
            }
        }
    }

    /// <summary>
    /// Keeps the current request if any ready ITEM slot still shows its sprite. Otherwise it scans
    /// the four slots from a random start with wraparound and requests the first ready ITEM; a
    /// start of 2 checks slots 2, 3, 0 and 1.
    /// </summary>
    public void PickRandom()
    {
        for (int i = 0; i < 4; i++)
        {
            if(itemList[i].state == ITEM_STATE.READY && itemList[i].itemCode == ITEM_CODE.ITEM)
            {
                if(itemList[i].image.sprite.GetInstanceID() == requestItem.sprite.GetInstanceID())
                {
                    return;
                }
            }
        }
        int idx = Random.Range(0, 4);
        for(int i = 0; i < 4; i++)
        {
            int index = (idx + i) % 4;
            if (itemList[index].state == ITEM_STATE.READY && itemList[index].itemCode == ITEM_CODE.ITEM)
            {
                requestItem.sprite = itemList[index].image.sprite;                
                return;
            }
        }

        // When no ready ITEM slot exists, the request is hidden and PickLater retries. The
        // activeSelf check keeps a second coroutine from starting while the request is hidden.
        if (requestItem.gameObject.activeSelf)
        {
            requestItem.gameObject.SetActive(false);
            StartCoroutine(PickLater());
        }
    }

    /// <summary>
    /// Waits one frame before each attempt and shows the request again once a ready ITEM slot
    /// exists.
    /// </summary>
    IEnumerator PickLater()
    {
        bool isPick = false;
        while (!isPick)
        {
            yield return null;
            int randIdx = Random.Range(0, 4);
            for (int i = 0; i < 4; i++)
            {
                int index = (randIdx + i) % 4;
                if (itemList[index].state == ITEM_STATE.READY && itemList[index].itemCode == ITEM_CODE.ITEM)
                {
                    requestItem.sprite = itemList[index].image.sprite;
                    requestItem.gameObject.SetActive(true);
                    isPick = true;
                    break;
                }
            }
        }

    }

    public void ThrowItem(int index)
    {
        // Throws are ignored while the fever group is fading in (feverTime > 0 and alpha < 1) or
        // fading out (feverTime <= 0 and alpha > 0).
        if (feverTime > 0 && feverGroup.alpha < 1 || feverTime <= 0 && feverGroup.alpha > 0)
        {
            return;
        }

        if (itemList[index].state == ITEM_STATE.READY)
        {
            MasterAudio.PlaySound("mg_01_boing");
            btnAnimator[index].Play("Minigame01SpringTouch");
            // isMatch is decided at throw time by comparing sprite instance IDs with the current
            // request, and a new request is picked right after.
            if (requestItem.sprite.GetInstanceID() == itemList[index].image.sprite.GetInstanceID())
            {
                itemList[index].Throw(true);
            }
            else
            {
                itemList[index].Throw(false);
            }
            PickRandom();
        }
    }

    /// <summary>
    /// Advances poolIndex round-robin to the next EMPTY entry. If no entry is EMPTY, the loop goes
    /// full circle and reuses the entry it started from.
    /// </summary>
    public void SetItem(int index)
    {
        for (int i = 0; i < poolList.Length; i++)
        {
            poolIndex = (poolIndex + 1) % poolList.Length;
            if(poolList[poolIndex].state == ITEM_STATE.EMPTY)
            {
                break;
            }
        }

        itemList[index] = poolList[poolIndex];
        // During fever, every slot gets a fever item and no skull roll is made.
        if (feverTime > 0)
        {
            itemList[index].SetItem(feverSprite, ITEM_CODE.FEVER, itemPosition[index], index);
            itemList[index].animator.Play("Minigame01ItemFeverYes");
            return;
        }

        bool exist = false;
        for (int i = 0; i < itemList.Length; i++)
        {
            if(itemList[i] != null && itemList[i].state == ITEM_STATE.READY && itemList[i].itemCode == ITEM_CODE.SKULL)
            {
                exist = true;
            }
        }

        // While any slot holds a ready skull the chance is zero. Otherwise a skullRate of 5 means
        // rolls 0 to 4 out of 0 to 99, a 5 percent chance.
        var rate = exist ? 0 : skullRate;
        
        int rand = Random.Range(0, 100);
        if(rand < rate)
        {
            itemList[index].SetItem(skullSprite, ITEM_CODE.SKULL, itemPosition[index], index);
        }
        else
        {
            // Random.Range(0, itemCount) excludes itemCount, so at level 1 only the first two
            // sprites are dealt.
            itemList[index].SetItem(itemSprite[Random.Range(0, itemCount)], ITEM_CODE.ITEM, itemPosition[index], index);
        }
    }

    /// <summary>
    /// Wraps one pooled Image with its RectTransform, Animator and effect text, and runs that
    /// item's own motion. READY waits in the slot, THROW flies to the character, DONE holds the
    /// landing, OUT falls away, and EMPTY is free for SetItem.
    /// </summary>
    private class Item
    {
        public Image image;
        public RectTransform rectTrans;
        public int index;
        private Vector2 position;
        private float t;
        private float t1;
        private float t2;
        private float dX;
        public ITEM_STATE state;
        public ITEM_CODE itemCode;
        public bool isMatch;
        public Text effectText;
        public Animator animator;

        public Item(Image img)
        {
            image = img;
            rectTrans = image.GetComponent<RectTransform>();
            animator = image.GetComponent<Animator>();
            state = ITEM_STATE.EMPTY;
            itemCode = ITEM_CODE.ITEM;
            position = Vector2.zero;
            t1 = 0.76666665f;
            t2 = 0.23333333f;
            dX = 0;
            // Reset runs before effectText is assigned, which is why Reset checks it for null.
            Reset();
            // The effect text is the image's second child and is formatted once with -1. It is
            // shown when a skull lands, which also takes one second off timer.
            effectText = image.transform.GetChild(1).GetComponent<Text>();
            effectText.gameObject.SetActive(false);
            effectText.text = string.Format(LocalizationManager.GetTranslation("lefttime_ss"), -1);
        }

        public void SetItem(Sprite item, ITEM_CODE code, Vector2 pos, int idx)
        {
            state = ITEM_STATE.READY;
            image.sprite = item;
            itemCode = code;
            position = pos;
            index = idx;
            rectTrans.anchoredPosition = position;
            image.gameObject.SetActive(true);
            // Skull and fever items get isMatch set here; for ITEM slots, Throw sets it later.
            if (code == ITEM_CODE.FEVER)
            {
                isMatch = true;
                animator.Play("Minigame01ItemFeverIdle");
            }
            else if(code == ITEM_CODE.SKULL)
            {
                isMatch = true;
                animator.Play("Minigame01ItemSkullIdle");
            }
            else
            {
                animator.Play("Minigame01ItemFeverNon");
            }
        }

        public void Tick()
        {
            switch (state)
            {
                case ITEM_STATE.READY:
                    // Skull and fever items left in their slot for three seconds expire through
                    // Change.
                    if (itemCode == ITEM_CODE.SKULL || itemCode == ITEM_CODE.FEVER)
                    {
                        t += Time.deltaTime;
                        if (t > 3)
                        {                            
                            Change();
                        }
                    }
                    break;
                case ITEM_STATE.THROW:
                    // After Throw, t advances by t1 / 0.3 per second, so it reaches t1 in 0.3
                    // seconds.
                    t += Time.deltaTime * t2;
                    if (t <= t1)
                    {
                        // x eases from the start x to 0. y follows a sine arc of height 207 from
                        // -233; its argument runs only to t1 times pi, so the arc peaks near -26
                        // and ends near -79 before the item is pinned at (0, -89).
                        float f = Mathf.SmoothStep(0, 1, t / t1);
                        float y = Mathf.SmoothStep(0, t1, t / t1);

                        rectTrans.anchoredPosition = new Vector2(dX - dX*f, -233f + Mathf.Sin(Mathf.PI * y) * 207f);
                    }
                    else
                    {
                        rectTrans.anchoredPosition = new Vector2(0, -89);
                    }
                    break;
                case ITEM_STATE.DONE:
                    t += Time.deltaTime;
                    // Landed skulls stay for 1.1 seconds and everything else for 0.3 seconds
                    // before returning to EMPTY.
                    if(itemCode == ITEM_CODE.SKULL && t > 1.1f)
                    {
                        Reset();
                    }
                    if (itemCode != ITEM_CODE.SKULL && t > 0.3f)
                    {
                        Reset();
                    }
                    break;
                case ITEM_STATE.OUT:
                    // Out sets t1 to 500 as an upward speed that drops by 3000 per second (t2 500
                    // times 6). The image rises briefly, falls and resets below y -360, while x
                    // drifts by -dX per second.
                    t1 -= t2 * Time.deltaTime * 6;                    
                    rectTrans.anchoredPosition += new Vector2(-dX * Time.deltaTime, t1 * Time.deltaTime);

                    if (rectTrans.anchoredPosition.y < -360)
                    {
                        Reset();
                    }
                    break;
            }
        }

        public void Reset()
        {
            t = 0;
            state = ITEM_STATE.EMPTY;
            image.gameObject.SetActive(false);
            if (effectText != null)
            {
                effectText.gameObject.SetActive(false);
            }
        }

        public void Throw(bool _match)
        {
            isMatch = _match;
            state = ITEM_STATE.THROW;
            t1 = 0.73333335f;
            t2 = t1 / 0.3f;
            t = 0;
            // dX records the slot's x, so the arc in Tick can ease the item to the center.
            dX = rectTrans.anchoredPosition.x;            
        }

        /// <summary>
        /// Frees the slot without hiding the image, leaving the change animation and sound to play;
        /// the minigame's Tick then redeals that slot.
        /// </summary>
        public void Change()
        {
            t = 0;
            state = ITEM_STATE.EMPTY;
            if (effectText != null)
            {
                effectText.gameObject.SetActive(false);
            }
            animator.Play("Minigame01ItemChange");
            MasterAudio.PlaySound("mg_01_bomb");
        }

        public void Out()
        {
            isMatch = false;
            state = ITEM_STATE.OUT;
            // t1 and t2 are reused as the upward speed and its decay rate for the OUT fall in
            // Tick.
            t2 = t1 = 500;
        }

        /// <summary>
        /// Besides testing, this moves the item to DONE and plays the landing animation, so it is
        /// called only for thrown items.
        /// </summary>
        public bool isOver()
        {
            if (t > t1)
            {
                animator.Play("Minigame01ItemLanding");
                state = ITEM_STATE.DONE;
                t = 0;
                return true;
            }
            return false;
        }
    }

    private enum ITEM_CODE
    {
        ITEM,
        SKULL,
        FEVER,
    }

    private enum ITEM_STATE
    {
        READY,
        THROW,
        DONE,
        OUT,
        EMPTY
    }
}
