/*
 * Runs one pet character on screen: a Spine skeleton whose clip, walking and visibility follow its
 * saved record, the current UI mode and the quest and bonus state. The public properties pass
 * straight through to chzData, so SetData has to run before any of them are used. Update walks the
 * character toward goalX while a walk clip plays, then starts the follow-up clip.
 * SpineAnimationComplete counts finished loops of the current clip against animCount and, once
 * enough have played, chains to PlayIdleAnimation or PlayRandomAnimation. SetAnimation, Care,
 * Fork, LevelUp and SendAdventure are the outside entry points that switch clips and the notify
 * and interact overlays according to status and condition.
 */
using Spine.Unity;
using System;
using UnityEngine;
using DarkTonic.MasterAudio;
using I2.Loc;

public class Cheeze : MonoBehaviour
{
    /// <summary>
    /// Tells Update and SpineAnimationComplete what the current clip is for. WALK, PRODUCT and
    /// ADV_PICK mean the character is still heading for goalX. CARE means a care sequence is being
    /// counted out.
    /// </summary>
    private enum ANIM_TYPE
    {
        IDLE,
        WALK,
        PRODUCT,
        CARE,
        ADV_PICK
    };

    /// <summary>
    /// Each handled value maps to a notify clip in SetAnimation and to an interact clip in Care.
    /// COUNT has no case in those switches, so it sets no clip.
    /// </summary>
    public enum CONDITION_TYPE
    {
        STRESS,
        DISEASE,
        DIRTY,
        HUNGER,
        COUNT
    };

    /// <summary>
    /// SetStatus hides the renderer for ADVENTURE and shows it for the other two values.
    /// </summary>
    public enum STATUS_TYPE
    {
        FIELD,
        CARE,
        ADVENTURE
    };

    /// <summary>
    /// The persisted properties below read and write fields of this record, which is assigned by
    /// SetData.
    /// </summary>
    public CheezeData chzData;

    public int level
    {
        set { chzData.level = value; }
        get { return chzData.level; }
    }

    public STATUS_TYPE status
    {
        set { chzData.status = value; }
        get { return chzData.status; }
    }

    public CONDITION_TYPE condition
    {
        set { chzData.condition = value; }
        get { return chzData.condition; }
    }

    public float careTick
    {
        set { chzData.careTick = value; }
        get { return chzData.careTick; }
    }

    public string chzName
    {
        set { chzData.chzName = value; }
        get { return chzData.chzName; }
    }

    public int costume
    {
        set { chzData.costume = value; }
        get { return chzData.costume; }
    }

    public int nametag
    {
        set { chzData.nametag = value; }
        get { return chzData.nametag; }
    }

    public int house
    {
        set { chzData.house = value; }
        get { return chzData.house; }
    }

    public int floor
    {
        set { chzData.floor = value; }
        get { return chzData.floor; }
    }

    public int deco
    {
        set { chzData.deco = value; }
        get { return chzData.deco; }
    }

    public bool badgeLvUp
    {
        set { chzData.badgeLvUp = value; }
        get { return chzData.badgeLvUp; }
    }

    public bool badgeBook
    {
        set { chzData.badgeBook = value; }
        get { return chzData.badgeBook; }
    }

    public bool isShared
    {
        set { chzData.isShared = value; }
        get { return chzData.isShared; }
    }

    /// <summary>
    /// True only in pet UI mode when the focused area's character is this same object, compared by
    /// Unity instance ID.
    /// </summary>
    private bool isPetMode
    {
        get
        {
            return UIController.instance.uiMode == UIController.UI_MODE.PET && UIController.instance.focusArea.cheeze != null && UIController.instance.focusArea.cheeze.GetInstanceID() == GetInstanceID();
        }
    }

    [HideInInspector]
    public Transform localTransform;
    public bool haveQuest = false;
    /// <summary>
    /// Cached in Awake; SetStatus shows or hides it.
    /// </summary>
    Renderer renderer;
    ANIM_TYPE animType = ANIM_TYPE.IDLE;
    public SkeletonAnimation notify;
    public SkeletonAnimation interact;
    /// <summary>
    /// Target local x for walking. Update moves toward it at 0.5 units per second and treats
    /// anything within 0.01 as arrived.
    /// </summary>
    float goalX;
    /// <summary>
    /// Number of completed loops of the current clip that SpineAnimationComplete waits for before
    /// it moves on.
    /// </summary>
    int animCount;
    [HideInInspector]
    public string[] animClip = { "idle_01", "idle_02", "idle_03", "idle_04", "pd_001", "quest", "reaction", "cheers", "condition" };
    [HideInInspector]
    public int currentClip = 0;

