/*
 * Gives scene-wide access to every popup through a lazily found singleton. It also tells other
 * code whether any popup is showing, so callers can hold back input or other UI while one is open.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupManager : MonoBehaviour 
{
    private static PopupManager _instance;
    public static PopupManager instance
    {
        get
        {
            // The first access finds the PopupManager in the scene and calls Init once; later
            // accesses return the cached reference.
            if (_instance == null)
            {
                _instance = FindObjectOfType<PopupManager>();
                _instance.Init();
            }

            return _instance;
        }
    }

    public PopupGetCheeze popupGetCheeze;
    public PopupQuest popupQuest;
    public PopupBonus popupBonus;
    public PopupAdBonus popupAdBonus;
    public PopupGem popupGem;
    public GameObject popupOption;
    public GameObject popupShare;
    public GameObject popupBookDetail;
    public PopupCoin popupCoin;
    public PopupMinigame popupMinigame;
    public MenuAchievement popupAchievement;
    public GameObject popupConstruction;
    public GameObject popupGemShop;
    public PopupTicketShop popupTicketShop;
    public PopupMinigameGiveup popupMinigameGiveup;
    public GameObject popupTicket;
    public PopupPubLock popupPubLock;
    public PopupLineOpen popupLineOpen;

    private void Init()
    {
    }

    /// <summary>
    /// Checks all 18 popup references with activeSelf, which reads each popup's own active flag and
    /// ignores whether its parents are active. It returns true if any one of them is active.
    /// </summary>
    public bool isPopup()
    {
        return popupGetCheeze.gameObject.activeSelf || popupQuest.gameObject.activeSelf || popupBonus.gameObject.activeSelf ||
               popupAdBonus.gameObject.activeSelf || popupGem.gameObject.activeSelf ||
               popupOption.activeSelf || popupShare.activeSelf || popupBookDetail.activeSelf || popupCoin.gameObject.activeSelf ||
               popupMinigame.gameObject.activeSelf || popupAchievement.gameObject.activeSelf || popupConstruction.activeSelf ||
               popupGemShop.activeSelf || popupTicketShop.gameObject.activeSelf || popupMinigameGiveup.gameObject.activeSelf ||
               popupTicket.activeSelf || popupPubLock.gameObject.activeSelf || popupLineOpen.gameObject.activeSelf;
    }
}
