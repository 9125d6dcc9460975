/*
 * Runs the ad bonus popup as a three-state flow. ShowChoice presents the boxes. Choose rolls a gem
 * reward, animates the chosen box and logs the pick. The Move coroutine then hands off to
 * ShowInform, which offers a rewarded video. Accepting calls AdController, whose callback is
 * ShowReward; that records another watched video and adds 5 gems on every fifth. ButtonCallback in
 * RESULT grants gemGoal and closes. gemGoal and gemAmount carry the reward across these steps, and
 * Update counts the displayed amount up to the boosted goal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

using Facebook.Unity;

public class PopupAdBonus : MonoBehaviour 
{
    /// <summary>
    /// CHOICE while boxes are shown, INFORM while the video is offered, RESULT after the video
    /// finished.
    /// </summary>
    private enum STATE{CHOICE, INFORM, RESULT};
    private STATE state;

    public GameObject choicePanel;
    public GameObject rewardPanel;

    public Button[] boxButton;
    public Text[] boxText;
    
    public Text gemText;
    public Text bonusDesc;

    public Text adbonusTitle;
    public Text adbonusDesc;

    public Image[] rewardCount;

    public GameObject oneBtnPanel;
    public GameObject twoBtnPanel;
    
    private int chooseIdx;

    /// <summary>
    /// The amount currently displayed, kept as a float so Update can count it up smoothly towards
    /// gemGoal.
    /// </summary>
    private float gemAmount;
    private int gemGoal;

    public void ShowChoice()
    {
        gameObject.SetActive(true);

        state = STATE.CHOICE;

        choicePanel.SetActive(true);
        rewardPanel.SetActive(false);

        for (int i = 0; i < boxButton.Length; i++)
        {
            boxButton[i].interactable = true;
            boxButton[i].animator.Play("Normal", -1, 0.0f);
            // Lays the boxes out 237 units apart, centred on the middle one: index 0 at -237, 1 at
            // 0, 2 at 237.
            boxButton[i].image.rectTransform.anchoredPosition = new Vector2(-237 + 237 * i, 0.0f);
        }        
    }

    public void ShowInform()
    {
        state = STATE.INFORM;

        // At a count of 0 the markers are left as they were. Otherwise the markers lit equal the
        // count modulo 5; for example, 7 lights two.
        if (DataManager.instance.currency.RewardGemCount > 0)
        {
            for (int i = 0; i < rewardCount.Length; i++)
            {
                rewardCount[i].enabled = i < (DataManager.instance.currency.RewardGemCount % 5);
            }
        }

        adbonusTitle.text = I2.Loc.LocalizationManager.GetTranslation("popup_rewardquest_title");
        adbonusDesc.text = I2.Loc.LocalizationManager.GetTranslation("popup_rewardquest_description");        
        // The guide shows videos left until the next bonus. For example, with a count of 3 it
        // shows 2.
        bonusDesc.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("rewardAD_ADbonusguide"), (5 - DataManager.instance.currency.RewardGemCount % 5));
        choicePanel.SetActive(false);
        rewardPanel.SetActive(true);
        gemText.text = gemGoal.ToString();
        oneBtnPanel.SetActive(false);
        twoBtnPanel.SetActive(true);
    }

    public void ShowReward()
    {
        gameObject.SetActive(true);

        // The state guard keeps a repeated callback from counting the video twice or adding the
        // bonus again.
        if (state != STATE.RESULT)
        {
            state = STATE.RESULT;

            DataManager.instance.currency.RewardGemCount++;

            if (DataManager.instance.currency.RewardGemCount > 0)
            {
                for (int i = 0; i < rewardCount.Length; i++)
                {
                    // The count is already incremented here, so (count - 1) % 5 lights a full row
                    // on every fifth video. A count of 5 lights indexes 0 to 4, and 6 lights only
                    // index 0.
                    rewardCount[i].enabled = i <= ((DataManager.instance.currency.RewardGemCount - 1) % 5);
                }

                if (DataManager.instance.currency.RewardGemCount % 5 == 0)
                {
                    // A fifth video adds 5 gems on top of the rolled amount; for example, 5
                    // becomes 10.
                    gemGoal += 5;                    
                }
            }            

            if (DataManager.instance.currency.RewardGemCount > 0 && DataManager.instance.currency.RewardGemCount % 5 == 0)
            {
                bonusDesc.text = string.Empty;
            }
            else
            {
                bonusDesc.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("rewardAD_ADbonusguide"), 5 - (DataManager.instance.currency.RewardGemCount % 5));
            }
            


            adbonusTitle.text = I2.Loc.LocalizationManager.GetTranslation("popup_rewardquestresult_title");
            adbonusDesc.text = I2.Loc.LocalizationManager.GetTranslation("popup_rewardquestresult_description");
            oneBtnPanel.SetActive(true);
            twoBtnPanel.SetActive(false);
        }
    }

    public void Choose(int index)
	{
        MasterAudio.PlaySoundAndForget("btn_touch");
        
		chooseIdx = index;
				
		// The roll is an integer from 0 to 9: 0 to 2 give 3 gems (30%), 3 to 7 give 5 (50%), and 8
		// or 9 give 7 (20%).
		int rate = Random.Range(0, 10);
        if ( rate < 3 )
        {
            gemGoal = 3;
        }
        else if ( rate < 8 )
        {
            gemGoal = 5;
        }
        else
        {
            gemGoal = 7;
        }        
                

		gemAmount = gemGoal;        
        boxText[chooseIdx].text = gemGoal.ToString();
        boxButton[chooseIdx].animator.Play("RewardADBoxOpen", -1, 0.0f);
        for (int i = 0; i < boxButton.Length; i++)
        {
            // All boxes are locked, so only one pick counts. Every unchosen box plays its close
            // animation.
            boxButton[i].interactable = false;

            if (i != chooseIdx)
            {
                boxButton[i].animator.Play("RewardADBoxClose", -1, 0.0f);
            }
        }
        LogChooseRewardBoxEvent(gemAmount.ToString(), 0);
        StartCoroutine(Move());
	}

    public void LogChooseRewardBoxEvent(string gemGoal, double valToSum)
    {
        var parameters = new Dictionary<string, object>();
        parameters["gemGoal"] = gemGoal;

        // Sends a Facebook app event with the rolled amount as a parameter and valToSum as the
        // summed value.
        FB.LogAppEvent("ChooseRewardBox", (float)valToSum, parameters);
    }

    IEnumerator Move()
	{	
		// These waits line the sounds up with the box open animation before the box slides.
		yield return new WaitForSeconds (0.23f);
        MasterAudio.PlaySoundAndForget("box_open");
        yield return new WaitForSeconds (0.8f);
        MasterAudio.PlaySoundAndForget("achievement");
        yield return new WaitForSeconds (0.82f);

        // Each frame the box position is scaled by (1 - deltaTime * 5), so it eases towards the
        // centre. At 60 frames a second the factor is about 0.917. The slide stops once x is
        // within 1 unit, and ShowInform follows.
        while (Mathf.Abs(boxButton[chooseIdx].image.rectTransform.anchoredPosition.x) > 1.0f)
		{
			boxButton[chooseIdx].image.rectTransform.anchoredPosition *= (1.0f - Time.deltaTime * 5.0f);		
			yield return null;
		}

        ShowInform();
	}

    void Update()
    {
        // Only on a bonus count (a multiple of 5) does the text count up from the rolled value to
        // the boosted goal, at 10 gems per second. On other counts the text set in ShowInform
        // stays.
        if (DataManager.instance.currency.RewardGemCount > 0 && DataManager.instance.currency.RewardGemCount % 5 == 0)
        {
            if (gemGoal > gemAmount)
            {
                gemAmount += Time.deltaTime * 10.0f;
                gemText.text = gemAmount.ToString("n0");
            }
            else
            {
                gemText.text = gemGoal.ToString();
            }
        }
        

        // Escape declines in INFORM and collects in RESULT. In CHOICE it is ignored, so a box must
        // be picked.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            switch (state)
            {
                case STATE.INFORM:
                    ButtonCallback(false);
                    break;
                case STATE.RESULT:
                    ButtonCallback(true);
                    break;
            }
        }       
    }

    public void ButtonCallback(bool isYes)
    {
        switch (state)
        {
            case STATE.INFORM:
                if (isYes)
                {                    
                    LogShowRewardedVideoEvent("Y", 0);
                    // ShowReward runs as the video's callback and moves the popup to RESULT.
                    AdController.instance.ShowVideo(AdController.ZONE_TYPE.REWARD, ShowReward);
                }
                else
                {
                    LogShowRewardedVideoEvent("N", 0);
                    gameObject.SetActive(false);
                }
                break;
            case STATE.RESULT:
                MasterAudio.PlaySoundAndForget("achievement");
                // Grants the gemGoal amount, including any fifth-video bonus, then closes.
                SeedManager.instance.RewardGem(gemGoal);                
                gameObject.SetActive(false);
                break;
        }
    }

    public void LogShowRewardedVideoEvent(string ynN, double valToSum)
    {
        var parameters = new Dictionary<string, object>();
        parameters["YnN"] = ynN;

        FB.LogAppEvent("showRewardedVideo", (float)valToSum, parameters);
    }
}
