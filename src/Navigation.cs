/*
 * Manages the field screen's stack of navigation buttons and moves the camera to the pet each
 * button refers to. Init caches the area list and an empty button list. Tick then runs repeatedly
 * and rebuilds which of the pub, quest, reward and care buttons are shown, keeping them in the
 * shared buttons list in the order they appeared. The Navigate methods are button handlers. Each
 * pans the camera through GameController to an area and replays the focus highlight on that area's
 * pet.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using DarkTonic.MasterAudio;

public class Navigation : MonoBehaviour 
{
    public Button questButton;
    public RuntimeAnimatorController questCheckAnim;
    public RuntimeAnimatorController questNotiAnim;
    public Button rewardButton;
    public Button careButton;
    [Space(5)]
    public Button pubButton;
    [Space(10)]
    public SkeletonAnimation focusSpine;

    /// <summary>
    /// Index of the area CareNavigate last focused. The next search starts just after it, so
    /// repeated presses cycle through the pets needing care.
    /// </summary>
    private int careIndex;

    private Area[] areaList;


    /// <summary>
    /// Visible buttons in the order they were added. Tick stacks them 75 units apart, so adding and
    /// removing here is what keeps the layout free of gaps.
    /// </summary>
    private List<RectTransform> buttons;
    private bool questActive;
    private bool bonusActive;
    private bool careActive;
    // Use this for initialization
    public void Init () 
    {
        areaList = AreaManager.instance.GetList();
        buttons = new List<RectTransform>();

        careIndex = 0;
    }

    public void Tick()
    {
        // Outside field mode the buttons keep whatever state and layout they last had.
        if (UIController.instance.uiMode != UIController.UI_MODE.FIELD)
        {
            return;
        }

        // The flags are recomputed from scratch every tick rather than carried over.
        questActive = false;
        bonusActive = false;
        careActive = false;

        // Shows the pub button at camera height 9 or above and hides it below 6. Between those
        // heights it keeps its current state, for example at height 7, so it does not flicker near
        // one threshold.
        if (!pubButton.isActiveAndEnabled)
        {
            if (GameController.instance.cameraTransform.position.y >= 9.0f)
            {
                pubButton.gameObject.SetActive(true);
                buttons.Add(pubButton.GetComponent<RectTransform>());
            }
        }
        else
        {
            if (GameController.instance.cameraTransform.position.y < 6.0f)
            {
                pubButton.gameObject.SetActive(false);
                buttons.Remove(pubButton.GetComponent<RectTransform>());
            }
        }


        // Care is needed if any occupied area holds a pet whose status is CARE. The first match is
        // enough.
        for (int i = 0; i < areaList.Length; i++)
        {
            if (!areaList[i].IsEmpty() && areaList[i].cheeze.status == Cheeze.STATUS_TYPE.CARE)
            {
                careActive = true;
                break;
            }
        }
        

        //quest & bonus check
        var deliver = DataManager.instance.quest.deliver;
        // The quest counts only while the delivery is active and the target area's pet still
        // carries the quest.
        if (deliver.isActive && AreaManager.instance.GetArea(deliver.areaIdx).cheeze.haveQuest)
        {
            questActive = true;
        }

        var quest = DataManager.instance.quest.Get(deliver.type);

        var bonusDeliver = DataManager.instance.bonus.deliver;
        if (bonusDeliver.isActive && AreaManager.instance.GetArea(bonusDeliver.areaIdx).cheeze.haveQuest)
        {
            bonusActive = true;
        }

        // The quest button shows for a pending delivery or for a quest whose IsActive is true.
        // IsActive picks the check animation (the in-code note ties it to quest completion),
        // otherwise the notification animation is used.
        if (questActive || quest.IsActive())
        {
            if (quest.IsActive())
            {
                //quest 완료시 상자애니메이션으로 체인지
                questButton.animator.runtimeAnimatorController = questCheckAnim;
            }
            else
            {
                questButton.animator.runtimeAnimatorController = questNotiAnim;
            }

            // The sound plays only when the button is newly added, not on every tick it stays
            // visible.
            if (!buttons.Contains(questButton.GetComponent<RectTransform>()))
            {
                buttons.Add(questButton.GetComponent<RectTransform>());
                questButton.gameObject.SetActive(true);
                MasterAudio.PlaySoundAndForget("noti_statck");
            }
        }
        else if (buttons.Contains(questButton.GetComponent<RectTransform>()))
        {
            buttons.Remove(questButton.GetComponent<RectTransform>());
            questButton.gameObject.SetActive(false);
        }

        if (bonusActive)
        {            
            if (!buttons.Contains(rewardButton.GetComponent<RectTransform>()))
            {
                buttons.Add(rewardButton.GetComponent<RectTransform>());
                rewardButton.gameObject.SetActive(true);
                MasterAudio.PlaySoundAndForget("noti_statck");
            }
        }
        else if (buttons.Contains(rewardButton.GetComponent<RectTransform>()))
        {
            buttons.Remove(rewardButton.GetComponent<RectTransform>());
            rewardButton.gameObject.SetActive(false);
        }

        if (careActive)
        {
            if (!buttons.Contains(careButton.GetComponent<RectTransform>()))
            {
                buttons.Add(careButton.GetComponent<RectTransform>());
                careButton.gameObject.SetActive(true);
                MasterAudio.PlaySoundAndForget("noti_statck");
            }
        }
        else if (buttons.Contains(careButton.GetComponent<RectTransform>()))
        {
            buttons.Remove(careButton.GetComponent<RectTransform>());
            careButton.gameObject.SetActive(false);
        }

        // Positions follow list order: index 0 sits at y 0, index 1 at 75, index 2 at 150.
        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].anchoredPosition = new Vector2(0.0f, 75 * i);
        }
    }

    public void QuestNavigate()
    {
        // With an active delivery this jumps to its area. Otherwise it opens the in-progress quest
        // popup, but only if that quest is active.
        var deliver = DataManager.instance.quest.deliver;
        if (deliver.isActive)
        {                               
            Area area = AreaManager.instance.GetArea(deliver.areaIdx);
            GameController.instance.Navigate(area.transform.position);
            focusSpine.transform.position = area.cheeze.localTransform.position;
            focusSpine.state.ClearTracks();
            focusSpine.state.SetAnimation(0, "highlight", false);
        }
        else
        {
            //진행중인 Quest가 없을때 현재 진행중인 Quest를 보여준다.
            var quest = DataManager.instance.quest.Get(deliver.type);
            if (quest.IsActive())
            {
                PopupManager.instance.popupQuest.ShowIng();
            }
        }
    }

    /// <summary>
    /// Navigates to the bonus delivery area without checking isActive. It relies on the button
    /// being shown only when Tick found the bonus active.
    /// </summary>
    public void RewardNavigate()
    {
        var deliver = DataManager.instance.bonus.deliver;                        

        Area area = AreaManager.instance.GetArea(deliver.areaIdx);
        GameController.instance.Navigate(area.transform.position);
        focusSpine.transform.position = area.cheeze.localTransform.position;
        focusSpine.state.ClearTracks();
        focusSpine.state.SetAnimation(0, "highlight", false);
    }

    /// <summary>
    /// Performs a round-robin search that starts after careIndex and wraps around. For example,
    /// with 4 areas and careIndex 2 it checks 3, 0, 1, then 2. The current area is therefore tried
    /// last, and if nothing needs care careIndex is left unchanged.
    /// </summary>
    public void CareNavigate()
    {
        bool find = false;

        int next = (careIndex + 1) % areaList.Length;
        for (int i = 0; i < areaList.Length; i++)
        {
            if (!areaList[next].IsEmpty() && areaList[next].cheeze.status == Cheeze.STATUS_TYPE.CARE) //care 상태인 cheeze를 찾으면?
            {
                find = true;
                careIndex = next;
                break;
            }
            else
            {
                next = (next + 1) % areaList.Length;
            }
        }

        if (find)
        {
            // Looks the area up by careIndex through AreaManager, the same index used on areaList
            // above.
            Area area = AreaManager.instance.GetArea(careIndex);
            GameController.instance.Navigate(area.transform.position);
            focusSpine.transform.position = area.cheeze.localTransform.position;
            focusSpine.state.ClearTracks();
            focusSpine.state.SetAnimation(0, "highlight", false);
        }
    }
}
