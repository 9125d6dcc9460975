/*
 * Shows a two-button gem dialog in one of two modes: a shortage notice that offers to open the gem
 * shop, or a confirmation before spending gems. MoreGem or ConsumeGem stores the mode, the amount
 * and an optional callback in fields and then fills the panel. ButtonCallback later reads those
 * fields, so the dialog serves one request at a time and a new call replaces any pending one.
 * Escape counts as the negative button.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class PopupGem : MonoBehaviour 
{
    public delegate void CallbackFunc();

    public GameObject iosPanel;
    public Text descText_iOS;
    public Text costText_iOS;
    public Image gemIcon_iOS;
    public Text positiveText_iOS;
    public Text negativeText_iOS;
    public GameObject aosPanel;
    public Text descText_AOS;
    public Text costText_AOS;
    public Image gemIcon_AOS;
    public Text positiveText_AOS;
    public Text negativeText_AOS;

    enum TYPE
    {
        MORE_GEM,
        CONSUME_GEM
    }

    protected CallbackFunc func;
    TYPE type;
    int gemAmount;

    public void MoreGem(int _gemAmount, CallbackFunc _func = null)
    {
        type = TYPE.MORE_GEM;

        gameObject.SetActive(true);

        func = _func;
        gemAmount = _gemAmount;

        // Both modes hide the AOS panel and fill the iOS panel, so only the iOS texts and icon
        // change here.
        aosPanel.SetActive(false);
        iosPanel.SetActive(true);

        gemIcon_iOS.gameObject.SetActive(false);
        descText_iOS.text = LocalizationManager.GetTermTranslation("popup_shortagegem_title");
        costText_iOS.transform.parent.gameObject.SetActive(true);
        // The number shown is the requested amount minus the current gem balance, e.g. 60
        // requested with 40 held shows 20.
        costText_iOS.text = string.Format(LocalizationManager.GetTermTranslation("popup_shortagegem_description"), gemAmount - DataManager.instance.currency.Gem);
        positiveText_iOS.text = LocalizationManager.GetTermTranslation("popup_shortagegem_yes");
        negativeText_iOS.text = LocalizationManager.GetTermTranslation("popup_btn_ok");
    }

    public void ConsumeGem(int _gemAmount, CallbackFunc _func)
    {
        type = TYPE.CONSUME_GEM;

        gameObject.SetActive(true);

        func = _func;
        gemAmount = _gemAmount;
        
        aosPanel.SetActive(false);
        iosPanel.SetActive(true);

        gemIcon_iOS.gameObject.SetActive(true);
        descText_iOS.text = LocalizationManager.GetTermTranslation("popup_gemspent_title");
        costText_iOS.transform.parent.gameObject.SetActive(false);
        positiveText_iOS.text = string.Format("{0}", gemAmount);
        negativeText_iOS.text = LocalizationManager.GetTermTranslation("popup_btn_no");
    }

    public void ButtonCallback(bool isYes)
    {
        if (isYes)
        {
            // The callback runs before the mode action, so in spend mode it runs before
            // SeedManager deducts the gems, and in shortage mode it runs before the gem shop
            // opens.
            if (func != null) func();

            switch (type)
            {
                case TYPE.MORE_GEM:
                    PopupManager.instance.popupGemShop.SetActive(true);
                    break;
                case TYPE.CONSUME_GEM:
                    SeedManager.instance.ConsumeGem(gemAmount);
                    break;
            }
        }

        // Every answer hides the dialog; a no answer runs neither the callback nor the mode
        // action.
        gameObject.SetActive(false);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ButtonCallback(false);
        }
    }
}
