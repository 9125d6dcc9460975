using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Screenshot sharing of the field, a creature or the pub. The shot is taken over one frame with the
/// share UI hidden and the share frame shown (isSharing holds the game meanwhile), then the share
/// pop-up offers to send it. Sending stamps the time the share quests wait on and counts the quest.
/// No share service is linked here, so sending only logs.
/// </summary>
public class ShareScript : MonoBehaviour
{
    private static ShareScript _instance;
    public static ShareScript instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType<ShareScript>();
                _instance.Init();
            }
            return _instance;
        }
    }

    // Field and pub shots: the UI hidden in the shot and the frame shown only in it.
    public GameObject shareUI;
    public GameObject shareShot;

    [HideInInspector]
    public bool isSharing;

    private enum TYPE { FIELD, CHEEZE, PUB }
    private TYPE type;
    private Cheeze cheeze;

    private void Init()
    {
        isSharing = false;
    }

    public void ShareField()
    {
        StartCoroutine(Capture(TYPE.FIELD, null, shareUI, shareShot));
    }

    public void SharePub()
    {
        StartCoroutine(Capture(TYPE.PUB, null, shareUI, shareShot));
    }

    /// <summary>
    /// The creature of the open new-creature pop-up, else the one open in the collection book.
    /// </summary>
    public void ShareCheeze()
    {
        PopupGetCheeze popup = PopupManager.instance.popupGetCheeze;
        if (popup.gameObject.activeSelf)
        {
            StartCoroutine(Capture(TYPE.CHEEZE, popup.openedArea.cheeze, popup.shareUI, popup.shareShot));
        }
        else
        {
            MenuCollection book = FindObjectOfType<MenuCollection>();
            StartCoroutine(Capture(TYPE.CHEEZE, book.selectedItem.cheeze, book.shareUI, book.shareShot));
        }
    }

    IEnumerator Capture(TYPE _type, Cheeze _cheeze, GameObject ui, GameObject shot)
    {
        isSharing = true;
        type = _type;
        cheeze = _cheeze;

        ui.SetActive(false);
        shot.SetActive(true);
        yield return null;
        ui.SetActive(true);
        shot.SetActive(false);

        isSharing = false;
        PopupManager.instance.popupShare.SetActive(true);
    }

    public void Send()
    {
        PopupManager.instance.popupShare.SetActive(false);
        Debug.Log(string.Format("share: {0}{1}", type, cheeze != null ? " " + cheeze.name : string.Empty));

        long now = DateTime.UtcNow.Ticks;
        switch (type)
        {
            case TYPE.FIELD:
                SecurePlayerPrefs.SetLong(string.Format("quest_{0:D3}_shareField", (int)Enums.Quest.SHARE_FIELD), now);
                DataManager.instance.quest.Get(Enums.Quest.SHARE_FIELD).Doing();
                break;
            case TYPE.CHEEZE:
                SecurePlayerPrefs.SetLong(string.Format("quest_{0:D3}_shareCheeze", (int)Enums.Quest.SHARE_CHEEZE), now);
                // The quest asks for its client creature (QuestData.GetMission).
                if (AreaManager.instance.GetArea(DataManager.instance.quest.deliver.areaIdx).cheeze == cheeze)
                {
                    DataManager.instance.quest.Get(Enums.Quest.SHARE_CHEEZE).Doing();
                }
                break;
            case TYPE.PUB:
                SecurePlayerPrefs.SetLong(string.Format("quest_{0:D3}_sharePub", (int)Enums.Quest.SHARE_PUB), now);
                DataManager.instance.quest.Get(Enums.Quest.SHARE_PUB).Doing();
                break;
        }
    }

    public void Close()
    {
        PopupManager.instance.popupShare.SetActive(false);
    }

    void Update()
    {
        if (PopupManager.instance.popupShare.activeSelf && Input.GetKeyDown(KeyCode.Escape))
        {
            Close();
        }
    }
}
