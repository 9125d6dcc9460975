/*
 * Runs one loaded minigame through a four-state machine: Show loads a numbered prefab under the
 * panel and resets it into READY, whose 4-second countdown leads to PLAY. PLAY calls the
 * minigame's Tick each frame until its timer runs out or its level passes 3, and then CLEAR fades
 * in the result panel. Pause always leads back through READY. Leaving either pays the reward or
 * not, and Hide destroys the instance.
 */
using Assets.SimpleSpinner;
using DarkTonic.MasterAudio;
using Facebook.Unity;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class MinigameController : MonoBehaviour
{
    public enum STATE { READY, PLAY, PAUSE, CLEAR }

    private static MinigameController _instance;

    private STATE state;

    public MinigameCommon minigame;

    public GameObject minigamePanel;

    public GameObject playPanel;
    public Slider playScoreSlider;
    public Text playTimeText;
    public Text playTipText;

    public GameObject readyPanel;
    public Text readyCountText;
    /// <summary>
    /// Shared by two states: READY counts it down from 4 to start play, and CLEAR counts it up from
    /// 0 as the 2-second delay before the result panel fades in.
    /// </summary>
    private float readyTimer;

    public GameObject pausePanel;

    public GameObject clearPanel;
    public CanvasGroup clearCanvas;
    public Text clearRewardText;
    public Text clearDescText;
    public Button clearTwiceBtn;

    public static MinigameController instance
    {
        get
        {
            // Unity's object truth test also treats a destroyed controller as missing, so in that
            // case the scene is searched again.
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(MinigameController)) as MinigameController;
            }

            return _instance;
        }
    }

    public void Show(int idx)
    {
        MasterAudio.TriggerPlaylistClip("minigame_bgm");
        minigamePanel.SetActive(true);
        // The index is zero-padded to two digits, so idx 2 loads minigame/Minigame_02; the prefab
        // needs a MinigameCommon component, since it is used right after.
        GameObject minigameObject = Instantiate(Resources.Load(string.Format("minigame/Minigame_{0:D2}", idx))) as GameObject;
        minigameObject.transform.SetParent(minigamePanel.transform, false);
        minigameObject.transform.localScale = Vector3.one;
        minigame = minigameObject.GetComponent<MinigameCommon>();
        ResetLevel();

        // GetTwiceReward hides this button, so each new game shows it again.
        clearTwiceBtn.gameObject.SetActive(true);
    }

    public void Hide()
    {
        MasterAudio.TriggerPlaylistClip("main");
        minigamePanel.SetActive(false);
        Destroy(minigame.gameObject);
        minigame = null;
    }

    private void SetState(STATE _state)
    {
        state = _state;
        playPanel.SetActive(true);
        readyPanel.SetActive(state == STATE.READY);
        pausePanel.SetActive(state == STATE.PAUSE);
        clearPanel.SetActive(state == STATE.CLEAR);

        switch (state)
        {
            case STATE.READY:
            case STATE.PLAY:
            case STATE.PAUSE:
                // Score as a fraction of goal, e.g. 20 of 100 fills the slider to 0.2.
                playScoreSlider.value = (float)minigame.score / minigame.goal;
                playTimeText.text = Mathf.CeilToInt(minigame.timer).ToString("n0");
                playTipText.text = LocalizationManager.GetTermTranslation(string.Format("pub_minigame_{0:D2}_tip", minigame.index));

                if (state == STATE.READY)
                {
                    // Update floors this each frame, so the countdown shows 3, 2, 1, then the
                    // count-end text during the last second, and it switches to PLAY at zero.
                    readyTimer = 4;
                }
                else if (state == STATE.PLAY)
                {
                    // Only entering PLAY calls Resume, so whatever the minigame's Pause holds
                    // stays held through the READY countdown.
                    minigame.Resume();
                }
                else if (state == STATE.PAUSE)
                {
                    minigame.Pause();
                }
                break;

            case STATE.CLEAR:
                // Over runs once on entering CLEAR, and the score and time are written one last
                // time because Update stops refreshing them in this state.
                minigame.Over();
                playScoreSlider.value = (float)minigame.score / minigame.goal;
                playTimeText.text = Mathf.CeilToInt(minigame.timer).ToString("n0");

                readyTimer = 0;
                clearCanvas.alpha = 0;
                clearCanvas.interactable = false;
                clearRewardText.text = string.Format(LocalizationManager.GetTermTranslation("pub_minigame_lvclear_reward"), minigame.reward);

                // A level above 1 counts as a clear and plays the result sound; level 1 shows the
                // fail text.
                if (minigame.level > 1)
                {
                    MasterAudio.PlaySoundAndForget("adven_result");
                    clearDescText.text = LocalizationManager.GetTermTranslation("pub_minigame_clear_desc");
                }
                else
                {
                    clearDescText.text = LocalizationManager.GetTermTranslation("pub_minigame_fail_desc");
                }
                break;
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // pauseStatus is not checked, so the call for the app either pausing or resuming pauses a
        // running game; only the PLAY state is affected.
        if (isPlay() == true && state == STATE.PLAY)
        {
            Pause();
        }
    }

    private void Update()
    {
        if (isPlay() == false)
        {
            return;
        }

        switch (state)
        {
            case STATE.READY:
                readyTimer -= Time.deltaTime;

                if (readyTimer > 0)
                {
                    if (readyTimer >= 1)
                    {
                        readyCountText.text = Mathf.FloorToInt(readyTimer).ToString();
                    }
                    else
                    {
                        readyCountText.text = LocalizationManager.GetTermTranslation("pub_minigame_countend");
                    }
                }
                else
                {
                    SetState(STATE.PLAY);
                }

                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    Pause();
                }
                break;

            case STATE.PLAY:
                playScoreSlider.value = (float)minigame.score / minigame.goal;
                // Formatted directly with n0, which rounds to the nearest whole second.
                playTimeText.text = minigame.timer.ToString("n0");

                minigame.Tick();

                // Play ends when time runs out or when the minigame levels past 3, e.g.
                // Minigame_02 reaching level 4 at full goal.
                if (minigame.timer <= 0 || minigame.level > 3)
                {
                    SetState(STATE.CLEAR);
                }

                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    Pause();
                }
                break;

            case STATE.PAUSE:
                break;

            case STATE.CLEAR:
                // Refreshed every frame so a doubled reward shows as soon as GetTwiceReward
                // changes it.
                clearRewardText.text = string.Format(LocalizationManager.GetTermTranslation("pub_minigame_lvclear_reward"), minigame.reward);

                readyTimer += Time.deltaTime;

                if (readyTimer > 2f)
                {
                    if (clearCanvas.interactable == false)
                    {
                        clearCanvas.interactable = true;
                    }

                    if (clearCanvas.alpha < 1f)
                    {
                        // Alpha rises by 2 per second, so the panel reaches full opacity about
                        // half a second after the 2-second delay.
                        clearCanvas.alpha += Time.deltaTime * 2f;
                    }
                }
                break;
        }
    }

    public void Pause()
    {
        SetState(STATE.PAUSE);
    }

    public void Resume()
    {
        // Resuming goes through READY, so the countdown replays before play continues.
        SetState(STATE.READY);
    }

    public void GetReward()
    {
        SeedManager.instance.RewardCoin(minigame.reward);

        Hide();
    }

    public void ResetLevel()
    {
        minigame.Reset();
        SetState(STATE.READY);
    }

    public bool isPlay()
    {
        return minigamePanel != null && minigamePanel.activeSelf == true;
    }

    public void Exit(bool isClear)
    {
        // Only a cleared exit passes GetReward to the popup; giving up just hides, so no coins are
        // paid.
        if (isClear == true)
        {
            PopupManager.instance.popupMinigameGiveup.ShowGetReward(GetReward);
        }
        else
        {
            PopupManager.instance.popupMinigameGiveup.ShowGiveUp(Hide);
        }
    }

    public void UseTwiceReward()
    {
        if (minigame.reward > 0)
        {
            // Short of gems, the gem popup is offered instead; otherwise the gems are consumed and
            // GetTwiceReward is the callback.
            if (DataManager.instance.currency.Gem < Const.MinigameDoubleRewardCost)
            {
                PopupManager.instance.popupGem.MoreGem(Const.MinigameDoubleRewardCost, null);
            }
            else
            {
                PopupManager.instance.popupGem.ConsumeGem(Const.MinigameDoubleRewardCost, GetTwiceReward);
            }
        }
    }

    private void GetTwiceReward()
    {
        MasterAudio.PlaySoundAndForget("cheer_loud");

        clearTwiceBtn.gameObject.SetActive(false);
        // Doubles the value that GetReward will pay; with the button hidden, a second doubling
        // needs the next Show.
        minigame.reward *= 2;
    }
}
