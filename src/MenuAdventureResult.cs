/*
 * Runs the adventure result screen. ShowAdventure lays out up to three areas, each with a
 * character, three reward boxes and three item entries. It then either shows a welcome panel,
 * which ShowReward fades into the boxes, or shows the boxes at once when a pick is already stored.
 * Rewards live in adventure.rewardItem as three entries per area: entry area*3 is the pick and the
 * next two are the extras. OpenBox starts OpenBoxTransition, which rolls an area's three entries
 * and, once every area has a pick, calls Finish to pay the picks and reset the adventure state.
 * Update steps the shown gem and seed counters toward gemGoal and seedGoal and slides item entries
 * into place, while UseExtraBonus spends gems through a popup to run GetExtraBonus, which pays the
 * two extras per area.
 */
using DarkTonic.MasterAudio;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The arrays item, boxGroup, boxLine, boxList, chzPosition and chzSpine are indexed per area slot.
/// The array item holds three entries per slot, so item[area*3 + k] pairs with
/// adventure.rewardItem[area*3 + k].
/// </summary>
public class MenuAdventureResult : MonoBehaviour
{
    /// <summary>
    /// Sprites from the ui/uietc_0 sheet, keyed by sprite name. Awake fills it once and SetItem
    /// reads it; asking the indexer for a name that was not loaded throws.
    /// </summary>
    private Dictionary<string, Sprite> icons;

    public RawImage[] background;

    public CanvasGroup welcomeGroup;
    public Spine.Unity.SkeletonGraphic finishSpine;
    public Transform[] chzPosition;
    public Spine.Unity.SkeletonAnimation[] chzSpine;
    public RectTransform[] item;
    /// <summary>
    /// Icon and text of each item entry, taken in Awake from the entry's first and second child.
    /// </summary>
    private Image[] itemIcon;
    private Text[] itemDesc;
    public Text titleText;
    public Text lastStageText;
    public Text[] bonusText;
    public Text seedBonusText;
    public Text seedText;
    public Text gemText;
    public Text endText;
    public Button adBonusButton;
    public CanvasGroup[] boxGroup;
    public RectTransform[] boxLine;
    /// <summary>
    /// Per area, the three box buttons in display order. After a box is opened it is moved to the
    /// end, so entries 0 and 1 are the closed boxes and entry 2 is the opened one.
    /// </summary>
    public List<Button>[] boxList;
    public Material greyScale;

    private AdventureData adventure;
    /// <summary>
    /// The amounts are the shown values. Update moves them each frame toward the goals, which each
    /// reward step raises.
    /// </summary>
    private int gemAmount;
    private int gemGoal;
    private Unit seedAmount;
    private Unit seedGoal;
    /// <summary>
    /// Sum of seed multipliers earned so far. Update shows it as x{count} and clears the text when
    /// it is zero.
    /// </summary>
    private int seedBonusCount;

    /// <summary>
    /// Both amounts and goals start at the base rewards, so any pick already stored is added to the
    /// goals below and counts up from the base.
    /// </summary>
    public void ShowAdventure(AdventureData _adventure)
    {
        MasterAudio.PlaySoundAndForget("adven_result");
        TutorialManager.instance.ViewTutorial(TutorialManager.TYPE.MENU_ADV_RESULT);

        adventure = _adventure;
        seedAmount = seedGoal = adventure.rewardSeed;
        gemAmount = gemGoal = adventure.rewardGem;
        seedBonusCount = 0;

        adBonusButton.gameObject.SetActive(false);
        adBonusButton.interactable = true;
        endText.gameObject.SetActive(false);

        // isSkip stays true only if every area has a pick (entry area*3 not NONE), and also when
        // areaList is empty. isBonus is true if any area has a pick.
        bool isSkip = true;
        bool isBonus = false;
        for (int i = 0; i < adventure.areaList.Count; i++)
        {
            if (adventure.rewardItem[i * 3] != Enums.AdventureReward.NONE)
            {
                isBonus = true;
            }
            else
            {
                isSkip = false;
            }
        }
        // With every pick made, rewards are paid at once; the layout below is still built so the
        // screen shows the result.
        if (isSkip)
        {
            Finish();
        }

        // A stored pick means the welcome step was already passed, so the boxes are shown straight
        // away.
        if (isBonus)
        {
            titleText.text = I2.Loc.LocalizationManager.GetTermTranslation("adventure_result_title_selectreward");
            welcomeGroup.gameObject.SetActive(false);
            welcomeGroup.alpha = 0;
            welcomeGroup.interactable = false;

            for (int i = 0; i < boxGroup.Length; i++)
            {
                boxGroup[i].alpha = 1;
                boxGroup[i].interactable = true;
            }
        }
        else
        {
            titleText.text = I2.Loc.LocalizationManager.GetTermTranslation("adventure_result_title_welcome");
            welcomeGroup.gameObject.SetActive(true);
            welcomeGroup.alpha = 1;
            welcomeGroup.interactable = true;

            for (int i = 0; i < boxGroup.Length; i++)
            {
                boxGroup[i].alpha = 0;
                boxGroup[i].interactable = false;
            }

            // Plays the clear intro once, then queues the loop on the same track with no delay.
            finishSpine.AnimationState.SetAnimation(0, "advenclear_start", false);
            finishSpine.AnimationState.AddAnimation(0, "advenclear_loop", true, 0f);
        }

        lastStageText.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("adventure_result_laststage"), adventure.stage);