    public SkeletonAnimation spine;
    
    /// <summary>
    /// Reset disables the component right away, so Update does not run until something sets enabled
    /// back to true.
    /// </summary>
    void Awake()
    {
        spine = GetComponent<SkeletonAnimation>();
        localTransform = GetComponent<Transform>();
        renderer = GetComponent<Renderer>();

        Reset();
    }

    /// <summary>
    /// Unity also calls a method with this name when the component is added or reset in the editor.
    /// </summary>
    public void Reset()
    {
        animType = ANIM_TYPE.IDLE;
        enabled = false;
    }

    /// <summary>
    /// Unity calls Start only once the component is first enabled, and Awake disables it. So these
    /// handlers attach on that first enable, using the spine that Awake cached.
    /// </summary>
    void Start()
    {
        spine.AnimationState.Event += SpineAnimationEvent;
        spine.state.Complete += SpineAnimationComplete;
    }

    void Update()
    {
        // Clips whose names contain "pd" play at double speed while the CHEEZE_PRODUCT bonus is
        // active. Every other frame resets the speed to normal.
        if (DataManager.instance.bonus.Get(Enums.Bonus.CHEEZE_PRODUCT).IsActive() && spine.AnimationName != null && spine.AnimationName.Contains("pd"))
        {
            spine.state.TimeScale = 2.0f;
        }
        else
        {
            spine.state.TimeScale = 1.0f;
        }

        // Movement happens only in the field and without a quest; otherwise the character holds
        // its position.
        if (status == STATUS_TYPE.FIELD && !haveQuest)
        {
            if (animType == ANIM_TYPE.WALK || animType == ANIM_TYPE.PRODUCT || animType == ANIM_TYPE.ADV_PICK)
            {
                float dirX = goalX - localTransform.localPosition.x;
                // Steps only while a walk clip is playing. For example, walking from x = -0.47 to
                // goalX 0 at 0.5 units per second takes about 0.94 s.
                if (Mathf.Abs(dirX) > 0.01f && spine.AnimationName.Contains("walk"))
                {
                    localTransform.localPosition = localTransform.localPosition + new Vector3(0.5f * Time.deltaTime * (dirX > 0 ? 1 : -1), 0);
                }
                else
                {
                    // On arrival, or when the clip is no longer a walk, animType decides what
                    // comes next.
                    if (animType == ANIM_TYPE.WALK)
                    {
                        PlayIdleAnimation();
                    }
                    else if (animType == ANIM_TYPE.PRODUCT)
                    {
                        // Arriving at the centre for production starts pd_001 for two loops.
                        // animType becomes IDLE so this branch does not fire again.
                        spine.state.SetAnimation(0, "pd_001", true);
                        animCount = 2;
                        animType = ANIM_TYPE.IDLE;
                    }
                    else if (animType == ANIM_TYPE.ADV_PICK)
                    {
                        // ADV_PICK keeps its animType while standing, so this block runs every
                        // frame. The clip-name checks below stop it from restarting the same clip
                        // each frame.
                        Area area = AreaManager.instance.FindCheeze(this);
                        if (!area.advGroup.gameObject.activeSelf)
                        {
                            // The adventure group is hidden, so random idling takes over.
                            // PlayRandomAnimation sets animType to WALK or IDLE, which ends
                            // ADV_PICK.
                            PlayRandomAnimation();
                        }
                        else
                        {
                            // Shows cheers while advPick is visible and quest otherwise.
                            if (area.advPick.activeSelf && spine.AnimationName != null && !spine.AnimationName.Equals("cheers"))
                            {
                                spine.state.SetAnimation(0, "cheers", true);
                            }
                            else if (!area.advPick.activeSelf && spine.AnimationName != null && !spine.AnimationName.Equals("quest"))
                            {
                                spine.state.SetAnimation(0, "quest", true);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// CheezeManager.Init calls this straight after instantiating the object, before any property
    /// is read.
    /// </summary>
    public void SetData(CheezeData data)
    {
        chzData = data;
    }
    
    /// <summary>
    /// Other methods call this before SetAnimation, because that method switches on the status
    /// stored here. The enabled checks only skip redundant writes.
    /// </summary>
    public void SetStatus(STATUS_TYPE _status)
    {
        status = _status;
        switch (status)
        {
            case STATUS_TYPE.FIELD:
                if (!renderer.enabled)
                {
                    renderer.enabled = true;
                }
                break;
            case STATUS_TYPE.CARE:
                if (!renderer.enabled)
                {
                    renderer.enabled = true;
                }
                break;
            case STATUS_TYPE.ADVENTURE:
                if (renderer.enabled)
                {
                    renderer.enabled = false;
                }
                break;
        }
    }

    /// <summary>
    /// Status is set to CARE before the condition is stored, and SetAnimation then takes its CARE
    /// branch.
    /// </summary>
    public void SetCondition(CONDITION_TYPE _condition)
    {
        SetStatus(STATUS_TYPE.CARE);
        this.condition = _condition;
        SetAnimation();
    }

    /// <summary>
    /// Skips the call when the skin is already worn. If reading the current skin name or SetSkin
    /// throws, the catch falls back to "costume_001" and stores costume 1. A skeleton with no skin
    /// set also ends up there, because reading its name throws.
    /// </summary>
    public void SetCostume(string skinName)
    {
        try
        {
            if (spine.skeleton.skin.name.Equals(skinName))
            {
                return;
            }
            spine.skeleton.SetSkin(skinName);
        }
        catch (Exception e)
        {
            costume = 1;
            spine.skeleton.SetSkin("costume_001");
            Debug.LogError(e.ToString());
        }
        
        // Resets to the setup pose, then restarts the current clip by name, looping, so playback
        // continues under the new skin.
        spine.skeleton.SetToSetupPose();
        if (spine.AnimationName != null && spine.AnimationName.Length > 0)
        {
            spine.state.SetAnimation(0, spine.AnimationName, true);
        }
    }

    /// <summary>
    /// Picks the next resting clip in priority order: quest, then idle_04 in pet or pub mode, then
    /// cheers while a player or auto production bonus is active, and otherwise a walk to the centre
    /// to produce. For example, at x = 0.3 with no quest or bonus: animType becomes PRODUCT, goalX
    /// becomes 0 and walk_l plays. Update then walks the character left and starts pd_001 on
    /// arrival.
    /// </summary>
    public void PlayIdleAnimation()
    {
        animType = ANIM_TYPE.IDLE;
        if (haveQuest)
        {
            spine.state.SetAnimation(0, "quest", true);
        }
        else if (isPetMode || UIController.instance.uiMode == UIController.UI_MODE.PUB)
        {
            spine.state.SetAnimation(0, "idle_04", true);
            animCount = 2;
        }
        else if (DataManager.instance.bonus.Get(Enums.Bonus.PLAYER_PRODUCT).IsActive() || DataManager.instance.bonus.Get(Enums.Bonus.AUTO_PRODUCT).IsActive())
        {
            spine.state.SetAnimation(0, "cheers", true);
            animCount = 1;
        }
        else
        {
            animType = ANIM_TYPE.PRODUCT;
            goalX = 0.0f;
            if (Mathf.Abs(localTransform.localPosition.x) < 0.01f)
            {
                spine.state.SetAnimation(0, "pd_001", true);
                animCount = 2;
                animType = ANIM_TYPE.IDLE;
            }
            else
            {
                if (localTransform.localPosition.x < goalX)
                {
                    spine.state.SetAnimation(0, "walk_r", true);
                }
                else
                {
                    spine.state.SetAnimation(0, "walk_l", true);
                }
            }
            
            // This line runs after both branches, so a character already at the centre ends with
            // animCount 1 for pd_001 rather than the 2 set above.
            animCount = 1;
        }
    }

    /// <summary>
    /// Weights are 20/20/20/40 out of 100 for idle_01, idle_02, idle_03 and walk. In pub mode the
    /// roll is limited to 0–59, so a walk is never picked there and each idle clip has a
    /// one-in-three chance.
    /// </summary>
    public void PlayRandomAnimation()
    {
        string nextAnim = null;
        try
        {
            int random = UnityEngine.Random.Range(0, 100);
            if (UIController.instance.uiMode == UIController.UI_MODE.PUB)
            {
                random = UnityEngine.Random.Range(0, 60);
            }
            
            if (random < 20)
            {
                nextAnim = "idle_01";
                animCount = 3;
            }
            else if (random < 40)
            {
                nextAnim = "idle_02";
                animCount = 5;
            }
            else if (random < 60)
            {
                nextAnim = "idle_03";
                animCount = 10;
            }
            else if (random < 100)
            {
                nextAnim = "walk";
            }

            // nextAnim is never null here, because the four ranges cover every roll from 0 to 99.
            if (nextAnim.Equals("walk"))
            {
                animType = ANIM_TYPE.WALK;
                // From more than 0.155 away from the centre, the target is the opposite edge or
                // the centre with equal chance. From near the centre, it is either edge at ±0.47.
                // For example, from x = 0.3 the goal is -0.47 or 0, and walk_l plays in both
                // cases.
                if (Mathf.Abs(localTransform.localPosition.x) > 0.155f)
                {
                    goalX = UnityEngine.Random.Range(0, 2) == 0 ? (localTransform.localPosition.x > 0.0f ? -0.47f : 0.47f) : 0.0f;
                }
                else
                {
                    goalX = UnityEngine.Random.Range(0, 2) == 0 ? -0.47f : 0.47f;
                }

                if (localTransform.localPosition.x < goalX)
                {
                    spine.state.SetAnimation(0, "walk_r", true);
                }
                else
                {
                    spine.state.SetAnimation(0, "walk_l", true);
                }
            }
            else
            {
                animType = ANIM_TYPE.IDLE;
                spine.state.SetAnimation(0, nextAnim, true);
            }
        }
        catch(Exception e)
        {
            Debug.LogError(e.ToString() );
            animType = ANIM_TYPE.IDLE;
            animCount = 3;
            spine.state.SetAnimation(0, "idle_01", true);
        }
    }

    /// <summary>
    /// When a clip fires an event whose string form is "product" while in the field, this character
    /// is passed to SeedManager.CollectSeedFromCheeze.
    /// </summary>
    public void SpineAnimationEvent(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        if (status == STATUS_TYPE.FIELD && e.ToString().Equals("product"))
        {
            SeedManager.instance.CollectSeedFromCheeze(this);
        }
    }

    /// <summary>
    /// Spine raises Complete at the end of each loop. count is the number of whole loops played,
    /// TrackTime divided by AnimationEnd and truncated. For example, a 1.2 s clip at TrackTime 3.7
    /// gives count 3, so idle_01 with animCount 3 moves on. Nothing chains while sharing or during
    /// ADV_PICK.
    /// </summary>
    public void SpineAnimationComplete(Spine.TrackEntry trackEntry)
    {
        int count = (int)(trackEntry.TrackTime / trackEntry.AnimationEnd);
        if (ShareScript.instance.isSharing)
        {
            return;
        }

        if (animType == ANIM_TYPE.ADV_PICK)
        {
            return;
        }

        // Care sequence: once count reaches animCount, hunger goes from condition to idle_03 for
        // three loops and then to cheers. Other conditions go straight to cheers with the clear
        // sound. animType becomes IDLE, and the return keeps care clips out of the chain below.
        if (animType == ANIM_TYPE.CARE)
        {
            if (count >= animCount)
            {
                if (condition == CONDITION_TYPE.HUNGER)
                {
                    if (trackEntry.Animation.Name.Equals("condition"))
                    {
                        spine.AnimationState.SetAnimation(0, "idle_03", true);
                        animCount = 3;
                    }
                    else if (trackEntry.Animation.Name.Equals("idle_03"))
                    {
                        MasterAudio.PlaySoundAndForget("interaction_clear");
                        spine.AnimationState.SetAnimation(0, "cheers", true);
                        animCount = 3;
                        animType = ANIM_TYPE.IDLE;
                    }
                }
                else
                {
                    MasterAudio.PlaySoundAndForget("interaction_clear");
                    spine.AnimationState.SetAnimation(0, "cheers", true);
                    animCount = 3;
                    animType = ANIM_TYPE.IDLE;
                }
            }
            return;
        }
        
        // idle_01–03, pd_001, reaction and cheers return to PlayIdleAnimation after their loops.
        // idle_04 goes to PlayRandomAnimation, so pet and pub idling alternates between idle_04
        // and random clips. quest ends only after haveQuest is cleared, which is checked at each
        // loop end.
        if (trackEntry.Animation.Name.Equals("idle_01") && count >= animCount)
        {
            PlayIdleAnimation();
        }
        else if (trackEntry.Animation.Name.Equals("idle_02") && count >= animCount)
        {
            PlayIdleAnimation();
        }
        else if (trackEntry.Animation.Name.Equals("idle_03") && count >= animCount)
        {
            PlayIdleAnimation();
        }
        else if (trackEntry.Animation.Name.Equals("idle_04") && count >= animCount)
        {
            PlayRandomAnimation();
        }
        else if (trackEntry.Animation.Name.Equals("pd_001") && count >= animCount)
        {
            PlayIdleAnimation();
        }
        else if (trackEntry.Animation.Name.Equals("reaction") && count >= animCount)
        {
            PlayIdleAnimation();
        }
        else if (trackEntry.Animation.Name.Equals("cheers") && count >= animCount)
        {
            PlayIdleAnimation();
        }
        else if (trackEntry.Animation.Name.Equals("quest") && !haveQuest)
        {
            PlayIdleAnimation();
        }
        else if (trackEntry.Animation.Name.Equals("cheers") && count >= animCount)
        {
            PlayIdleAnimation();
        }
        else if (trackEntry.Animation.Name.Equals("reaction") && count >= animCount)
        {
            PlayIdleAnimation();
        }
    }
    
    /// <summary>
    /// Rebuilds the main clip and the overlays from the current quest, status and condition. A
    /// quest overrides every status.
    /// </summary>
    public void SetAnimation()
    {
        if (haveQuest)
        {
            // 퀘스트 진행중
            animType = ANIM_TYPE.IDLE;
            spine.state.SetAnimation(0, "quest", true);
            notify.gameObject.SetActive(true);

            QuestData.Deliver deliver = DataManager.instance.quest.deliver;
            // Matches the delivery area's character against this one by Unity instance ID.
            if (deliver.isActive && AreaManager.instance.GetArea(deliver.areaIdx).cheeze.GetInstanceID() == GetInstanceID())
            {
                // 현재 치즈가 퀘스트 배달부일 경우
                notify.state.SetAnimation(0, "quest", true);
            }

            BonusData.Deliver bonus = DataManager.instance.bonus.deliver;
            // Runs after the quest check, so when both deliveries point at this character,
            // "reward" is the clip left on notify.
            if (bonus.isActive && AreaManager.instance.GetArea(bonus.areaIdx).cheeze.GetInstanceID() == GetInstanceID())
            {
                // 현재 치즈가 보너스 배달부일 경우
                notify.state.SetAnimation(0, "reward", true);
            }

            return;
        }
        
        switch(status)
        {
            case STATUS_TYPE.FIELD:
                // While the area's adventure group is shown, the character walks to the centre in
                // ADV_PICK, and Update then switches between cheers and quest there. Otherwise the
                // field branch leaves the current clip running unless the UI is in pub mode.
                if(AreaManager.instance.FindCheeze(this).advGroup.gameObject.activeSelf)
                {
                    goalX = 0.0f;
                    if (localTransform.localPosition.x < goalX)
                    {
                        spine.state.SetAnimation(0, "walk_r", true);
                    }
                    else
                    {
                        spine.state.SetAnimation(0, "walk_l", true);
                    }
                    
                    animType = ANIM_TYPE.ADV_PICK;
                }

                // In pub mode this replaces any walk started above and resets animType to WALK or
                // IDLE.
                if (UIController.instance.uiMode == UIController.UI_MODE.PUB)
                {
                    PlayRandomAnimation();
                }

                notify.gameObject.SetActive(false);
                break;
            // The main clip is "condition" for every handled condition; only the notify clip
            // differs.
            case STATUS_TYPE.CARE:
                {
                    interact.gameObject.SetActive(false);
                    notify.gameObject.SetActive(true);
                    switch (condition)
                    {
                        case CONDITION_TYPE.STRESS:
                            notify.state.SetAnimation(0, "stress", true);
                            spine.state.SetAnimation(0, "condition", true);
                            break;
                        case CONDITION_TYPE.DISEASE:
                            notify.state.SetAnimation(0, "disease", true);
                            spine.state.SetAnimation(0, "condition", true);
                            break;
                        case CONDITION_TYPE.DIRTY:
                            notify.state.SetAnimation(0, "dirty", true);
                            spine.state.SetAnimation(0, "condition", true);
                            break;
                        case CONDITION_TYPE.HUNGER:
                            notify.state.SetAnimation(0, "hunger", true);
                            spine.state.SetAnimation(0, "condition", true);
                            break;
                    }
                    break;
                }
            // SetStatus has already hidden the renderer. Notify shows "adventure_clear" once the
            // area's AdventureData has reached END, and "adventuring" before that.
            case STATUS_TYPE.ADVENTURE:
                {
                    interact.gameObject.SetActive(false);
                    notify.gameObject.SetActive(true);
                    AdventureData ad = AdventureManager.instance.FindArea(AreaManager.instance.FindCheeze(this));
                    if (ad != null && ad.state == AdventureData.STATE.END)
                    {
                        notify.state.SetAnimation(0, "adventure_clear", true);
                    }
                    else
                    {
                        notify.state.SetAnimation(0, "adventuring", true);
                    }
                    if (UIController.instance.uiMode == UIController.UI_MODE.PUB)
                    {
                        localTransform.localScale = new Vector3(0.7f, 0.7f);
                    }
                    else
                    {
                        // Assigning a Vector2 to a Vector3 sets z to 0, so this snaps x to the
                        // centre, keeps y and zeroes z.
                        localTransform.localPosition = new Vector2(0.0f, localTransform.localPosition.y);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// After count loops, SpineAnimationComplete returns to PlayIdleAnimation.
    /// </summary>
    public void PlayCheers(int count)
    {
        animType = ANIM_TYPE.IDLE;
        spine.state.SetAnimation(0, "cheers", true);
        animCount = count;
    }

    /// <summary>
    /// Fills an empty name with a localized default keyed by the object name, for example
    /// "chz_001_defaultname" for chz_001. The result is written into chzData.
    /// </summary>
    public string GetName()
    {
        if (string.IsNullOrEmpty(chzName))
        {
            chzName = LocalizationManager.GetTermTranslation(string.Format("{0}_defaultname", localTransform.name));
        }
        return chzName;
    }

    /// <summary>
    /// Adventure is checked before care. Field status, or a condition without a case, falls through
    /// to "pet_condition_good".
    /// </summary>
    public string GetConditionName()
    {
        if (status == STATUS_TYPE.ADVENTURE)
        {
            return LocalizationManager.GetTermTranslation("pet_condition_adventure");
        }
        else if (status == STATUS_TYPE.CARE)
        {
            switch (condition)
            {
                case CONDITION_TYPE.STRESS:
                    return LocalizationManager.GetTermTranslation("pet_condition_stress");
                case CONDITION_TYPE.DISEASE:
                    return LocalizationManager.GetTermTranslation("pet_condition_disease");
                case CONDITION_TYPE.DIRTY:
                    return LocalizationManager.GetTermTranslation("pet_condition_dirty");
                case CONDITION_TYPE.HUNGER:
                    return LocalizationManager.GetTermTranslation("pet_condition_hunger");
            }
        }
        return LocalizationManager.GetTermTranslation("pet_condition_good");
    }

    public void SetName(string _name)
    {
        chzName = _name;
    }
    
    /// <summary>
    /// The CHZ_FORK achievement advances even during care, but care clips are then left alone. With
    /// isFull, cheers is extended or started for two loops; otherwise reaction is extended or
    /// started. For example, cheers already three loops in gives animCount 5, which means two more
    /// loops. Nothing changes when track 0 is empty.
    /// </summary>
    public void Fork(bool isFull)
    {

        DataManager.instance.achievement.Get(Enums.Achievement.CHZ_FORK).Doing(Unit.one);

        if (animType == ANIM_TYPE.CARE)
        {
            return;
        }

        Spine.TrackEntry entry = spine.state.GetCurrent(0);
        int count = entry != null ? (int)(entry.TrackTime / entry.AnimationEnd) : 0;

        if (isFull)
        {
            if (entry != null)
            {
                if (entry.animation.name.Equals("cheers"))
                {
                    animCount = (count < 1 ? 2 : (count + 2));
                }
                else
                {
                    spine.state.SetAnimation(0, "cheers", true);
                    animCount = 2;
                }
            }
        }
        else
        {
            if (entry != null)
            {
                if (entry.animation.name.Equals("cheers"))
                {

                }
                else if (entry.animation.name.Equals("reaction"))
                {
                    animCount = (count < 1 ? 2 : (count + 2));
                }
                else
                {
                    spine.state.SetAnimation(0, "reaction", true);
                    animCount = 1;
                }
            }
        }
    }

    /// <summary>
    /// In the field in pet mode, this plays lv_up once on the overlay and cheers for two loops. The
    /// quest check runs separately and only when this character belongs to the quest delivery area.
    /// Every path returns true.
    /// </summary>
    public bool LevelUp()
    {
        if (status == STATUS_TYPE.FIELD && UIController.instance.uiMode == UIController.UI_MODE.PET)
        {
            interact.gameObject.SetActive(true);
            interact.state.SetAnimation(0, "lv_up", false);
            spine.state.SetAnimation(0, "cheers", true);
            animCount = 2;
        }

        if (AreaManager.instance.GetArea(DataManager.instance.quest.deliver.areaIdx).cheeze.GetInstanceID() == GetInstanceID())
        {
            DataManager.instance.quest.Get(Enums.Quest.CHEEZE_LEVELUP).Doing();
        }
        return true;
    }
    
    /// <summary>
    /// Status must change before SetAnimation so that its ADVENTURE branch runs.
    /// </summary>
    public void SendAdventure()
    {
        SetStatus(STATUS_TYPE.ADVENTURE);
        SetAnimation();
        DataManager.instance.achievement.Get(Enums.Achievement.CHZ_ADVENTURE).Doing(Unit.one);
    }

    /// <summary>
    /// Does nothing unless the character is in care. Each condition gets an interact clip played
    /// once and a looping main clip with a loop count: stress uses reaction for 4 loops, disease
    /// uses condition for 3, dirty uses reaction for 6 and hunger uses condition for 3.
    /// </summary>
    public void Care()
    {
        if (status != STATUS_TYPE.CARE)
        {
            return;
        }
        interact.gameObject.SetActive(true);
        spine.state.ClearTracks();
        switch (condition)
        {
            case CONDITION_TYPE.STRESS:
                interact.state.SetAnimation(0, "stress", false);
                spine.state.SetAnimation(0, "reaction", true);
                animCount = 4;
                break;
            case CONDITION_TYPE.DISEASE:
                interact.state.SetAnimation(0, "disease", false);
                spine.state.SetAnimation(0, "condition", true);
                animCount = 3;
                break;
            case CONDITION_TYPE.DIRTY:
                interact.state.SetAnimation(0, "dirty", false);
                spine.state.SetAnimation(0, "reaction", true);
                animCount = 6;
                break;
            case CONDITION_TYPE.HUNGER:
                interact.state.SetAnimation(0, "hunger", false);
                spine.state.SetAnimation(0, "condition", true);
                animCount = 3;
                break;
        }
        // CARE makes SpineAnimationComplete run the care sequence. Status then returns to FIELD,
        // so SetAnimation takes the field branch and hides notify.
        animType = ANIM_TYPE.CARE;
        SetStatus(STATUS_TYPE.FIELD);
        SetAnimation();
    }
    
    /// <summary>
    /// Wraps around, so from index 8 ("condition") it goes back to 0 ("idle_01"). animType is not
    /// touched, so the completion handler still reacts to these clips by name.
    /// </summary>
    public void NextClip()
    {
        currentClip = (currentClip + 1) % animClip.Length;
        spine.state.SetAnimation(0, animClip[currentClip], true);
    }

    /// <summary>
    /// Builds the Resources path from the object name, for example "chz_001/icon_chz_001".
    /// Resources.Load returns null when nothing is found at that path.
    /// </summary>
    public Sprite GetIconImage()
    {
        return Resources.Load<Sprite>(string.Format("{0}/icon_{0}", localTransform.name));
    }
}
