/*
 * Runs the delivery-quest cycle on the deliver record kept in DataManager. Tick counts the deliver
 * timer down while any area is open. Each CheckLoop call does one of three things. It can keep the
 * assigned character's quest flag in step with whether that character is on the field. It can show
 * the result popup for a completed quest when no popup, menu or minigame is up. Or, once the timer
 * reaches zero, it gives a random possible quest to a random occupied, free area and restarts the
 * timer. Nothing happens while sharing is in progress.
 */
using System.Collections.Generic;
using UnityEngine;
using Google2u;

public class QuestManager : MonoBehaviour {
        public static QuestManager instance
        {
            get
            {
                if (!_instance)
                {
                    _instance = FindObjectOfType<QuestManager>();
                    // Init runs only when the instance is first looked up, caching the deliver
                    // record for CheckLoop.
                    _instance.Init();
                }
                return _instance;
            }
        }

        static QuestManager _instance;

        QuestData.Deliver questDeliver;

        void Init()
        {
            questDeliver = DataManager.instance.quest.deliver;
        }
        
        public void CheckLoop()
        {
            if (ShareScript.instance.isSharing == true)
            {
                return;
            }
            if (questDeliver.isActive == true)
            {
                Cheeze chz = AreaManager.instance.GetArea(questDeliver.areaIdx).cheeze;
                // An active delivery is cancelled as soon as its character leaves the field.
                if (chz.status != Cheeze.STATUS_TYPE.FIELD)
                {               
                    chz.haveQuest = false;
                    chz.SetAnimation();
                    questDeliver.isActive = false;
                }
            
                else if (ShareScript.instance.isSharing == false  && chz.haveQuest == false)
                {
                    chz.haveQuest = true;
                    chz.SetAnimation();

                }
            }
        
            else if (DataManager.instance.quest.Get(questDeliver.type).IsActive())
            {
                QuestData.Quest quest = DataManager.instance.quest.Get(questDeliver.type);
                
                if (quest.IsComplete()
                         && PopupManager.instance.isPopup() == false
                         && UIController.instance.IsMenu() == false
                         && MinigameController.instance.isPlay() == false)
                {
                    PopupManager.instance.popupQuest.ShowResult(quest);
                }
            }

            else if (questDeliver.timer <= 0)
            {
                List<QuestData.Quest> list = DataManager.instance.quest.Filter(quest => quest.IsPossible());
                // The integer Random.Range excludes its maximum, so the index runs from 0 to
                // openArea - 1. If the drawn area is empty or busy, nothing is assigned and the
                // timer stays at or below zero, so the draw repeats on the next call.
                Area questArea = AreaManager.instance.GetArea(Random.Range(0, AreaManager.instance.openArea));

                if (list.Count > 0 && questArea.IsEmpty() == false && questArea.IsFree())
                {
                    questDeliver.type = list[Random.Range(0, list.Count)].type;
                    questDeliver.areaIdx = questArea.areaIndex;
                    questDeliver.isActive = true;
                    questDeliver.timer = Const.QuestInterval;
                }
            }
        }

        public void Tick()
        {
            // With no open area the timer freezes, so no quest can be assigned.
            if (AreaManager.instance.openArea > 0)
                DataManager.instance.quest.deliver.timer -= Time.deltaTime;
        }
}