        // The background set changes every ten stages and wraps after nine. Stage 25 gives
        // (24/10)%9 = 2 and loads files numbered 03; stage 95 gives 9%9 = 0 and loads files
        // numbered 01.
        int bgIdx = ((adventure.stage - 1) / 10) % 9;
        for (int i = 0; i < background.Length; i++)
        {
            // Index 0 uses the bottom layer and index 1 the top. The uvRect is copied from the
            // matching layer of the in-progress panel, so both panels show the same part of the
            // texture.
            string layer = null;
            switch(i)
            {
                case 0: layer = "bottom"; break;
                case 1: layer = "top"; break;
            }
            background[i].texture = Resources.Load<Texture>(string.Format("adventure/adven_bg_{0}_{1:D2}", layer, bgIdx + 1));
            background[i].uvRect = AdventureManager.instance.menuAdventure.ingPanel.background[i].uvRect;
        }

        // All three slots are always walked; slots past the last area are hidden together with
        // their boxes and items.
        for (int i = 0; i < 3; i++)
        {
            if (i < adventure.areaList.Count)
            {
                Cheeze cheeze = AreaManager.instance.GetArea(adventure.areaList[i]).cheeze;
                chzPosition[i].gameObject.SetActive(true);
                chzSpine[i].gameObject.SetActive(true);
                // The character reuses the area cheese's skeleton data and skin. Initialize(true)
                // rebuilds the skeleton so the new data takes effect before the skin and pose are
                // set.
                chzSpine[i].skeletonDataAsset = cheeze.spine.skeletonDataAsset;
                chzSpine[i].Initialize(true);
                chzSpine[i].skeleton.SetSkin(cheeze.spine.skeleton.skin.name);
                chzSpine[i].skeleton.SetToSetupPose();
                chzSpine[i].state.SetAnimation(0, "idle_01", true);
                boxGroup[i].gameObject.SetActive(true);
                // The list is refilled below in child order, using child j+1 of the box group for
                // row j.
                boxList[i].Clear();

                // Box rows sit at y = 44, 153 and 262 (44 + 109*j), and the line starts at the
                // lowest row.
                boxLine[i].anchoredPosition = new Vector2(0, 44);
                // An area with a stored pick rebuilds the opened layout without rolling again. The
                // goals get the pick's bonus and all three items are filled.
                if (adventure.rewardItem[i * 3] != Enums.AdventureReward.NONE)
                {
                    chzSpine[i].state.SetAnimation(0, "cheers", true);

                    if (adventure.rewardItem[i * 3] == Enums.AdventureReward.SEED_1)
                    {
                        seedGoal += adventure.rewardSeed * Const.SeedReward1;
                        seedBonusCount += Const.SeedReward1;
                    }
                    else if (adventure.rewardItem[i * 3] == Enums.AdventureReward.SEED_2)
                    {
                        seedGoal += adventure.rewardSeed * Const.SeedReward2;
                        seedBonusCount += Const.SeedReward2;
                    }
                    else if (adventure.rewardItem[i * 3] == Enums.AdventureReward.SEED_3)
                    {
                        seedGoal += adventure.rewardSeed * Const.SeedReward3;
                        seedBonusCount += Const.SeedReward3;
                    }
                    else if (adventure.rewardItem[i * 3] == Enums.AdventureReward.GEM)
                    {
                        gemGoal += Const.AdventureRewardGemAmount;
                    }

                    // A height of 109 joins only the two bottom rows, 44 to 153, which matches
                    // where OpenBoxTransition leaves the closed boxes.
                    boxLine[i].sizeDelta = new Vector2(boxLine[i].sizeDelta.x, 109);

                    for (int j = 0; j < 3; j++)
                    {
                        SetItem(i * 3 + j, adventure.rewardItem[i * 3 + j]);
                        Button button = boxGroup[i].transform.GetChild(j + 1).GetComponent<Button>();
                        // The third button stands for the opened box: it turns invisible and item
                        // entry area*3 shows at the centre. The first two buttons stay grey, with
                        // their items hidden at the box positions until the extras are revealed.
                        if (j == 2)
                        {
                            item[i * 3].gameObject.SetActive(true);
                            item[i * 3].anchoredPosition = new Vector2(0, 0);
                            button.image.material = null;
                            button.image.color = new Color(1, 1, 1, 0);
                        }
                        else
                        {
                            item[i * 3 + j + 1].gameObject.SetActive(false);
                            item[i * 3 + j + 1].position = button.transform.position;
                            button.image.material = greyScale;
                            button.image.color = Color.white;
                        }
                        // No box of an area with a pick can be opened again.
                        button.interactable = false;
                        RectTransform rectTransform = button.GetComponent<RectTransform>();
                        rectTransform.anchoredPosition = new Vector2(0, 44 + 109 * j);
                        boxList[i].Add(button);
                    } 
                }
                else
                {
                    // A height of 218 spans all three rows, 44 to 262, while every box is still
                    // closed.
                    boxLine[i].sizeDelta = new Vector2(boxLine[i].sizeDelta.x, 218);

                    for (int j = 0; j < 3; j++)
                    {
                        Button button = boxGroup[i].transform.GetChild(j + 1).GetComponent<Button>();
                        button.image.material = null;
                        button.image.color = Color.white;
                        button.interactable = true;
                        RectTransform rectTransform = button.GetComponent<RectTransform>();
                        rectTransform.anchoredPosition = new Vector2(0, 44 + 109 * j);
                        boxList[i].Add(button);

                        item[i * 3 + j].gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                chzPosition[i].gameObject.SetActive(false);
                chzSpine[i].gameObject.SetActive(false);
                boxGroup[i].gameObject.SetActive(false);

                for (int j = 0; j < 3; j++)
                {
                    item[i * 3 + j].gameObject.SetActive(false);
                }
            }
        }

        // A bonus line is shown only for artifacts the player owns, and the panel holding the
        // lines is hidden when none is shown.
        bool enableBonus = false;
        for (int i = 0; i < bonusText.Length; i++)
        {
            switch (i)
            {
                case 0:
                    ArtifactData.Artifact artifact_0 = DataManager.instance.artifact.Get(Enums.Artifact.ADV_ITEM_CHZ);
                    ArtifactData.Artifact artifact_3 = DataManager.instance.artifact.Get(Enums.Artifact.ADV_ITEM_ARTIFACT);
                    if (artifact_0.count > 0 || artifact_3.count > 0)
                    {
                        bonusText[i].gameObject.SetActive(true);
                        bonusText[i].text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation(string.Format("adventure_result_bonus{0}", i)), artifact_0.count + artifact_3.count);
                        enableBonus = true;
                    }
                    else
                    {
                        bonusText[i].gameObject.SetActive(false);
                    }
                    break;
                case 1:
                    ArtifactData.Artifact artifact_1 = DataManager.instance.artifact.Get(Enums.Artifact.ADV_REWARD_SEED);
                    if(artifact_1.count > 0)
                    {
                        bonusText[i].gameObject.SetActive(true);
                        bonusText[i].text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation(string.Format("adventure_result_bonus{0}", i)), artifact_1.count);
                        enableBonus = true;
                    }
                    else
                    {
                        bonusText[i].gameObject.SetActive(false);
                    }
                    break;
            }
        }
        // The grandparent of the first bonus line is used as the panel for all of the lines.
        bonusText[0].transform.parent.parent.gameObject.SetActive(enableBonus);
    }

    /// <summary>
    /// The check on icons == null means the lookups are built only once per instance.
    /// </summary>
    private void Awake()
    {
        if (icons == null)
        {
            icons = new Dictionary<string, Sprite>();
            Sprite[] _icons = Resources.LoadAll<Sprite>("ui/uietc_0");
            foreach (Sprite _icon in _icons)
            {
                // Keeps the seed and gem icons, the artifact icons whose name ends in s and the
                // item icons whose name ends in n, which are the forms SetItem asks for. When
                // names repeat, the first sprite is kept.
                if (_icon.name.Equals("icon_seed_adven") || _icon.name.Equals("icon_gem_adven") || (_icon.name.Contains("icon_artifact") && _icon.name.Substring(_icon.name.Length - 1).Equals("s")) || (_icon.name.Contains("icon_item") && _icon.name.Substring(_icon.name.Length - 1).Equals("n")))
                {
                    if (!icons.ContainsKey(_icon.name))
                    {
                        icons.Add(_icon.name, _icon); 
                    }
                }
            }

            itemIcon = new Image[item.Length];
            itemDesc = new Text[item.Length];

            for (int i = 0; i < item.Length; i++)
            {
                itemIcon[i] = item[i].GetChild(0).GetComponent<Image>();
                itemDesc[i] = item[i].GetChild(1).GetComponent<Text>();
            }

            // boxList is recreated here, replacing any value assigned to the public field.
            boxList = new List<Button>[3];
            for (int i = 0; i < 3; i++)
            {
                boxList[i] = new List<Button>();
            }
        }
    }

    /// <summary>
    /// The counters show the previous frame's values and only then step, so the text runs one frame
    /// behind.
    /// </summary>
    private void Update()
    {
        gemText.text = string.Format("{0}", gemAmount);
        seedText.text = string.Format("{0}", seedAmount.ToUnitString());

        if (seedBonusCount > 0)
        {
            seedBonusText.text = string.Format("x{0}", seedBonusCount);
        }
        else
        {
            seedBonusText.text = string.Empty;
        }
        
        // Gems rise by one per frame, so 30 extra gems take 30 frames; the shown value never goes
        // down.
        if (gemGoal > gemAmount)
        {
            gemAmount += 1;
        }
        // Seeds close (goal - amount) / 15 of the remaining gap each frame, so the count eases
        // toward the goal rather than stepping evenly.
        seedAmount += (seedGoal - seedAmount) / 15;

        for (int i = 0; i < item.Length; i++)
        {
            // Entry area*3, the pick, always moves. The extra entries move only once adBonusButton
            // is no longer interactable, which GetExtraBonus sets.
            if (i % 3 == 0 || !adBonusButton.interactable)
            {
                // From -44 + 44*((i+1)%3), the target x is 0 for the pick (k = 0), 44 for k = 1
                // and -44 for k = 2.
                Vector2 dir = new Vector2(-44 + 44 * ((i + 1) % 3), 0) - item[i].anchoredPosition;
                // Each frame an entry covers 3*deltaTime of the remaining distance, and it snaps
                // to the target once within about 0.3 units (a squared length below 0.1).
                if (dir.sqrMagnitude < 0.1f)
                {
                    item[i].anchoredPosition = new Vector2(-44 + 44 * ((i + 1) % 3), 0);
                }
                else
                {
                    item[i].anchoredPosition += dir * Time.deltaTime * 3;
                }
            }
        }
    }

    /// <summary>
    /// idx encodes area*3 + box; idx 5 is area 1, box 2 in that area's current list order.
    /// </summary>
    public void OpenBox(int idx)
    {
        int groupIdx = idx / 3;
        int boxIdx = idx % 3;
        if (boxList[groupIdx][boxIdx].interactable)
        {
            // All three boxes of the area are disabled before the coroutine starts, so a second
            // tap cannot open another box in the same area.
            for (int i = 0; i < 3; i++)
            {
                boxList[groupIdx][i].interactable = false;
            }

            MasterAudio.PlaySoundAndForget("btn_touch");
            StartCoroutine(OpenBoxTransition(idx));
        }
    }

    IEnumerator OpenBoxTransition(int idx)
    {
        // reward
        int groupIdx = idx / 3;
        int boxIdx = idx % 3;

        // All three entries of the area are rolled now, whichever box was tapped. Entry area*3
        // becomes the pick shown from the tapped box, and the other two become the extras.
        for (int i = groupIdx * 3; i < groupIdx * 3 + 3; i++)
        {
            Area area = AreaManager.instance.GetArea(adventure.areaList[groupIdx]);
            adventure.rewardItem[i] = area.AdventureReward();
            // In area index 0, while the cheese's house value is negative, each roll is first
            // replaced by ITEM_HOUSE.
            if (area.areaIndex == 0 && area.cheeze.house < 0)
            {
                adventure.rewardItem[i] = Enums.AdventureReward.ITEM_HOUSE;
            }

            // Each later entry is rerolled until it matches no earlier entry of rewardItem,
            // checked from index 0 of the whole array, so the three entries of an area differ.
            while (i > groupIdx * 3)
            {
                bool same = false;
                for (int j = 0; j < i; j++)
                {
                    if (adventure.rewardItem[i] == adventure.rewardItem[j])
                    {
                        same = true;
                    }
                }

                if (!same)
                {
                    break;
                }

                adventure.rewardItem[i] = area.AdventureReward();
            }

            SetItem(i, adventure.rewardItem[i]);
        }

        // animation
        Button popBtn = boxList[groupIdx][boxIdx];
        // Moving the tapped box to the end keeps entries 0 and 1 as the closed boxes. The line
        // code and the extra reveal below rely on this order.
        boxList[groupIdx].Remove(popBtn);
        boxList[groupIdx].Add(popBtn);

        for (int i = 0; i < 3; i++)
        {
            // Instance IDs pick out the tapped box, and the other two turn grey.
            if (boxList[groupIdx][i].GetInstanceID() != popBtn.GetInstanceID())
            {
                boxList[groupIdx][i].image.material = greyScale;
            }
        }

        // An area counts as opened when its first listed box is disabled. OpenBox disables all
        // three boxes of an area, and ShowAdventure does so for areas with a stored pick.
        bool allOpened = true;
        for (int i = 0; i < adventure.areaList.Count; i++)
        {
            if (boxList[i][0].interactable)
            {
                allOpened = false;
            }
        }
        // Payment happens here, before the animation, so Finish has already paid the picks and
        // reset the adventure state even if the coroutine stops early.
        if (allOpened)
        {
            Finish();
        }

        popBtn.animator.Play("OpenBox");
        // The last argument delays each sound to stagger it against the animation: box_open at 0.1
        // s, then fall_item at 0.3 s, cheer_loud at 0.73 s and achievement at 1.13 s.
        MasterAudio.PlaySoundAndForget("box_open", 1, 1f, 0.1f);
        yield return new WaitForSeconds(0.5f);

        // item animation
        MasterAudio.PlaySoundAndForget("fall_item", 1, 1f, 0.3f);
        MasterAudio.PlaySoundAndForget("cheer_loud", 1, 1f, 0.73f);
        MasterAudio.PlaySoundAndForget("achievement", 1, 1f, 1.13f);
        chzSpine[groupIdx].state.SetAnimation(0, "cheers", true);

        item[groupIdx * 3].gameObject.SetActive(true);
        // The pick appears at the tapped box, and Update then slides it to the centre because it
        // is an area*3 entry.
        item[groupIdx * 3].position = popBtn.transform.position;
        // Goals rise by the same amounts Finish paid, so the counters count up to the paid total.
        // With base seeds R and SEED_1, seedGoal rises by R*Const.SeedReward1.
        if (adventure.rewardItem[groupIdx * 3] == Enums.AdventureReward.SEED_1)
        {
            seedBonusCount += Const.SeedReward1;
            seedGoal += adventure.rewardSeed * Const.SeedReward1;
        }
        else if (adventure.rewardItem[groupIdx * 3] == Enums.AdventureReward.SEED_2)
        {
            seedBonusCount += Const.SeedReward2;
            seedGoal += adventure.rewardSeed * Const.SeedReward2;
        }
        else if (adventure.rewardItem[groupIdx * 3] == Enums.AdventureReward.SEED_3)
        {
            seedBonusCount += Const.SeedReward3;
            seedGoal += adventure.rewardSeed * Const.SeedReward3;
        }
        else if (adventure.rewardItem[groupIdx * 3] == Enums.AdventureReward.GEM)
        {
            gemGoal += Const.AdventureRewardGemAmount;
        }

        // line
        RectTransform bot = boxList[groupIdx][0].GetComponent<RectTransform>();
        RectTransform top = boxList[groupIdx][1].GetComponent<RectTransform>();
        boxLine[groupIdx].anchoredPosition = new Vector2(0, bot.anchoredPosition.y);
        boxLine[groupIdx].sizeDelta = new Vector2(boxLine[groupIdx].sizeDelta.x, top.anchoredPosition.y - bot.anchoredPosition.y);
        // The opened box fades at 2 alpha per second, which takes about half a second from full.
        while (popBtn.image.color.a > 0)
        {
            popBtn.image.color = new Color(1, 1, 1, popBtn.image.color.a - Time.deltaTime * 2);
            yield return null;
        }
        // The closed boxes ease toward y 44 and 153 by 5*deltaTime of the gap per frame and stop
        // once both are within 3 units. They are not snapped, so they may rest slightly off
        // target.
        while (Mathf.Abs(bot.anchoredPosition.y - 44) > 3 || Mathf.Abs(top.anchoredPosition.y - 153) > 3)
        {
            bot.anchoredPosition += (new Vector2(0, 44) - bot.anchoredPosition) * Time.deltaTime * 5;
            top.anchoredPosition += (new Vector2(0, 153) - top.anchoredPosition) * Time.deltaTime * 5;
            boxLine[groupIdx].anchoredPosition = new Vector2(0, bot.anchoredPosition.y);
            boxLine[groupIdx].sizeDelta = new Vector2(boxLine[groupIdx].sizeDelta.x, top.anchoredPosition.y - bot.anchoredPosition.y);
            yield return null;
        }

        // After the last pick, the remaining boxes of every area open together and their items
        // appear at the box positions. The items stay there until GetExtraBonus lets Update move
        // them.
        if (allOpened)
        {
            yield return new WaitForSeconds(0.3f);
            MasterAudio.PlaySoundAndForget("box_open", 1, 1f, 0.1f);
            for (int i = 0; i < adventure.areaList.Count; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    // Normalised time 0 restarts the open animation from its start on each box.
                    boxList[i][j].animator.Play("OpenBox", -1, 0f);
                }
            }

            yield return new WaitForSeconds(0.5f);

            for (int i = 0; i < adventure.areaList.Count; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    item[i * 3 + j + 1].gameObject.SetActive(true);
                    item[i * 3 + j + 1].position = boxList[i][j].transform.position;
                }
            }

            titleText.text = I2.Loc.LocalizationManager.GetTermTranslation("adventure_result_title_getreward");
            adBonusButton.gameObject.SetActive(true);
            // Data is saved after the extras are shown; Finish has already paid the picks.
            GameController.instance.SaveData();
        }
    }

    /// <summary>
    /// Fills the icon and text of item entry i. Rewards not listed, such as NONE, leave the entry
    /// unchanged.
    /// </summary>
    private void SetItem(int i, Enums.AdventureReward reward)
    {
        switch (reward) 
        {
            case Enums.AdventureReward.GEM:
                itemIcon[i].sprite = icons["icon_gem_adven"];
                itemDesc[i].text = string.Format("{0} {1}", I2.Loc.LocalizationManager.GetTermTranslation("shop_crystal"), Const.AdventureRewardGemAmount);
                break;
            case Enums.AdventureReward.SEED_1:
            case Enums.AdventureReward.SEED_2:
            case Enums.AdventureReward.SEED_3:
                itemIcon[i].sprite = icons["icon_seed_adven"];
                switch (reward)
                {
                    case Enums.AdventureReward.SEED_1: itemDesc[i].text = string.Format("{0} x{1}", I2.Loc.LocalizationManager.GetTermTranslation("shop_seed"), Const.SeedReward1); break;
                    case Enums.AdventureReward.SEED_2: itemDesc[i].text = string.Format("{0} x{1}", I2.Loc.LocalizationManager.GetTermTranslation("shop_seed"), Const.SeedReward2); break;
                    case Enums.AdventureReward.SEED_3: itemDesc[i].text = string.Format("{0} x{1}", I2.Loc.LocalizationManager.GetTermTranslation("shop_seed"), Const.SeedReward3); break;
                }
                break;
            case Enums.AdventureReward.ARTIFACT_0:
            case Enums.AdventureReward.ARTIFACT_1:
            case Enums.AdventureReward.ARTIFACT_2:
            case Enums.AdventureReward.ARTIFACT_3:
            case Enums.AdventureReward.ARTIFACT_4:
            case Enums.AdventureReward.ARTIFACT_5:
            case Enums.AdventureReward.ARTIFACT_6:
                // Artifact rewards map by offset: ARTIFACT_2 gives index 2, the icon
                // icon_artifact_02_s and the Enums.Artifact with value 2. The index is read from
                // adventure.rewardItem[i], which is the value every caller passes as reward.
                int artifactIdx = (int)adventure.rewardItem[i] - (int)Enums.AdventureReward.ARTIFACT_0;
                itemIcon[i].sprite = icons[string.Format("icon_artifact_{0:D2}_s", artifactIdx)];
                itemDesc[i].text = DataManager.instance.artifact.Get((Enums.Artifact)artifactIdx).GetTitle();
                break;
            case Enums.AdventureReward.ITEM_NAMETAG:
                itemIcon[i].sprite = icons["icon_item_nametag_n"];
                itemDesc[i].text = I2.Loc.LocalizationManager.GetTermTranslation("popup_adventureresult_nametag");
                break;
            case Enums.AdventureReward.ITEM_HOUSE:
                itemIcon[i].sprite = icons["icon_item_house_n"];
                itemDesc[i].text = I2.Loc.LocalizationManager.GetTermTranslation("popup_adventureresult_house");
                break;
            case Enums.AdventureReward.ITEM_FLOOR:
                itemIcon[i].sprite = icons["icon_item_floor_n"];
                itemDesc[i].text = I2.Loc.LocalizationManager.GetTermTranslation("popup_adventureresult_floor");
                break;
            case Enums.AdventureReward.ITEM_DECO:
                itemIcon[i].sprite = icons["icon_item_deco_n"];
                itemDesc[i].text = I2.Loc.LocalizationManager.GetTermTranslation("popup_adventureresult_deco");
                break;
        }
    }

    /// <summary>
    /// The extras cost Const.AdventureOpenCost gems. When the player has fewer, the gem popup opens
    /// with no callback and nothing is paid; otherwise ConsumeGem gets GetExtraBonus as its
    /// callback.
    /// </summary>
    public void UseExtraBonus()
    {
        if (DataManager.instance.currency.Gem < Const.AdventureOpenCost)
        {
            PopupManager.instance.popupGem.MoreGem(Const.AdventureOpenCost, null);
        }
        else
        {
            PopupManager.instance.popupGem.ConsumeGem(Const.AdventureOpenCost, GetExtraBonus);
        }
    }

    /// <summary>
    /// The welcome group is disabled at once so a second tap cannot start the transition again,
    /// while the finish animation plays its out clip.
    /// </summary>
    public void ShowReward()
    {
        MasterAudio.PlaySoundAndForget("petmode_inout");
        welcomeGroup.interactable = false;
        StartCoroutine(ShowRewardTransition());
        finishSpine.AnimationState.SetAnimation(0, "advenclear_out", false);
    }

    /// <summary>
    /// After half a second, the welcome fades out while the boxes fade in at 2 alpha per second.
    /// Final alphas are set afterwards, and only then do the boxes become interactable.
    /// </summary>
    IEnumerator ShowRewardTransition()
    {
        yield return new WaitForSeconds(0.5f);

        while (welcomeGroup.alpha > 0)
        {
            welcomeGroup.alpha -= Time.deltaTime * 2;
            for (int i = 0; i < boxGroup.Length; i++)
            {
                boxGroup[i].alpha += Time.deltaTime * 2;
            }
            yield return null;
        }

        welcomeGroup.gameObject.SetActive(false);
        titleText.text = I2.Loc.LocalizationManager.GetTermTranslation("adventure_result_title_selectreward");
        for (int i = 0; i < boxGroup.Length; i++)
        {
            boxGroup[i].alpha = 1;
            boxGroup[i].interactable = true;
        }
    }

    /// <summary>
    /// Totals come from the adventure data, not from the shown counters. With base seeds R and one
    /// area picking SEED_1, seed is R + R*Const.SeedReward1.
    /// </summary>
    private void Finish()
    {
        GameService.Leaderboard(adventure.stage);

        Unit seed = adventure.rewardSeed;
        int gem = adventure.rewardGem;
        for (int i = 0; i < adventure.areaList.Count; i++)
        {
            // Each area gets its pick through ComebackAdventure, and seed and gem picks are also
            // added to the totals.
            AreaManager.instance.GetArea(adventure.areaList[i]).ComebackAdventure(adventure.rewardItem[i * 3]);
            if (adventure.rewardItem[i * 3] == Enums.AdventureReward.SEED_1)
            {
                seed += adventure.rewardSeed * Const.SeedReward1;
            }
            else if (adventure.rewardItem[i * 3] == Enums.AdventureReward.SEED_2)
            {
                seed += adventure.rewardSeed * Const.SeedReward2;
            }
            else if (adventure.rewardItem[i * 3] == Enums.AdventureReward.SEED_3)
            {
                seed += adventure.rewardSeed * Const.SeedReward3;
            }
            else if (adventure.rewardItem[i * 3] == Enums.AdventureReward.GEM)
            {
                gem += Const.AdventureRewardGemAmount;
            }
        }
        SeedManager.instance.RewardGem(gem);
        SeedManager.instance.RewardSeed(seed);
        // Achievement progress gets the same seed total that was paid.
        DataManager.instance.achievement.Get(Enums.Achievement.ADV_SEED).Doing(seed);

        // The adventure is set back to none, which ends this payout.
        adventure.SetState(AdventureData.STATE.NONE);
    }

    /// <summary>
    /// Pays entries area*3+1 and area*3+2 of every area. Seed and gem extras are summed and paid
    /// through SeedManager, and any other reward goes to the area's GetReward.
    /// </summary>
    void GetExtraBonus()
    {
        titleText.text = I2.Loc.LocalizationManager.GetTermTranslation("adventure_result_title_endadven");
        MasterAudio.PlaySoundAndForget("store_bonus");
        MasterAudio.PlaySoundAndForget("fall_item");
        MasterAudio.PlaySoundAndForget("cheer_crowd", 1, 1f, 0.63f);
        MasterAudio.PlaySoundAndForget("achievement", 1, 1f, 1.03f);

        // Making adBonusButton non-interactable also lets Update slide the extra items to their
        // left and right places.
        adBonusButton.interactable = false;
        adBonusButton.gameObject.SetActive(false);
        endText.gameObject.SetActive(true);

        // Greyscale is cleared from every box so all rewards show as won.
        for (int i = 0; i < boxList.Length; i++)
        {
            for (int j = 0; j < boxList[i].Count; j++)
            {
                boxList[i][j].image.material = null;
            }
        }

        Unit seed = Unit.zero;
        int gem = 0;
        for (int i = 0; i < adventure.areaList.Count; i++)
        {
            for (int j = 0; j < 2; j++)
            {
                if (adventure.rewardItem[i * 3 + j + 1] == Enums.AdventureReward.SEED_1)
                {
                    seedBonusCount += Const.SeedReward1;
                    seed += adventure.rewardSeed * Const.SeedReward1;
                }
                else if (adventure.rewardItem[i * 3 + j + 1] == Enums.AdventureReward.SEED_2)
                {
                    seedBonusCount += Const.SeedReward2;
                    seed += adventure.rewardSeed * Const.SeedReward2;
                }
                else if (adventure.rewardItem[i * 3 + j + 1] == Enums.AdventureReward.SEED_3)
                {
                    seedBonusCount += Const.SeedReward3;
                    seed += adventure.rewardSeed * Const.SeedReward3;
                }
                else if (adventure.rewardItem[i * 3 + j + 1] == Enums.AdventureReward.GEM)
                {
                    gem += Const.AdventureRewardGemAmount;
                }
                else
                {
                    AreaManager.instance.GetArea(adventure.areaList[i]).GetReward(adventure.rewardItem[i * 3 + j + 1]);
                }
            }
        }

        // Goals rise by exactly what is paid, so the counters count up to the new totals;
        // seedBonusCount was already raised inside the loop.
        gemGoal += gem;
        seedGoal += seed;

        SeedManager.instance.RewardGem(gem);
        SeedManager.instance.RewardSeed(seed);
        DataManager.instance.achievement.Get(Enums.Achievement.ADV_SEED).Doing(seed);
    }
}
