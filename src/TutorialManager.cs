using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

/// <summary>
/// One-shot tutorials. Each is shown the first time its screen opens and is remembered in
/// PlayerPrefs as tutorial_{n}_end once closed; requests that arrive together wait their turn.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    // The value is the n of tutorial_{n}_end; AreaManager reads tutorial_13_end for the pub entrance.
    public enum TYPE
    {
        PET_MODE = 0,
        GET_QUEST = 1,
        SHARE_SNS = 2,
        MENU_LVUP = 3,
        MENU_BOOK = 4,
        MENU_SHOP = 5,
        MENU_ADV_SEND = 6,
        MENU_ADV_ING = 7,
        MENU_ADV_RESULT = 8,
        PUB_INTRO = 9,
        PUB_MINIGAME = 10,
        OPEN_AREA = 11,
        PUB_OPEN = 13
    }

    private static TutorialManager _instance;
    public static TutorialManager instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType<TutorialManager>();
                _instance.Init();
            }
            return _instance;
        }
    }

    public GameObject touchGuard;
    public GameObject tutorialPanel;
    public Text tutorialText;

    [HideInInspector]
    public bool isShow;

    private List<TYPE> waitList;
    private string cheezeName;

    private void Init()
    {
        waitList = new List<TYPE>();
    }

    public void ViewTutorial(TYPE type)
    {
        if (PlayerPrefs.GetInt(string.Format("tutorial_{0}_end", (int)type)) == 1 || waitList.Contains(type))
        {
            return;
        }

        waitList.Add(type);
        if (!isShow)
        {
            Show();
        }
    }

    /// <summary>
    /// A plot was bought: input is guarded while the creature arrives, until its popup opens.
    /// </summary>
    public void ShowOpenArea(string name)
    {
        cheezeName = name;
        touchGuard.SetActive(true);
        StartCoroutine(OpenAreaGuard());
        ViewTutorial(TYPE.OPEN_AREA);
    }

    IEnumerator OpenAreaGuard()
    {
        // The purchase popup is still open during the call and closes right after it.
        yield return null;
        while (!PopupManager.instance.popupGetCheeze.gameObject.activeSelf)
        {
            yield return null;
        }
        touchGuard.SetActive(false);
    }

    void Show()
    {
        isShow = true;
        tutorialPanel.SetActive(true);

        string text = LocalizationManager.GetTermTranslation(string.Format("tutorial_{0}", (int)waitList[0]));
        tutorialText.text = waitList[0] == TYPE.OPEN_AREA ? string.Format(text, cheezeName) : text;
    }

    public void CloseTutorial()
    {
        TYPE type = waitList[0];
        waitList.RemoveAt(0);
        PlayerPrefs.SetInt(string.Format("tutorial_{0}_end", (int)type), 1);
        PlayerPrefs.Save();

        if (type == TYPE.PUB_OPEN)
        {
            AreaManager.instance.pubEntrance.Play("PubToFieldOpen");
        }

        if (waitList.Count > 0)
        {
            Show();
        }
        else
        {
            isShow = false;
            tutorialPanel.SetActive(false);
        }
    }
}

namespace Com.Privilio
{
    // Three menus write Com.Privilio.TutorialManager.TYPE; the scene object is the global class.
    public class TutorialManager : global::TutorialManager {}
}
