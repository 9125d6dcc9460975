/*
 * Shows quests in three modes: an offer to accept or reject, the quest now in progress with an
 * option to give it up, and completed results that are claimed one at a time. Completed quests
 * wait in a queue whose head is the result on screen. After any button, the popup shows the next
 * queued result or closes once the queue is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class PopupQuest : MonoBehaviour 
{
	public Text questTitle;
	public Text questDesc;
	public Text missionText;
	public Text rewardText;
	public Text pBtnText;
	public Text nBtnText;
	public GameObject oneBtnPanel;
	public GameObject twoBtnPanel;
	public Image iconSeed;
	public Image iconGem;

	enum STATE
	{
		INFORM,
		ING,
        RESULT,
	}

	STATE state;
	QuestData.Quest quest;
	
	/// <summary>
	/// Queue of completed quests waiting to be claimed. It is created on first use and its head is
	/// the result being shown.
	/// </summary>
	List<QuestData.Quest> _popupList;
	List<QuestData.Quest> popupList
	{
        get
        {
            if (_popupList == null)
            {
                _popupList = new List<QuestData.Quest>();
            }

            return _popupList;
        }
	}

	public void ShowInform(QuestData.Quest _quest)
	{
		quest = _quest;

		state = STATE.INFORM;

		gameObject.SetActive(true);
		oneBtnPanel.SetActive(false);
        twoBtnPanel.SetActive(true);

        questTitle.text = quest.GetTitle();
        questDesc.text = quest.GetDescription();
        missionText.text = quest.GetMission();
        iconGem.gameObject.SetActive(true);
        iconSeed.gameObject.SetActive(false);
        rewardText.text = quest.rewardAmount.ToString("n0");
        pBtnText.text = I2.Loc.LocalizationManager.GetTermTranslation("popup_btn_accept");
        nBtnText.text = I2.Loc.LocalizationManager.GetTermTranslation("popup_btn_reject");
    }

    public void ShowIng()
    {
        state = STATE.ING;

        // The quest shown is whichever one the quest data reports as delivered, not one passed in.
        quest = DataManager.instance.quest.Get(DataManager.instance.quest.deliver.type);

        gameObject.SetActive(true);
		oneBtnPanel.SetActive(false);
        twoBtnPanel.SetActive(true);

        questTitle.text = quest.GetTitle();
        questDesc.text = quest.GetDescription();
        missionText.text = quest.GetMission();
        iconGem.gameObject.SetActive(true);
        iconSeed.gameObject.SetActive(false);
        rewardText.text = quest.rewardAmount.ToString("n0");
        pBtnText.text = I2.Loc.LocalizationManager.GetTermTranslation("popup_btn_ok");
        nBtnText.text = I2.Loc.LocalizationManager.GetTermTranslation("popup_btn_giveup");
    }

    public void ShowResult(QuestData.Quest quest)
    {
		// A quest already at the head is shown again. Any other quest is appended unless it is
		// already queued, so no quest appears twice. With an empty queue, the quest is added and
		// shown at once.
		if (popupList.Count > 0)
		{
			if (popupList[0] == quest) SetResult();
			else if (!popupList.Contains(quest)) popupList.Add(quest);
       }
		else
		{
			popupList.Add(quest);
			SetResult();
		}
	}

	/// <summary>
	/// Reads popupList[0], so callers call this only when the queue is non-empty.
	/// </summary>
	void SetResult()
	{
		MasterAudio.PlaySoundAndForget("achievement");

        state = STATE.RESULT;

        gameObject.SetActive(true);
        oneBtnPanel.SetActive(true);
        twoBtnPanel.SetActive(false);

        questTitle.text = I2.Loc.LocalizationManager.GetTermTranslation("popup_questresult_title");
        questDesc.text = I2.Loc.LocalizationManager.GetTermTranslation("popup_questresult_description");
        missionText.text = popupList[0].GetMission();
        iconGem.gameObject.SetActive(true);
        iconSeed.gameObject.SetActive(false);
        rewardText.text = popupList[0].rewardAmount.ToString("n0");
	}

	public void ButtonCallback(bool isYes)
    {
	    switch(state)
	    {
		    case STATE.INFORM:
                if (isYes)
                {
                    TutorialManager.instance.ViewTutorial(TutorialManager.TYPE.GET_QUEST);
                    // The SNS-sharing tutorial is requested only for the two share quest types,
                    // after the general quest tutorial.
                    if (quest.type == Enums.Quest.SHARE_CHEEZE || quest.type == Enums.Quest.SHARE_FIELD)
                    {
                        TutorialManager.instance.ViewTutorial(TutorialManager.TYPE.SHARE_SNS);   
                    }
                    quest.Accept();
                }
                else quest.GiveUp();
                break;
			case STATE.ING:
                // In progress, OK keeps the quest and only the negative button gives it up.
                if (!isYes) quest.GiveUp();
                break;

	        case STATE.RESULT:
                // The reward is granted for the head of the queue, the same quest SetResult
                // displayed.
                popupList[0].GetReward();
                break;
	    }

        // Only a claimed result leaves the queue; after an offer or the ongoing quest, queued
        // results still follow.
        if (state == STATE.RESULT && popupList.Count > 0)
        {
            popupList.RemoveAt(0);
        }

		if (popupList.Count > 0)
		{
			SetResult();
		}
		else
		{
			gameObject.SetActive(false);
		}
    }
    
    /// <summary>
    /// Escape rejects an offer, keeps an ongoing quest and claims a result.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            switch (state)
            {
                case STATE.INFORM:
                    ButtonCallback(false);
                    break;
                case STATE.ING:
                    ButtonCallback(true);
                    break;
                case STATE.RESULT:
                    ButtonCallback(true);
                    break;
            }
        }
    }
}
