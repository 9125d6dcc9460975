/*
 * Runs the screen shown while an adventure is in progress. Each frame, Update reads the shared
 * AdventureData and copies its state into texts, sliders, Spine characters, scrolling backgrounds
 * and the enemy. Taps and the helper send damage back through HitEnemy. ShowAdventure must run
 * first: it stores the adventure, loads the stage art through ChangeAdventure and resets the
 * party, helper and effects. Until then, and in any state other than ING or END, Update only
 * advances the tap cooldown. In ING, moveTick, idleTick and battleTime choose walking, idling or
 * staggered attacks, and helperEvent schedules a horn that can call a temporary fourth cheese; in
 * END the party walks to its end marks and the result menu opens after two seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Spine.Unity;
using I2.Loc;
using DarkTonic.MasterAudio;
using System.Collections.Generic;

public class MenuAdventureIng : MonoBehaviour
{
    /// <summary>
    /// Set by ShowAdventure; while it is null the EnemyHit and EnemyClear handlers do nothing, and
    /// Update skips all drawing.
    /// </summary>
    private AdventureData adventure;
    /// <summary>
    /// Indexed by adventureIdx, which ranges from 0 to 8, so at least nine icons are needed.
    /// </summary>
    public Sprite[] advIcons;
    public Image stageIcon;
    public Text stageText;
    public Text timeText;
    public Text enemyNameText;
    public Text enemyHpText;
    public Slider enemyHpSlider;
    public Slider feverSlider;
    public Text rewardSeedText;
    public Text chzAtkText;
    public Text tapAtkText;
    public Text[] buffText;
    public RawImage[] background;
    /// <summary>
    /// Both arrays are indexed like chzSpine. ingPosition holds each cheese's place during play,
    /// and endPosition is where it walks to in the END state.
    /// </summary>
    public Transform[] ingPosition, endPosition;
    public SkeletonAnimation[] chzSpine;
    public SkeletonGraphic enemySpine, hitSpine;
    public Animator hitEffect, defeatEffect, feverIconEffect;
    /// <summary>
    /// Entries below adventure.areaList.Count belong to the party; index 3 always belongs to the
    /// helper.
    /// </summary>
    public Animator[] feverChzEffect;
    public Button helpIcon;
    public Animator helpAnimator;
    /// <summary>
    /// Must hold at least ten entries, because GetSeed uses either indices 0 to 4 or 5 to 9.
    /// </summary>
    public List<FxSeed> fxSeed;
    /// <summary>
    /// The area whose cheese appears as helper; chosen when a helper event fires and read again for
    /// its damage.
    /// </summary>
    private Area helperCheeze;
    /// <summary>
    /// helperTime is the remaining seconds the helper stays in place. helperBattle is its own
    /// battle clock, which runs double speed while buff 2 is active.
    /// </summary>
    private float helperTime, helperBattle;
    /// <summary>
    /// Number of hits the helper has dealt; each attack cycle starts when helperBattle reaches this
    /// count.
    /// </summary>
    private int helperAttack;
    public SkeletonGraphic helperSpine;
    /// <summary>
    /// Counts the helper only while it is shown, still has time left and has walked in past x =
    /// -230.
    /// </summary>
    private bool isHelperReady => helperSpine.isActiveAndEnabled && helperTime > 0 && helperSpine.transform.localPosition.x > -230;
    /// <summary>
    /// Starts at 0, so for stages 1 to 10 ChangeAdventure sees no change and returns early on the
    /// first call.
    /// </summary>
    private int adventureIdx;
    /// <summary>
    /// Seed icons that fall during attacks; index 3 is used for the helper.
    /// </summary>
    public Image[] chzSeed;
    public Transform tapDmgTransform;
    private CanvasGroup[] tapDmgGroup;
    private Text[] tapDmgText;
    private Color tapDmgTextColor;
    /// <summary>
    /// Next pooled damage text to reuse; HitEnemyText moves it forward round robin.
    /// </summary>
    private int tapDmgIdx;
    public CanvasGroup fadeGroup;
    /// <summary>
    /// Seconds spent in the END state; it also serves as finishGroup's alpha, so the panel fades in
    /// over the first second.
    /// </summary>
    private float finishTimer;
    public CanvasGroup finishGroup;

    private void Awake()
    {
        // Caches the CanvasGroup and Text of every child once. HitEnemyText and Update then reuse
        // this fixed pool instead of creating labels for each tap.
        tapDmgGroup = new CanvasGroup[tapDmgTransform.childCount];
        tapDmgText = new Text[tapDmgTransform.childCount];
        for (int i = 0; i < tapDmgTransform.childCount; i++)
        {
            tapDmgGroup[i] = tapDmgTransform.GetChild(i).GetComponent<CanvasGroup>();
            tapDmgText[i] = tapDmgTransform.GetChild(i).GetComponent<Text>();
        }
        tapDmgIdx = 0;
        // Base yellow for damage numbers; Update lowers the green channel from this value while
        // the number is opaque.
        tapDmgTextColor = new Color(1f, 240f / 255f, 0f);
    }

    private void OnDisable()
    {
        // Switches the music back when the screen is closed, matching the switch to "adven_bgm" in
        // ShowAdventure.
        MasterAudio.TriggerPlaylistClip("main");
    }

    /// <summary>
    /// Prepares the screen for the given adventure: music, tutorial, stage art, party Spines, seed
    /// effects, fever effects, horn, fade and enemy. The tap damage shown in Update is cached at
    /// the end.
    /// </summary>
    public void ShowAdventure(AdventureData _adventure)
    {
        MasterAudio.TriggerPlaylistClip("adven_bgm");
        TutorialManager.instance.ViewTutorial(TutorialManager.TYPE.MENU_ADV_ING);
        adventure = _adventure;
        // Runs before the enemy setup below, which loads the same enemy assets again. This way the
        // enemy is reset even when ChangeAdventure returns early because the stage block did not
        // change.
        ChangeAdventure();

        for (int i = 0; i < chzSeed.Length; i++)
            chzSeed[i].gameObject.SetActive(false);

        // Slots beyond the party size are hidden along with their position markers, so the loops
        // in Update skip them through activeSelf.
        for (int i = 0; i < chzSpine.Length; i++)
        {
            if (i < adventure.areaList.Count)
            {
                var cheese = AreaManager.instance.GetArea(adventure.areaList[i]).cheeze;

                chzSpine[i].gameObject.SetActive(true);
                chzSpine[i].skeletonDataAsset = cheese.spine.skeletonDataAsset;
                // Initialize(true) rebuilds the skeleton from the data asset assigned above; only
                // after that can the skin be copied from the area's own cheese.
                chzSpine[i].Initialize(true);
                chzSpine[i].skeleton.SetSkin(cheese.spine.skeleton.skin.name);
                chzSpine[i].skeleton.SetToSetupPose();
                chzSeed[i].sprite = SeedManager.instance.GetSeedImage(cheese);
                ingPosition[i].gameObject.SetActive(true);
                endPosition[i].gameObject.SetActive(true);
            }
            else
            {
                chzSpine[i].gameObject.SetActive(false);
                ingPosition[i].gameObject.SetActive(false);
                endPosition[i].gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < fxSeed.Count; i++)
            fxSeed[i].Reset();

        bool anyBuffActive = false;
        for (int i = 0; i < adventure.buff.Length; i++)
        {
            if(adventure.buff[i].effectTick > 0)
            {
                anyBuffActive = true;
                break;
            }
        }

        // If any buff still has time left, the fever glow restarts on the party and on the helper
        // slot; otherwise "_out" is played at normalized time 1, so it appears already finished
        // without animating.
        if (anyBuffActive)
        {
            for (int i = 0; i < adventure.areaList.Count; i++)
            {
                feverChzEffect[i].Play("AdvenChzFeverEffect_ing", -1, 0f);
            }
            feverChzEffect[3].Play("AdvenChzFeverEffect_ing", -1, 0f);
        }
        else
        {
            for (int i = 0; i < adventure.areaList.Count; i++)
            {
                feverChzEffect[i].Play("AdvenChzFeverEffect_out", -1, 1f);
            }
            feverChzEffect[3].Play("AdvenChzFeverEffect_out", -1, 1f);
        }

        // Places the horn on the side that matches the parity of helperEvent. An even value gives
        // x = 450 and z = 1; an odd value gives x = -450 and z = -1. Update uses z as the
        // direction of travel and to flip the icon.
        helpIcon.interactable = false;
        helpIcon.image.rectTransform.anchoredPosition3D = new Vector3(450 * (adventure.helperEvent % 2 == 0 ? 1 : -1), 110, (adventure.helperEvent % 2 == 0 ? 1 : -1));

        // (stage - 1) % 10 == 0 is true on the first stage of each ten-stage block, such as 1, 11
        // and 21. At that point the screen starts covered while the party is still far out
        // (moveTick > 1.75), and Update fades it in or out.
        if ((adventure.stage - 1) % 10 == 0)
        {
            if (adventure.moveTick > 1.75f)
                fadeGroup.alpha = 1f;
            else
                fadeGroup.alpha = 0f;
        }
        finishTimer = 0f;
        finishGroup.alpha = 0f;

        // Puts the enemy off to the right; Update slides it in toward x = 180 as moveTick falls.
        enemySpine.transform.localPosition = new Vector3(500, enemySpine.transform.localPosition.y, enemySpine.transform.localPosition.z);
        // adventureIdx % 3 + 1 picks one of three obstacle sets. For example, adventureIdx 4 gives
        // 2, which loads "adventure_02_obstacles_SkeletonData".
        enemySpine.skeletonDataAsset = Resources.Load<SkeletonDataAsset>(string.Format("adventure/adventure_{0:D2}_obstacles_SkeletonData", adventureIdx % 3 + 1));
        enemySpine.material = Resources.Load<Material>(string.Format("adventure/adventure_{0:D2}_obstacles_Material", adventureIdx % 3 + 1));
        enemySpine.Initialize(true);
        enemyNameText.text = LocalizationManager.GetTermTranslation(string.Format("adventure_{0:D2}_{1}", adventureIdx % 3 + 1, enemySpine.Skeleton.Skin.Name));
        feverSlider.value = 0f;

        helperSpine.gameObject.SetActive(false);
        // The same formula as the tap damage in ButtonCallback; this cached copy only feeds the
        // attack label in Update.
        tapDamage = DataManager.instance.basket.Production * DataManager.instance.artifact.Get(Enums.Artifact.ADV_TAP_ATK).Effect;
    }

    /// <summary>
    /// Loads the backgrounds, enemy set and stage icon for the ten-stage block the adventure is in.
    /// It returns early when the block index has not changed, so Update can call it every frame at
    /// the start of a block.
    /// </summary>
    public void ChangeAdventure()
    {
        // Stage 25 gives 24 / 10 = 2, and 2 % 9 = 2. Stage 95 gives 9 % 9 = 0, so the art cycles
        // every 90 stages.
        int _idx = (adventure.stage - 1) / 10 % 9;
        if (adventureIdx == _idx)
            return;
        adventureIdx = _idx;

        for (int i = 0; i < background.Length; i++)
        {
            string part = null;
            switch(i)
            {
                case 0:
                    part = "bottom";
                    break;
                case 1:
                    part = "top";
                    break;
            }
            var uvRect = background[i].uvRect;
            // Resets the horizontal scroll. Update moves uvRect.x forward by 0.2 per second while
            // the party walks, so each new block starts from the same offset.
            uvRect.x = -0.3f;
            background[i].uvRect = uvRect;
            // Index 0 loads the bottom layer and index 1 the top layer. For example, block index 2
            // loads "adven_bg_bottom_03".
            background[i].texture = Resources.Load<Texture>(string.Format("adventure/adven_bg_{0}_{1:D2}", part, adventureIdx + 1));
        }

        enemySpine.skeletonDataAsset = Resources.Load<SkeletonDataAsset>(string.Format("adventure/adventure_{0:D2}_obstacles_SkeletonData", adventureIdx % 3 + 1));
        enemySpine.material = Resources.Load<Material>(string.Format("adventure/adventure_{0:D2}_obstacles_Material", adventureIdx % 3 + 1));
        enemySpine.Initialize(true);
        enemyNameText.text = LocalizationManager.GetTermTranslation(string.Format("adventure_{0:D2}_{1}", adventureIdx % 3 + 1, enemySpine.Skeleton.Skin.Name));

        stageIcon.sprite = advIcons[adventureIdx];
    }

    /// <summary>
    /// Plays the weak hit for an attack by party cheese chzIndex. The hit flash is placed above
    /// that cheese's seed icon at a fixed height of 411.
    /// </summary>
    public void EnemyHit(AdventureData _adventure, int chzIndex)
    {
        if (!isActiveAndEnabled || adventure == null)
            return;

        MasterAudio.PlaySoundAndForget("adven_chz_atk");
        hitSpine.rectTransform.anchoredPosition = new Vector2(chzSeed[chzIndex].transform.localPosition.x, 411);
        hitSpine.AnimationState.SetAnimation(0, "hit_weak", false);
        // Clearing the tracks first restarts the hit animation even if one is already playing, and
        // the queued "idle" brings the enemy back to rest afterwards.
        enemySpine.AnimationState.ClearTracks();
        enemySpine.AnimationState.SetAnimation(0, "hit_weak", false);
        enemySpine.AnimationState.AddAnimation(0, "idle", true, 0f);
    }

    /// <summary>
    /// Handles a defeated enemy. Seed rewards are thrown based on the enemy's full HP, and the
    /// "clear" animation is started; Update watches for that animation to roll the next enemy.
    /// </summary>
    public void EnemyClear(AdventureData _adventure)
    {
        if (!isActiveAndEnabled || adventure == null)
            return;

        GetSeed(_adventure.enemyData.Hp);
        enemySpine.AnimationState.SetAnimation(0, "clear", false);
        defeatEffect.Play("AdvenMonsterOutExplosion", -1, 0);
        MasterAudio.PlaySoundAndForget("mg_01_bomb");
    }

    private void Update()
    {
        // Advances every frame, even outside play, so the tap cooldown in ButtonCallback is
        // measured in real time.
        touchDelay += Time.deltaTime;

        if (adventure != null && adventure.state == AdventureData.STATE.ING)
        {
            rewardSeedText.text = adventure.rewardSeed.ToUnitString();
            stageText.text = string.Format(LocalizationManager.GetTermTranslation("adventure_area_stageinfor"), adventure.stage);
            // Shows the remaining cheese HP as mm:ss; for example, 125.7 becomes "02:05".
            timeText.text = string.Format("{0:D2}:{1:D2}", (int)adventure.GetCheezeHp() / 60, (int)adventure.GetCheezeHp() % 60);

            for (int i = 0; i < adventure.buff.Length; i++)
            {
                if (adventure.buff[i].effectTick > 0)
                {
                    if (!buffText[i].isActiveAndEnabled)
                        buffText[i].transform.parent.gameObject.SetActive(true);
                    // Adds one to the truncated tick, so 4.3 seconds left shows as 5 and the count
                    // does not show 0 while the buff is still active.
                    buffText[i].text = string.Format(LocalizationManager.GetTermTranslation($"buff_{i}_description"), (int)adventure.buff[i].effectTick + 1);
                }
                else
                {
                    if (buffText[i].isActiveAndEnabled)
                    {
                        buffText[i].transform.parent.gameObject.SetActive(false);
                        // The fever glow on all slots is turned off only after the last visible
                        // buff label hides, so overlapping buffs keep it running.
                        bool anyBuffShown = false;
                        for (int j = 0; j < buffText.Length; j++)
                        {
                            if (buffText[j].isActiveAndEnabled)
                                anyBuffShown = true;
                        }
                        if (!anyBuffShown)
                        {
                            for (int j = 0; j < feverChzEffect.Length; j++)
                                feverChzEffect[j].Play("AdvenChzFeverEffect_out", -1, 0f);
                        }
                    }
                }
            }

            // The fever gauge drains at Const.FeverDecrease per second; ButtonCallback is the only
            // thing that fills it.
            if (feverSlider.value > 0f)
                feverSlider.value -= Time.deltaTime * Const.FeverDecrease;

            for (int i = 0; i < tapDmgTransform.childCount; i++)
            {
                if (tapDmgGroup[i].alpha > 0f)
                {
                    // Each damage number rises at 134 units per second. Once above 20.1 it fades
                    // over 0.2 seconds, and its green channel moves from 132/255 at full alpha
                    // back toward 240/255 as it fades.
                    if(tapDmgText[i].rectTransform.anchoredPosition.y > 20.1f)
                        tapDmgGroup[i].alpha -= Time.deltaTime * 5f;
                    tapDmgText[i].color = tapDmgTextColor - (new Color(0f, 108f/255f, 0f, 0f) * tapDmgGroup[i].alpha);
                    tapDmgText[i].rectTransform.anchoredPosition += new Vector2(0f, 67f * Time.deltaTime * 2f);
                }
            }

            // Adds up the extra cheese attack for the label. Buff 0 doubles both the helper's
            // production and the party's chzProduct. For example, with chzProduct 100, a helper at
            // 40 and buff 0 active, product is 180 and the label shows 280.
            Unit product = Unit.zero;
            if (isHelperReady)
            {
                product += helperCheeze.GetProductAmount(0);
                if (adventure.buff[0].effectTick > 0)
                    product += helperCheeze.GetProductAmount(0);
            }

            if (adventure.buff[0].effectTick > 0)
                product += adventure.chzProduct;

            chzAtkText.text = string.Format(LocalizationManager.GetTermTranslation("adventure_area_chzatk"), (adventure.chzProduct + product).ToUnitString());

            // Buff 1 raises tap damage by 1.5 times; ButtonCallback applies the same multiplier to
            // real hits.
            if (adventure.buff[1].effectTick > 0)
            {
                product = tapDamage * 1.5;
                tapAtkText.text= string.Format(LocalizationManager.GetTermTranslation("adventure_area_tapatk"), product.ToUnitString());
            }
            else
            {
                tapAtkText.text = string.Format(LocalizationManager.GetTermTranslation("adventure_area_tapatk"), tapDamage.ToUnitString());
            }

            // Below 1.75 the next enemy is arriving. Above it, the old enemy leaves to the left at
            // 137.2 units per second, the walking speed also used for the seed effects.
            if (adventure.moveTick < 1.75f)
            {
                if ((adventure.stage - 1) % 10 == 0)
                    ChangeAdventure();

                if (fadeGroup.alpha > 0f)
                    fadeGroup.alpha -= Time.deltaTime * 4f;

                // A new random skin from obstacles_01 to obstacles_09 is chosen only when the
                // enemy has no animation or is showing "clear", so each defeated enemy is replaced
                // once.
                if (enemySpine.AnimationState.GetCurrent(0) == null || enemySpine.AnimationState.GetCurrent(0).Animation.Name.Equals("clear"))
                {
                    string enemySkin = string.Format("obstacles_{0:D2}", Random.Range(1, 10));
                    enemyNameText.text = LocalizationManager.GetTermTranslation(string.Format("adventure_{0:D2}_{1}", adventureIdx % 3 + 1, enemySkin));
                    enemySpine.Skeleton.SetSkin(enemySkin);
                    enemySpine.Skeleton.SetToSetupPose();
                    enemySpine.AnimationState.SetAnimation(0, "idle", true);
                }
                // Ties the enemy's x to moveTick: 1.75 gives about 420, and 0 gives 180, where the
                // enemy stops.
                enemySpine.transform.localPosition = new Vector3(180 + adventure.moveTick * 137.2f, enemySpine.transform.localPosition.y, enemySpine.transform.localPosition.z);
            }
            else
            {
                if ((adventure.stage - 1) % 10 == 0)
                    fadeGroup.alpha += Time.deltaTime * 4f;

                enemySpine.transform.localPosition -= new Vector3(Time.deltaTime * 137.2f, 0, 0);
            }

            // 캐릭터 표현 처리
            if (adventure.moveTick > 0)
            {
                // While the party walks, the walk animation is started only if it is not already
                // playing, so it does not restart every frame.
                for (int i = 0; i < chzSpine.Length; i++)
                {
                    if (chzSpine[i].gameObject.activeSelf && !chzSpine[i].AnimationName.Equals("walk_r"))
                        chzSpine[i].state.SetAnimation(0, "walk_r", true);
                }

                if (isHelperReady)
                {
                    if (!helperSpine.AnimationState.GetCurrent(0).Animation.Name.Equals("walk_r"))
                        helperSpine.AnimationState.SetAnimation(0, "walk_r", true);
                }

                for (int i = 0; i < background.Length; i++)
                {
                    var uvRect = background[i].uvRect;
                    uvRect.x += Time.deltaTime * 0.2f;
                    background[i].uvRect = uvRect;
                }

                for (int i = 0; i < fxSeed.Count; i++)
                {
                    if (fxSeed[i].state != FxSeed.STATE.STAY)
                        fxSeed[i].moveX -= 137.2f * Time.deltaTime;
                }
                // While walking, the HP bar shows 0 out of the next enemy's full HP instead of the
                // live value.
                enemyHpText.text = string.Format("0/{0}", adventure.enemyData.Hp.ToUnitString());
                enemyHpSlider.value = 0;
            }
            else
            {
                enemyHpText.text = string.Format("{0}/{1}", adventure.enemyHp.ToUnitString(), adventure.enemyData.Hp.ToUnitString());
                // The Unit ratio of current to maximum HP is turned into a raw number for the 0 to
                // 1 slider.
                enemyHpSlider.value = (float)(adventure.enemyHp / adventure.enemyData.Hp).ToRawValue();
            }

            if (adventure.moveTick <= 0 && adventure.idleTick > 0)
            {
                for (int i = 0; i < chzSpine.Length; i++)
                {
                    if (chzSpine[i].gameObject.activeSelf && !chzSpine[i].AnimationName.Equals("idle_01"))
                        chzSpine[i].state.SetAnimation(0, "idle_01", true);
                }

                if (isHelperReady && !helperSpine.AnimationState.GetCurrent(0).Animation.Name.Equals("idle_01"))
                    helperSpine.AnimationState.SetAnimation(0, "idle_01", true);
            }

            // The seed icons show only during battle, when the party is neither walking nor
            // idling.
            if (adventure.moveTick > 0 || adventure.idleTick > 0)
            {
                for (int i = 0; i < chzSeed.Length; i++)
                {
                    if (chzSeed[i].gameObject.activeSelf)
                        chzSeed[i].gameObject.SetActive(false);
                }
            }
            else
            {
                for (int i = 0; i < chzSpine.Length; i++)
                {
                    if (chzSpine[i].gameObject.activeSelf)
                    {
                        // Each cheese's attack cycle is offset by 0.3 seconds per slot. The attack
                        // counter chzAttack[i] is subtracted from the battle clock. For example, i
                        // = 1, battleTime = 5.5 and chzAttack = 5 gives dt = 0.2.
                        var dt = adventure.battleTime - 0.3f * i - adventure.chzAttack[i];

                        // Between 0.167 and 0.467 seconds, the seed falls from y = 522 at 500
                        // units per second and ends at y = 372; dt = 0.2 places it at y = 505.5.
                        if (dt > 0.167f && dt < 0.467f)
                        {
                            chzSeed[i].gameObject.SetActive(true);
                            chzSeed[i].rectTransform.anchoredPosition = new Vector2(chzSeed[i].transform.localPosition.x, 522 - (dt - 0.167f) * 500);
                        }
                        else if (chzSeed[i].isActiveAndEnabled)
                            chzSeed[i].gameObject.SetActive(false);

                        if (dt >= 0 && dt <= 0.467)
                        {
                            if (!chzSpine[i].AnimationName.Equals("attack"))
                            {
                                chzSpine[i].state.SetAnimation(0, "attack", true);
                                // Moves the new attack forward by dt, so an attack that started
                                // between frames stays in step with the battle clock.
                                chzSpine[i].state.Update(dt);
                            }
                        }
                        else if (!chzSpine[i].AnimationName.Equals("idle_01"))
                            chzSpine[i].state.SetAnimation(0, "idle_01", true);
                    }
                }

                if (isHelperReady)
                {
                    // With buff 2, helperBattle gains two frames' worth of time per frame, so the
                    // helper attacks twice as often.
                    if(adventure.buff[2].effectTick > 0)
                        helperBattle += Time.deltaTime;
                    helperBattle += Time.deltaTime;
                    var dt = helperBattle - helperAttack;
                    if (dt > 0.167f && dt < 0.467f)
                    {
                        chzSeed[3].gameObject.SetActive(true);
                        chzSeed[3].rectTransform.anchoredPosition = new Vector2(chzSeed[3].transform.localPosition.x, 522 - (dt - 0.167f) * 500);
                    }
                    else if (chzSeed[3].isActiveAndEnabled)
                        chzSeed[3].gameObject.SetActive(false);

                    if (dt >= 0 && dt <= 0.467)
                    {
                        if (!helperSpine.AnimationState.GetCurrent(0).Animation.Name.Equals("attack"))
                        {
                            helperSpine.AnimationState.SetAnimation(0, "attack", true);
                            helperSpine.AnimationState.Update(dt);
                        }
                    }
                    else if (!helperSpine.AnimationState.GetCurrent(0).Animation.Name.Equals("idle_01"))
                    {
                        Unit dmg = helperCheeze.GetProductAmount(0);
                        if (adventure.buff[0].effectTick > 0)
                            dmg *= 2;
                        adventure.HitEnemy(dmg);
                        helperAttack++;
                        helperSpine.AnimationState.SetAnimation(0, "idle_01", true);
                    }
                }
            }

            // Seconds elapsed since the adventure started; the helper event fires once this passes
            // helperEvent.
            var elapse = Const.AdventureTime - adventure.GetCheezeHp();
            if (elapse - adventure.helperEvent > 0)
            {
                // A helper is offered only within one second of the scheduled time. If the event
                // is missed by more than that, the helper is skipped, but the event is still
                // rescheduled below.
                if (elapse - adventure.helperEvent < 1)
                {
                    var list = AreaManager.instance.GetList();
                    // Searches in a circle from a random opened area and takes the first one that
                    // holds a cheese not already on an adventure. The loop checks each entry of
                    // the list at most once; if none qualifies, helperCheeze stays null and no
                    // horn appears.
                    var start = Random.Range(0, AreaManager.instance.openArea);
                    helperCheeze = null;
                    for (int i = 0; i < list.Length; i++)
                    {
                        if (!list[start].IsEmpty() && list[start].cheeze.status != Cheeze.STATUS_TYPE.ADVENTURE)
                        {
                            helperCheeze = list[start];
                            break;
                        }
                        start = (start + 1) % list.Length;
                    }

                    if (helperCheeze != null)
                    {
                        helpIcon.interactable = true;
                        helpIcon.image.rectTransform.anchoredPosition3D = new Vector3(450 * (adventure.helperEvent % 2 == 0 ? 1 : -1), 110, (adventure.helperEvent % 2 == 0 ? 1 : -1));
                        helpIcon.image.rectTransform.localScale = new Vector3(helpIcon.image.rectTransform.anchoredPosition3D.z, 1, 1);
                        helpAnimator.Play("AdvenHorn_Idle", -1, 0f);
                        helperSpine.skeletonDataAsset = helperCheeze.cheeze.spine.skeletonDataAsset;
                        helperSpine.Initialize(true);
                        chzSeed[3].sprite = SeedManager.instance.GetSeedImage(helperCheeze.cheeze);
                    }
                }
                // 타이밍 재설정
                if (elapse < 25)
                    adventure.helperEvent = Random.Range(25, 50) + 1;
                else
                    adventure.helperEvent = 60;
            }

            if (helpIcon.interactable)
            {
                var hornPos = helpIcon.image.rectTransform.anchoredPosition3D;
                // Moves the horn across the screen at 600 units per second, in the direction of
                // its z sign. It stops being tappable once it passes x = ±400 on the far side,
                // about 1.4 seconds after appearing.
                helpIcon.image.rectTransform.anchoredPosition -= new Vector2(hornPos.z * 600 * Time.deltaTime, 0);

                if (hornPos.z > 0 && hornPos.x < -400) helpIcon.interactable = false;
                if (hornPos.z < 0 && hornPos.x > 400) helpIcon.interactable = false;
            }

            // 도우미 표현 처리
            if (helperSpine.isActiveAndEnabled)
            {
                var pos = helperSpine.transform.localPosition;
                // The helper walks in from -550 at 320 units per second. Its time runs down only
                // after it reaches -230, so it always spends the full helperTime on screen.
                if (helperTime > 0)
                {
                    if (pos.x < -230)
                        helperSpine.transform.localPosition += new Vector3(320 * Time.deltaTime, 0, 0);
                    else
                        helperTime -= Time.deltaTime;
                }
                else if (!helperSpine.AnimationState.GetCurrent(0).Animation.Name.Equals("walk_l"))
                {
                    // Once time is up, the helper's seed is hidden and it turns to walk left. The
                    // next frames move it back to -550, where it is deactivated.
                    chzSeed[3].gameObject.SetActive(false);
                    helperSpine.AnimationState.SetAnimation(0, "walk_l", true);
                }
                else
                {
                    if (pos.x > -550)
                        helperSpine.transform.localPosition -= new Vector3(320 * Time.deltaTime, 0, 0);
                    else
                        helperSpine.gameObject.SetActive(false);
                }
            }

            // 변경된 위치 재설정
            for (int i = 0; i < adventure.areaList.Count; i++)
            {
                chzSpine[i].transform.position = ingPosition[i].position;
            }
        }
        else if (adventure != null && adventure.state == AdventureData.STATE.END)
        {
            rewardSeedText.text = adventure.rewardSeed.ToUnitString();
            // Clearing helperTime makes isHelperReady false, so the helper takes no further part
            // in the result.
            helperTime = 0;

            for (int i = 0; i < chzSpine.Length; i++)
            {
                if (chzSpine[i].gameObject.activeSelf)
                {
                    var dir = endPosition[i].position - chzSpine[i].transform.position;

                    if (dir.sqrMagnitude > 0.01f)
                    {
                        // Moves each cheese 0.05 world units per frame toward its end mark. When
                        // it is within 0.1 units, the squared distance of 0.01, it snaps onto the
                        // mark and idles.
                        chzSpine[i].transform.position += dir.normalized * 0.05f;
                        if (!chzSpine[i].AnimationName.Equals("walk_r"))
                            chzSpine[i].state.SetAnimation(0, "walk_r", true);
                    }
                    else
                    {
                        chzSpine[i].transform.position = endPosition[i].position;
                        if (!chzSpine[i].AnimationName.Equals("idle_01"))
                            chzSpine[i].state.SetAnimation(0, "idle_01", true);
                    }
                }
            }

            finishTimer += Time.deltaTime;
            finishGroup.alpha = finishTimer;
            // Two seconds into END, the result menu is shown and the timer resets.
            if (finishTimer > 2f)
            {
                finishTimer = 0f;
                AdventureManager.instance.menuAdventure.Show(adventure);
            }
        }
    }

    #region Adventure

    public void UseSkipAdventure()
    {
        // Without enough gems the purchase prompt opens. Otherwise the gems are spent, and
        // SkipAdventure runs as the callback of ConsumeGem.
        if (DataManager.instance.currency.Gem < Const.AdventureSkipCost)
        {
            PopupManager.instance.popupGem.MoreGem(Const.AdventureSkipCost);
        }
        else
        {
            PopupManager.instance.popupGem.ConsumeGem(Const.AdventureSkipCost, SkipAdventure);
        }
    }

    private void SkipAdventure()
    {
        // Skips a full Const.AdventureTime, the same total used for the elapsed time in Update.
        AdventureManager.instance.Skip(Const.AdventureTime);
    }

    private float touchDelay;
    private Unit tapDamage;
    /// <summary>
    /// Handles a tap on the battle area. Taps are ignored outside ING, while the party walks, or
    /// within Const.TouchDelay of the last accepted tap. Each accepted tap fills the fever gauge
    /// and damages the enemy.
    /// </summary>
    public void ButtonCallback(BaseEventData data)
    {
        var eventData = data as PointerEventData;

        if (adventure.state != AdventureData.STATE.ING || adventure.moveTick > 0)
            return;
        if (touchDelay < Const.TouchDelay)
            return;
        touchDelay = 0f;

        // 준비 수량 증가
        feverSlider.value += Const.FeverIncrease;

        // 준비 수량에 따른 피버 발동
        if (feverSlider.value >= 1)
        {
            feverIconEffect.Play("AdvenFeverGauge_Ing", -1, 0f);
            for (int i = 0; i < adventure.areaList.Count; i++)
            {
                feverChzEffect[i].Play("AdvenChzFeverEffect_in", -1, 0f);
            }
            feverChzEffect[3].Play("AdvenChzFeverEffect_in", -1, 0f);
            feverSlider.value = 0f;
            int buffIdx = 0;
            for (int i = 0; i < adventure.buff.Length; i++)
            {
                buffIdx = Random.Range(0, 3);
                if(adventure.buff[buffIdx].effectTick <= 0)
                {
                    break;
                }
            }
            adventure.buff[buffIdx].Active();
        }

        // Visual Effect
        Vector2 pos = UIController.instance.uiCamera.ScreenToWorldPoint(eventData.position);
        hitEffect.transform.position = pos;
        MasterAudio.PlaySoundAndForget("adven_atk");
        hitEffect.Play("AdvenAttack", -1, 0f);
        enemySpine.AnimationState.ClearTracks();
        enemySpine.AnimationState.SetAnimation(0, "hit_storng", false);
        enemySpine.AnimationState.AddAnimation(0, "idle", true, 0f);

        // 모험 연산 처리
        Unit dmg = DataManager.instance.basket.Production;
        dmg *= DataManager.instance.artifact.Get(Enums.Artifact.ADV_TAP_ATK).Effect;

        if (adventure.buff[1].effectTick > 0)
        {
            dmg *= 1.5;
        }

        adventure.HitEnemy(dmg);
        HitEnemyText(dmg);
    }

    /// <summary>
    /// Brings in the helper after the horn is used. It starts at x = -550 walking right, its fever
    /// glow matches the current buff state, and it gets 10 seconds of stay with fresh battle
    /// counters.
    /// </summary>
    public void ActiveHelper()
    {
        MasterAudio.PlaySoundAndForget("helper_start");
        MasterAudio.PlaySoundAndForget("cheer_loud", 1f, 1f, 1f);
        helpIcon.interactable = false;
        helpAnimator.Play("AdvenHorn_Touch", -1, 0f);
        helperSpine.gameObject.SetActive(true);
        helperSpine.transform.localPosition = new Vector3(-550, 250, 0);
        helperSpine.AnimationState.SetAnimation(0, "walk_r", true);


        bool anyBuffActive = false;
        for (int i = 0; i < adventure.buff.Length; i++)
        {
            if (adventure.buff[i].effectTick > 0)
            {
                anyBuffActive = true;
                break;
            }
        }

        if (anyBuffActive)
        {
            feverChzEffect[3].Play("AdvenChzFeverEffect_ing", -1, 0f);
        }
        else
        {
            feverChzEffect[3].Play("AdvenChzFeverEffect_out", -1, 1f);
        }

        helperTime = 10;
        helperBattle = 0f;
        helperAttack = 0;
    }

    /// <summary>
    /// Splits the reward across five seed effects, each throwing one fifth. Odd stages use indices
    /// 5 to 9 and even stages use 0 to 4, so back-to-back stages use different sets.
    /// </summary>
    public void GetSeed(Unit amount)
    {
        for (int i = 5 * (adventure.stage % 2); i < 5 + 5 * (adventure.stage % 2); i++)
            fxSeed[i].Throw(amount / 5);
    }

    #endregion Adventure

    /// <summary>
    /// Reuses the next pooled label. It is re-parented with its world position kept, made opaque
    /// and moved back to the origin; Update then moves it up and fades it.
    /// </summary>
    private void HitEnemyText(Unit dmg)
    {
        tapDmgText[tapDmgIdx].rectTransform.SetParent(tapDmgTransform, true);

        tapDmgGroup[tapDmgIdx].alpha = 1f;
        tapDmgText[tapDmgIdx].text = string.Format("-{0}", dmg.ToUnitString());
        tapDmgText[tapDmgIdx].rectTransform.anchoredPosition = Vector2.zero;

        // With five children, the sixth hit reuses the first label, even if it is still fading.
        tapDmgIdx = (tapDmgIdx + 1) % tapDmgTransform.childCount;
    }
}
