/*
 * Drives one slot of the area grid: it shows the cheeze assigned to that slot, its name, heart
 * slider and talk bubble, and dresses it with costume, nametag, house, floor and deco. Sprites
 * come from two static caches shared by every Area: `defaults`, loaded once in Awake, and `items`,
 * filled per cheeze index the first time SetCheeze runs for it. LoadData must run before Tick,
 * StackValue, Care or GetProductAmount, because they read the level data it stores. Tick is called
 * from outside once per frame. AdventureReward rolls a prize, GetReward applies it, and
 * ComebackAdventure returns the cheeze to FIELD and calls GetReward.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class Area : MonoBehaviour
{
    /// <summary>
    /// Per-cheeze sprite cache keyed by sprite name, indexed by chzIndex and sized from
    /// CheezeManager's list on the first Awake; a slot stays null until SetCheeze loads that
    /// cheeze's sheet.
    /// </summary>
    static Dictionary<string, Sprite>[] items;
    /// <summary>
    /// Shared sprites for default (negative index) and shared (index 2 and up) items, keyed by
    /// sprite name and loaded once for all areas.
    /// </summary>
    static Dictionary<string, Sprite> defaults = null;

    public int areaIndex;
    /// <summary>
    /// Recomputed on every read from DataManager; a negative value marks a slot with no cheeze, and
    /// LoadData uses its negation to pick the placeholder house sprite.
    /// </summary>
    public int chzIndex { get { return DataManager.instance.area.GetCheezeIndex(areaIndex); } }
	public Cheeze cheeze;
    public Text nameText;
    public CanvasGroup heartGroup;
    public Slider heartSlider;
    public CanvasGroup talkGroup;
    public Text talkText;
    public InputField talkInput;
    public RectTransform talkTail;
    public CanvasGroup advGroup;
    public GameObject advPick;
    public Transform advItem;
    public Text advProduct;
    public SpriteRenderer nameTag, house, floor;
    public SkeletonAnimation deco;

    /// <summary>
    /// Seconds left for the talk bubble; ShowTalk sets it to 10 and Tick counts it down.
    /// </summary>
    public float talkTimer;

    public bool isValidData = false;
    /// <summary>
    /// Level data for the cheeze's current and next level, set by LoadData and LevelUp and read by
    /// Tick, StackValue, Care, LevelUpCost and GetProductAmount.
    /// </summary>
    LevelData.AreaData currentData;
    LevelData.AreaData nextData;

    void Awake()
    {
        if (items == null)
        {
            items = new Dictionary<string, Sprite>[CheezeManager.instance.GetList().Length];
        }
        if (Area.defaults == null)
        {
            Area.defaults = new Dictionary<string, Sprite>();
            // Loads sheets default_item_001 to 003; the ContainsKey check keeps the first sprite
            // of each name, since Dictionary.Add throws on a duplicate key.
            for (int t = 1; t <= 3; ++t)
            {
                foreach (Sprite s in Resources.LoadAll<Sprite>(string.Format("chz_default/default_item_{0:D3}", t)))
                {
                    if (!Area.defaults.ContainsKey(s.name))
                        Area.defaults.Add(s.name, s);
                }
            }
            // Index 1 comes from each cheeze's own sheet, so shared sheets start at 2; the format
            // reuses {0}, so t = 2 gives chz_default/item_002/share_item_002.
            for (int t = 2; t <= 4; ++t)
            {
                foreach (Sprite s in Resources.LoadAll<Sprite>(string.Format("chz_default/item_{0:D3}/share_item_{0:D3}", t)))
                {
                    if (!Area.defaults.ContainsKey(s.name))
                        Area.defaults.Add(s.name, s);
                }
            }
        }
        // Starts empty and hidden; LoadData and Tick fill the slot later.
        cheeze = null;
        this.nameText.text = string.Empty;
        this.heartGroup.alpha = 0.0f;
        this.talkGroup.alpha = 0.0f;
    }

    public void Tick()
    {
        if (cheeze == null)
            return;
        // A disabled cheeze has not been placed in this area yet; SetCheeze enables it, so this
        // runs once per attach.
        if (cheeze.enabled == false)
            SetCheeze();

		// The heart fades out while sharing, outside CARE status, or while this area is focused in
		// PET mode; at 10 per second a full fade takes about 0.1 s.
		if (ShareScript.instance.isSharing || cheeze.status != Cheeze.STATUS_TYPE.CARE ||
            (UIController.instance.uiMode == UIController.UI_MODE.PET && UIController.instance.focusArea.GetInstanceID() == this.GetInstanceID()))
            this.heartGroup.alpha -= Time.deltaTime * 10;
        else
            this.heartGroup.alpha += Time.deltaTime * 10;

        // The bubble's countdown pauses while sharing, so the bubble stays up until sharing ends.
        if (!ShareScript.instance.isSharing)
            this.talkTimer -= Time.deltaTime;
        if (this.talkTimer > 0)
        {
            if (this.talkGroup.alpha < 1.0f)
                this.talkGroup.alpha += Time.deltaTime * 5;
            // The tail follows the cheeze horizontally: a local x of 0.5 puts it at 100.
            this.talkTail.anchoredPosition = new Vector2(cheeze.localTransform.localPosition.x * 200, this.talkTail.anchoredPosition.y);
        }
        else if (this.talkGroup.alpha > 0.0f)
        {
            this.talkGroup.alpha -= Time.deltaTime * 5;
            if (this.talkGroup.alpha <= 0.0f)
                this.talkGroup.gameObject.SetActive(false);
        }

        // Shows care progress as a fraction, e.g. careTick 30 with StackDelay 60 gives 0.5.
        this.heartSlider.value = cheeze.careTick / currentData.StackDelay;
    }

    public bool IsEmpty()
    {
        return cheeze == null;
    }

    public bool IsFree()
    {
        // Free means placed, idle in FIELD status and not holding a quest.
        return !IsEmpty() && cheeze.status == Cheeze.STATUS_TYPE.FIELD && cheeze.haveQuest == false;
    }

    public void SetCheeze()
    {
        cheeze.enabled = true;
        cheeze.transform.parent = this.transform;
        // Puts the cheeze slightly below the area's origin at half scale.
        cheeze.transform.position = this.transform.position + new Vector3(0.0f, -0.26f, 0.0f);
        cheeze.transform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
        // The cheeze's own item sheet is loaded from the folder named after the cheeze on the
        // first attach, and duplicate names keep the first sprite.
        if (items[chzIndex] == null)
        {
            items[chzIndex] = new Dictionary<string, Sprite>();
            foreach (Sprite s in Resources.LoadAll<Sprite>(string.Format("{0}/{0}_item", cheeze.name)))
            {
                if (!items[chzIndex].ContainsKey(s.name))
                    items[chzIndex].Add(s.name, s);
            }
        }
        // Reapplies every stored slot, so saved choices show again after reloading.
        nameText.text = cheeze.GetName();
        SetItem("costume", cheeze.costume);
        SetItem("nametag", cheeze.nametag);
        SetItem("house", cheeze.house);
        SetItem("floor", cheeze.floor);
        SetItem("deco", cheeze.deco);
        cheeze.PlayRandomAnimation();
        cheeze.SetAnimation();
        cheeze.SetStatus(cheeze.status);
    }

    /// <summary>
    /// Stores the index on the cheeze, then picks a sprite by its sign: a negative index maps to
    /// default_&lt;item&gt;_&lt;-index&gt; (house -2 gives default_house_002), 1 maps to the
    /// cheeze's own sprite, and any other index maps to the shared &lt;item&gt;_&lt;index&gt;
    /// (house 3 gives house_003).
    /// </summary>
    public void SetItem(string item, int index)
    {
        if (item.Equals("costume"))
        {
            cheeze.costume = index;
            cheeze.SetCostume(string.Format("costume_{0:D3}", index));
        }
        else if (item.Equals("nametag"))
        {
            cheeze.nametag = index;
            // LoadData hides the nametag and floor on empty slots, so they are shown again here.
            nameTag.gameObject.SetActive(true);
            // A missing key throws KeyNotFoundException, and an unloaded items slot throws on
            // null; either way the catch falls back to the _001 default sprite and logs the name
            // and index.
            try
            {
                if (index < 0)
                    nameTag.sprite = defaults[string.Format("default_nametag_{0:D3}", -index)];
                else if (index == 1)
                    nameTag.sprite = items[chzIndex][string.Format("{0}_nametag_{1:D3}", cheeze.name, index)];
                else
                    nameTag.sprite = defaults[string.Format("nametag_{0:D3}", index)];
            }
            catch (Exception e)
            {
                nameTag.sprite = defaults["default_nametag_001"];
                Debug.LogError(string.Format("SetItem Error!!! nametag[{0}] = '{1}'", cheeze.name, index));
                Debug.LogError(e.ToString());
            }
        }
        else if (item.Equals("house"))
        {
            cheeze.house = index;
            try
            {
                if (index < 0)
                    house.sprite = defaults[string.Format("default_house_{0:D3}", -index)];
                else if (index == 1)
                    house.sprite = items[chzIndex][string.Format("{0}_house_{1:D3}", cheeze.name, index)];
                else
                    house.sprite = defaults[string.Format("house_{0:D3}", index)];
            }
            catch (Exception e)
            {
                house.sprite = defaults["default_house_001"];
                Debug.LogError(string.Format("SetItem Error!!! house[{0}] = '{1}'", cheeze.name, index));
                Debug.LogError(e.ToString());
            }
        }
        else if (item.Equals("floor"))
        {
            cheeze.floor = index;
            floor.gameObject.SetActive(true);
            try
            {
                if (index < 0)
                    floor.sprite = defaults[string.Format("default_floor_{0:D3}", -index)];
                else if (index == 1)
                    floor.sprite = items[chzIndex][string.Format("{0}_floor_{1:D3}", cheeze.name, index)];
                else
                    floor.sprite = defaults[string.Format("floor_{0:D3}", index)];
            }
            catch (Exception e)
            {
                floor.sprite = defaults["default_floor_001"];
                Debug.LogError(string.Format("SetItem Error!!! floor[{0}] = '{1}'", cheeze.name, index));
                Debug.LogError(e.ToString());
            }
        }
        else if (item.Equals("deco"))
        {
            cheeze.deco = index;
            deco.gameObject.SetActive(true);
            // A positive index loads a Spine skeleton, the cheeze's own for 1 and a shared one
            // otherwise; zero or negative clears the deco.
            if (index > 0)
            {
                Google2u.ItemDecoOrderRow orderRow = null;
                if (index == 1)
                {
                    orderRow = Google2u.ItemDecoOrder.Instance.GetRow(string.Format("{0}_deco_{1:D3}", cheeze.name, index));
                    deco.skeletonDataAsset = Resources.Load<SkeletonDataAsset>(string.Format("{0}/{0}_deco_SkeletonData", cheeze.name));
                }
                else
                {
                    orderRow = Google2u.ItemDecoOrder.Instance.GetRow(string.Format("deco_{0:D3}", index));
                    deco.skeletonDataAsset = Resources.Load<SkeletonDataAsset>(string.Format("chz_default/item_{0:D3}/deco_{0:D3}_SkeletonData", index));
                }
                // Initialize(true) rebuilds the skeleton from the new asset, and that has to
                // happen before its state can take the looping deco_00N animation.
                deco.Initialize(true);
                deco.state.SetAnimation(0, string.Format("deco_{0:D3}", index), true);
                // The row's _DecoOrder is an offset from the cheeze's own sorting order, so the
                // deco keeps its layer relative to the cheeze.
                deco.GetComponent<Renderer>().sortingOrder = orderRow._DecoOrder + cheeze.GetComponent<Renderer>().sortingOrder;
            }
            else
            {
                deco.skeletonDataAsset = null;
                deco.Initialize(true);
            }
        }
    }

    /// <summary>
    /// Follows SetItem's naming, but asks ItemManager whether the item is unique instead of testing
    /// for index 1, and returns null on a miss instead of falling back.
    /// </summary>
    public Sprite GetItemSprite(string item, int index)
    {
        if (index > 0)
        {
            if (ItemManager.instance.IsUnique(item, index))
            {
                string name = string.Format("{0}_{1}_{2:D3}", cheeze.name, item, index);
                if (items[chzIndex].ContainsKey(name))
                    return items[chzIndex][name];
            }
            else
            {
                string name = string.Format("{0}_{1:D3}", item, index);
                if (defaults.ContainsKey(name))
                    return defaults[name];
            }
        }
        else
        {
            if(defaults.ContainsKey(string.Format("default_{0}_{1:D3}", item, -index)))
                return defaults[string.Format("default_{0}_{1:D3}", item, -index)];
        }
        return null;
    }

    /// <summary>
    /// Counts equipped non-costume items with a positive index, from 0 to 4.
    /// </summary>
    public int GetItemCount()
    {
        int count = 0;
        if (cheeze.nametag > 0) count++;
        if (cheeze.house > 0) count++;
        if (cheeze.floor > 0) count++;
        if (cheeze.deco > 0) count++;
        return count;
    }

    /// <summary>
    /// Each touch adds 10% of StackDelay, with level data fetched fresh for the cheeze's level:
    /// with StackDelay 60, 50 becomes 56 and calls Fork(false), while 55 becomes 61, calls
    /// Fork(true) and is clamped to 60.
    /// </summary>
    public void Touch()
    {
        LevelData.AreaData curData = LevelData.Instance.GetAreaData(this, cheeze.level);
        this.cheeze.careTick += curData.StackDelay * 0.1f;
        if (this.cheeze.careTick < curData.StackDelay) this.cheeze.Fork(false);
		else 
		{
			this.cheeze.Fork (true);
			this.cheeze.careTick = curData.StackDelay;
		}
    }

    public void ShowTalk(bool isOwnText)
    {
        // The bubble stays for 10 seconds, then Tick fades it and deactivates it.
        talkTimer = 10;
        this.talkGroup.gameObject.SetActive(true);
        this.talkText.gameObject.SetActive(true);
        this.talkInput.gameObject.SetActive(false);
        // Picks a random term 00 to 09 (Random.Range's int max is exclusive), either from the
        // cheeze's own lines or the shared chz_000 set.
        if (isOwnText)
            this.talkText.text = I2.Loc.LocalizationManager.GetTermTranslation(string.Format("{0}_talk_{1:D2}", cheeze.name, UnityEngine.Random.Range(0, 10)));
        else
            this.talkText.text = I2.Loc.LocalizationManager.GetTermTranslation(string.Format("chz_000_talk_{0:D2}", UnityEngine.Random.Range(0, 10)));
    }

    public float StackValue()
    {
        return cheeze.careTick / currentData.StackDelay;
    }

    /// <summary>
    /// After the level change both data entries are refreshed; unless the cheeze is in CARE, its
    /// care meter is set full for the new StackDelay.
    /// </summary>
    public void LevelUp(int count)
    {
        this.cheeze.level += count;
        this.cheeze.LevelUp();
        isValidData = false;
        currentData = LevelData.Instance.GetAreaData(this, cheeze.level);
        nextData = LevelData.Instance.GetAreaData(this, cheeze.level + 1);
        if (cheeze.status != Cheeze.STATUS_TYPE.CARE)
            cheeze.careTick = currentData.StackDelay;
    }

    public Unit LevelUpCost()
    {
		return currentData.LvUpCost;
    }

    public void Care()
    {
        // Fills the care meter before calling cheeze.Care().
        cheeze.careTick = currentData.StackDelay;
		cheeze.Care();
    }

    /// <summary>
    /// A positive value previews next-level output; either way the base product is multiplied by
    /// the item bonus and the CHZ_PRODUCT artifact effect.
    /// </summary>
    public Unit GetProductAmount(int value = 0)
    {
		if (value > 0) return nextData.Product * GetItemBonus () * DataManager.instance.artifact.Get(Enums.Artifact.CHZ_PRODUCT).Effect;
        else return currentData.Product * GetItemBonus() * DataManager.instance.artifact.Get(Enums.Artifact.CHZ_PRODUCT).Effect;
    }

    /// <summary>
    /// Each of the five slots at index 4 adds 0.1, and each owned item adds 0.1, or 0.5 when all
    /// four are owned; e.g. costume 4, house 4, floor 2 and the rest unowned give 1 + 0.2 + 0.2 =
    /// 1.4.
    /// </summary>
    public float GetItemBonus()
    {
        int itemCount = GetItemCount();
        float bonus = 1.0f;
        if (cheeze.costume == 4) bonus += 0.1f;
        if (cheeze.nametag == 4) bonus += 0.1f;
        if (cheeze.house == 4) bonus += 0.1f;
        if (cheeze.floor == 4) bonus += 0.1f;
        if (cheeze.deco == 4) bonus += 0.1f;

        if (itemCount < 4) bonus += itemCount * 0.1f;
        else bonus += 0.5f;
        return bonus;
    }

	public void LoadData()
	{
        try
        {
            // A slot without a cheeze shows only a placeholder house: with three areas per row,
            // areaIndex 7 is row 2, and it gets default_chouse_ if that row is below openHeight,
            // or the linelock variant if not.
            if (chzIndex >= 0)
            {
                cheeze = CheezeManager.instance.GetCheeze(chzIndex);
                currentData = LevelData.Instance.GetAreaData(this, cheeze.level);
                nextData = LevelData.Instance.GetAreaData(this, cheeze.level + 1);
            }
            else
            {
                nameTag.gameObject.SetActive(false);
                if (areaIndex / 3 < AreaManager.instance.openHeight) house.sprite = defaults[string.Format("default_chouse_{0:D3}", -chzIndex)];
                else house.sprite = defaults[string.Format("default_house_linelock_{0:D3}", -chzIndex)];
                floor.gameObject.SetActive(false);
                deco.gameObject.SetActive(false);
            }
        }
        catch(Exception e)
        {
            // Errors are only logged, so currentData and nextData keep their previous values.
            Debug.LogError(e.ToString());
        }
	}

	public void SetNoti()
	{
		// Delay in seconds is the active CHEEZE_STACK bonus timer plus careTick divided by the
		// CHZ_STACK artifact effect, truncated to whole seconds by the long cast.
		BonusData.Bonus bonus = DataManager.instance.bonus.Get (Enums.Bonus.CHEEZE_STACK);
		float sec = 0.0f;
		if (bonus.IsActive ())
			sec += bonus.timer;
		sec += this.cheeze.careTick / DataManager.instance.artifact.Get (Enums.Artifact.CHZ_STACK).Effect;
        // A notification is scheduled only for a cheeze in FIELD status, using request id 1 for
        // every area.
        if (cheeze.status == Cheeze.STATUS_TYPE.FIELD)
        {
            string title = I2.Loc.LocalizationManager.GetTermTranslation("noti_condition_title");
            string body = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("noti_condition_description_single"), cheeze.GetName());
            SA.CrossPlatform.Notifications.UM_iNotificationsClient client = SA.CrossPlatform.Notifications.UM_NotificationCenter.Client;

            SA.CrossPlatform.Notifications.UM_Notification notification = new SA.CrossPlatform.Notifications.UM_Notification();
            notification.SetTitle(title);
            notification.SetBody(body);

            SA.CrossPlatform.Notifications.UM_TimeIntervalNotificationTrigger trigger = new SA.CrossPlatform.Notifications.UM_TimeIntervalNotificationTrigger((long)sec);

            SA.CrossPlatform.Notifications.UM_NotificationRequest request = new SA.CrossPlatform.Notifications.UM_NotificationRequest(1, notification, trigger);
            client.AddNotificationRequest(request, result => {});
        }
	}

    /// <summary>
    /// A GEM is rolled first with a DROP_GEM percent chance; otherwise an integer in [0, total
    /// weight) is placed into seed, item and artifact bands, and a roll above them leaves EMPTY,
    /// which repeats the loop, so EMPTY is never returned.
    /// </summary>
    public Enums.AdventureReward AdventureReward()
    {
        float seed = Const.DROP_SEED;
        float empty = Const.DROP_EMPTY;
        float item = Const.DROP_ITEM;
        item *= DataManager.instance.artifact.Get(Enums.Artifact.ADV_ITEM_CHZ).Effect; 
        float artifact = Const.DROP_ARTIFACT;
        artifact *= DataManager.instance.artifact.Get(Enums.Artifact.ADV_ITEM_ARTIFACT).Effect;
        Enums.AdventureReward reward = Enums.AdventureReward.EMPTY;
        while (reward == Enums.AdventureReward.EMPTY)
        {
            if (UnityEngine.Random.Range(0, 100) < Const.DROP_GEM)
            {
                reward = Enums.AdventureReward.GEM;
                continue;
            }

            // The summed weights are truncated to int, and the bands use <=, so a roll equal to a
            // boundary falls into the lower band.
            int gacha = UnityEngine.Random.Range(0, (int)(seed + empty + item + artifact));
            if (gacha <= seed)
            {
                // Seeds split 60/30/10 across SEED_1, SEED_2 and SEED_3.
                int chance = UnityEngine.Random.Range(0, 10);
                if (chance < 6) reward = Enums.AdventureReward.SEED_1;
                else if (chance < 9) reward = Enums.AdventureReward.SEED_2;
                else reward = Enums.AdventureReward.SEED_3;
            }
            else if (gacha <= seed + item)
            {
                // Item draws go 40% floor, 20% house, 30% nametag and 10% deco; if this cheeze
                // already owns that unique item, the reward stays EMPTY and the loop rolls again.
                int chance = UnityEngine.Random.Range(0, 10);
                if (chance < 4)
                {
                    if (!ItemManager.instance.HasItem(chzIndex, "floor", 1)) reward = Enums.AdventureReward.ITEM_FLOOR;
                }
                else if (chance < 6)
                {
                    if (!ItemManager.instance.HasItem(chzIndex, "house", 1)) reward = Enums.AdventureReward.ITEM_HOUSE;
                }
                else if (chance < 9)
                {
                    if (!ItemManager.instance.HasItem(chzIndex, "nametag", 1)) reward = Enums.AdventureReward.ITEM_NAMETAG;
                }
                else
                {
                    if (!ItemManager.instance.HasItem(chzIndex, "deco", 1)) reward = Enums.AdventureReward.ITEM_DECO;
                }
            }
            else if (gacha <= seed + item + artifact)
            {
                // Picks one of ARTIFACT_0 to ARTIFACT_6 with equal odds; the +1 is there because
                // the int max is exclusive.
                reward = (Enums.AdventureReward)UnityEngine.Random.Range((int)Enums.AdventureReward.ARTIFACT_0, (int)Enums.AdventureReward.ARTIFACT_6 + 1);
            }
        }
        return reward;
    }

    /// <summary>
    /// GEM and EMPTY do nothing here; seeds advance the seed quest only for the delivering area.
    /// </summary>
    public void GetReward(Enums.AdventureReward reward)
    {
        switch (reward)
        {
            case Enums.AdventureReward.GEM:
                break;
            case Enums.AdventureReward.SEED_1:
            case Enums.AdventureReward.SEED_2:
            case Enums.AdventureReward.SEED_3:
                {
                    QuestData.Quest quest = DataManager.instance.quest.Get(Enums.Quest.ADVENTURE_GET_SEED);
                    if (quest.IsActive() && DataManager.instance.quest.deliver.areaIdx == areaIndex)
                        quest.Doing();
                    break;
                }
            case Enums.AdventureReward.EMPTY:
                break;
            case Enums.AdventureReward.ITEM_NAMETAG:
                // Grants the unique item, but equips it only if the slot shows a default; for deco
                // an index of 0 also counts, since it means no deco.
                ItemManager.instance.BuyItem(chzIndex, "nametag", 1); 
                if (cheeze.nametag < 0)
                {
                    cheeze.nametag = 1;
                    SetItem("nametag", cheeze.nametag);
                }
                break;
            case Enums.AdventureReward.ITEM_HOUSE:
                ItemManager.instance.BuyItem(chzIndex, "house", 1);
                if (cheeze.house < 0)
                {
                    cheeze.house = 1;
                    SetItem("house", cheeze.house);
                }
                break;
            case Enums.AdventureReward.ITEM_FLOOR:
                ItemManager.instance.BuyItem(chzIndex, "floor", 1);
                if (cheeze.floor < 0)
                {
                    cheeze.floor = 1;
                    SetItem("floor", cheeze.floor);
                }
                break;
            case Enums.AdventureReward.ITEM_DECO:
                ItemManager.instance.BuyItem(chzIndex, "deco", 1);
                if (cheeze.deco <= 0)
                {
                    cheeze.deco = 1;
                    SetItem("deco", cheeze.deco);
                }
                break;
            case Enums.AdventureReward.ARTIFACT_0:
            case Enums.AdventureReward.ARTIFACT_1:
            case Enums.AdventureReward.ARTIFACT_2:
            case Enums.AdventureReward.ARTIFACT_3:
            case Enums.AdventureReward.ARTIFACT_4:
            case Enums.AdventureReward.ARTIFACT_5:
            case Enums.AdventureReward.ARTIFACT_6:
                {
                    // Maps by offset, so ARTIFACT_3 becomes Enums.Artifact value 3; the count goes
                    // up and the badge marks it as new.
                    Enums.Artifact artifact = (Enums.Artifact)((int)reward - (int)Enums.AdventureReward.ARTIFACT_0);
                    ArtifactData.Artifact data = DataManager.instance.artifact.Get(artifact);
                    data.count += 1;
                    data.badge = true;
                    break;
                }
        }
        // Any unique-item reward advances the ADV_ITEM achievement by one.
        if (reward == Enums.AdventureReward.ITEM_NAMETAG || 
            reward == Enums.AdventureReward.ITEM_HOUSE ||
            reward == Enums.AdventureReward.ITEM_FLOOR ||
            reward == Enums.AdventureReward.ITEM_DECO)
        {
            DataManager.instance.achievement.Get(Enums.Achievement.ADV_ITEM).Doing(Unit.one);
        }
    }

    /// <summary>
    /// The cheeze is returned to FIELD and the send quest is credited if this is the delivering
    /// area, and only then is the reward applied.
    /// </summary>
    public void ComebackAdventure(Enums.AdventureReward getReward)
    {
        cheeze.SetStatus(Cheeze.STATUS_TYPE.FIELD);
        cheeze.SetAnimation();
        QuestData.Quest quest = DataManager.instance.quest.Get(Enums.Quest.ADVENTURE_SEND);
        if (DataManager.instance.quest.deliver.areaIdx == areaIndex)
            quest.Doing();
        GetReward(getReward);
    }
}
