using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

/// <summary>
/// Screen mode (field, pet zoom, pub), the panels of each mode, the top bar balances, and the
/// per-frame calls of the bottom menu, side navigation, basket and pub display.
/// </summary>
public class UIController : MonoBehaviour
{
    public enum UI_MODE { FIELD, PET, PUB }

    // Page indices of MenuController.menuBtn / menus; MenuController.ChangeMenu treats 1 as adventure.
    public enum MENU_LIST { ADVENTURE = 1 }

    private static UIController _instance;
    public static UIController instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType<UIController>();
                _instance.Init();
            }
            return _instance;
        }
    }

    public GameObject fieldUI;
    public GameObject petUI;
    public GameObject pubUI;

    public Text seedText;
    public Text gemText;
    public Text coinText;
    public Text ticketText;

    public MenuController menuController;
    public GameObject[] menus;
    public Navigation navigation;
    public PubArea pubArea;
    public RectTransform areaBox;
    public Camera uiCamera;

    [HideInInspector]
    public Area focusArea;

    private UI_MODE _uiMode;
    public UI_MODE uiMode
    {
        get { return _uiMode; }
    }

    private void Init()
    {
        SetUIMode(UI_MODE.FIELD);
        menuController.Init();
        navigation.Init();
    }

    public void SetUIMode(UI_MODE mode)
    {
        _uiMode = mode;
        // The field panels stay up under the pet view; the basket fades itself there.
        fieldUI.SetActive(mode != UI_MODE.PUB);
        // Already in pet mode (next or previous creature): the open tab is enabled again, so it
        // shows the new focus.
        if (mode == UI_MODE.PET && petUI.activeSelf)
        {
            petUI.SetActive(false);
        }
        petUI.SetActive(mode == UI_MODE.PET);
        pubUI.SetActive(mode == UI_MODE.PUB);
    }

    /// <summary>
    /// Back to the field; GameController's FIELD branch eases the camera out from the pet.
    /// </summary>
    public void ZoomOut()
    {
        MasterAudio.PlaySoundAndForget("petmode_inout");
        SetUIMode(UI_MODE.FIELD);
        // A plot being opened is focused before its creature arrives.
        if (focusArea.cheeze != null)
        {
            focusArea.cheeze.SetAnimation();
        }
    }

    public bool IsMenu()
    {
        return menuController.page.activeSelf;
    }

    public void Tick()
    {
        menuController.Tick();
        navigation.Tick();
        Basket.instance.Tick();

        if (uiMode == UI_MODE.PUB)
        {
            // TransPub clears pubArea.area, so the centred creature is shown again on entry.
            Area area = AreaManager.instance.GetArea(GameController.instance.pubAreaIndex);
            if (pubArea.area != area)
            {
                pubArea.SetArea(area);
            }
        }
    }

    public void Validate()
    {
        seedText.text = DataManager.instance.currency.Seed.ToUnitString();
        gemText.text = DataManager.instance.currency.Gem.ToString("n0");
        coinText.text = DataManager.instance.currency.Coin.ToString("n0");
        ticketText.text = DataManager.instance.currency.Ticket.ToString();
    }

    /// <summary>
    /// The pub opens once nine plots are filled; before that the lock popup tells how many are missing.
    /// </summary>
    public void PubButton()
    {
        if (AreaManager.instance.openArea >= 9)
        {
            GameController.instance.TransPub();
        }
        else
        {
            PopupManager.instance.popupPubLock.Show();
        }
    }

    public void FieldButton()
    {
        GameController.instance.TransMain();
    }
}
