/*
 * Lets the player pick up to three idle cheezes to send on an adventure. OnEnable clears all picks
 * and caches the area list and the current AdventureData. Update then shows each frame only the
 * areas whose cheeze can go. PickArea toggles a pick and redraws the three icon slots and the
 * production total. ButtonCallback sends the picked cheezes and opens the adventure menu.
 * OnDisable moves every area back behind the menu.
 */
using DarkTonic.MasterAudio;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class MenuAdventurePick : MonoBehaviour
{
    Area[] areaList;

    public Text pdText;

    /// <summary>
    /// Three icon slots; indexes 0 to 2 are used, so at least three entries are needed.
    /// </summary>
    public Image[] chzIcon;

    AdventureData adventure;


    void OnEnable()
    {
        TutorialManager.instance.ViewTutorial(TutorialManager.TYPE.MENU_ADV_SEND);

        adventure = AdventureManager.instance.GetAdventure();

        this.areaList = AreaManager.instance.GetList();

        for (int i = 0; i < areaList.Length; i++)
        {
            // Picks are cleared each time the menu opens, so an earlier selection never carries
            // over.
            areaList[i].advPick.SetActive(false);
            
            if(!areaList[i].IsEmpty())
            {
                // Each of the first four advItem children shows only when the matching cheeze
                // value (nametag, house, deco, floor) is above zero, so advItem needs at least
                // four children.
                areaList[i].advItem.GetChild(0).gameObject.SetActive(areaList[i].cheeze.nametag > 0);
                areaList[i].advItem.GetChild(1).gameObject.SetActive(areaList[i].cheeze.house > 0);
                areaList[i].advItem.GetChild(2).gameObject.SetActive(areaList[i].cheeze.deco > 0);
                areaList[i].advItem.GetChild(3).gameObject.SetActive(areaList[i].cheeze.floor > 0);
            }
        }

        for (int i = 0; i < 3; i++)
        {
            chzIcon[i].transform.parent.parent.gameObject.SetActive(false);
        }

        // The status starts with 0 as the picked production, since nothing is picked yet.
        pdText.text = string.Format(LocalizationManager.GetTermTranslation("adventure_setup_status"), 0, DataManager.instance.basket.Production.ToUnitString());
    }

    void OnDisable()
    {
        for(int i = 0; i < areaList.Length; i++)
        {
            areaList[i].advGroup.gameObject.SetActive(false);

            if(!areaList[i].IsEmpty())
            {
                // Undoes what Update did: occupied areas go back under areaBack with sorting order
                // 1.
                areaList[i].transform.SetParent(AreaManager.instance.areaBack);
                areaList[i].cheeze.spine.GetComponent<Renderer>().sortingOrder = 1;
            }
        }

    }

    // Update is called once per frame
    void Update()
    {

        for (int i = 0; i < areaList.Length; i++)
        {
            // Only an occupied area whose cheeze is idle and has no quest is offered; any other
            // area is pushed back each frame, so a cheeze that leaves idle while the menu is open
            // drops out of view and out of the picks.
            if (!areaList[i].IsEmpty() && areaList[i].cheeze.status == Cheeze.STATUS_TYPE.FIELD && !areaList[i].cheeze.haveQuest)
            {
                // The group is only off on the first frame an area qualifies, so SetAnimation runs
                // once and is not restarted every frame.
                if(!areaList[i].advGroup.gameObject.activeSelf)
                    {
                        areaList[i].advGroup.gameObject.SetActive(true);
                        areaList[i].cheeze.SetAnimation();
                    }
                areaList[i].transform.SetParent(AreaManager.instance.areaFront);
                areaList[i].cheeze.spine.GetComponent<Renderer>().sortingOrder = 15;
                areaList[i].advProduct.text = string.Format(LocalizationManager.GetTermTranslation("lvup_chz_cdescription"), areaList[i].GetProductAmount(0).ToUnitString());
            }
            else
            {
                // When a picked area stops qualifying, PickArea always unpicks it, because an
                // active pick is toggled off in either branch. It then refreshes the icons and
                // total, and it also plays the touch sound.
                if (areaList[i].advPick.activeSelf)
                    PickArea(areaList[i]);
                areaList[i].advGroup.gameObject.SetActive(false);
                
                if(!areaList[i].IsEmpty())
                {
                    areaList[i].transform.SetParent(AreaManager.instance.areaBack);
                    areaList[i].cheeze.spine.GetComponent<Renderer>().sortingOrder = 1;
                }
            }
        }

        
    }

    public void PickArea(Area _area)
    {
        MasterAudio.PlaySoundAndForget("btn_touch");
        Unit sum = Unit.zero;

        int count = 0;

        for (int i = 0; i < areaList.Length; i++)
        {
            if (areaList[i].advPick.activeSelf)
                count++;
        }

        // With three areas already picked, tapping a fourth does nothing, while tapping a picked
        // one still unpicks it.
        if (count < 3)
            _area.advPick.SetActive(!_area.advPick.activeSelf);
        else
        {
            if(_area.advPick.activeSelf)
                _area.advPick.SetActive(!_area.advPick.activeSelf);
        }
        
        count = 0;

        // Slots are filled in area order, not in the order of picking, and the sum covers only the
        // picked areas.
        for (int i = 0; i < areaList.Length; i++)
        {
            if (areaList[i].advPick.activeSelf)
            {
                chzIcon[count].transform.parent.parent.gameObject.SetActive(true); 
                chzIcon[count].sprite = areaList[i].cheeze.GetIconImage();
                sum += areaList[i].GetProductAmount(0);
                count++;
            }
        }

        // Slots past the last pick are hidden, so a removed pick leaves no stale icon.
        for(int i = count; i < 3; i++)
            chzIcon[i].transform.parent.parent.gameObject.SetActive(false);

        pdText.text = string.Format(LocalizationManager.GetTermTranslation("adventure_setup_status"), sum.ToUnitString(), DataManager.instance.basket.Production.ToUnitString());
    }

    public void ButtonCallback()
    {
        // The list is rebuilt from the current picks, so areas from an earlier send do not remain.
        adventure.areaList.Clear();

        for(int i = 0; i < areaList.Length; i++)
        {
            if(areaList[i].advPick.activeSelf)
            {
                // The area is looked up through AreaManager.GetArea using the same index i as
                // areaList.
                AreaManager.instance.GetArea(i).cheeze.SendAdventure();
                adventure.areaList.Add(AreaManager.instance.GetArea(i).areaIndex);
            }
        }

        // With no picks, the adventure state is not changed and the menu is not shown.
        if (adventure.areaList.Count > 0)
        {
            adventure.SetState(AdventureData.STATE.ING);
            AdventureManager.instance.menuAdventure.Show(adventure);
        }
        
    }
}
