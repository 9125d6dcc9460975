/*
 * A coin popup with two modes. MoreCoin reports a shortage with a single button, and ConsumeCoin
 * asks to confirm spending with two buttons. Both store the amount and an optional callback and
 * record the mode. ButtonCallback runs the callback on yes, deducts the coins through SeedManager
 * only in consume mode, and always closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupCoin : MonoBehaviour
{
    public Text descText;
    public Text costText;
    public Image coinIcon;
    public Text btnCoinText;

    public GameObject oneBtnPanel;
    public GameObject twoBtnPanel;

    public delegate void CallbackFunc();
    
    /// <summary>
    /// Replaced on every show, so only the latest caller's callback runs.
    /// </summary>
    protected CallbackFunc func;

    private enum TYPE {MORE_COIN, CONSUME_COIN}
    private TYPE type;

    private int coinAmount;

    public void MoreCoin(int _coinAmount, CallbackFunc _func = null)
    {
        type = TYPE.MORE_COIN;

        gameObject.SetActive(true);
        
        func = _func;
        coinAmount = _coinAmount;

        coinIcon.gameObject.SetActive(true);
        descText.text = I2.Loc.LocalizationManager.GetTranslation("pub_popup_coinshortage_title");
        costText.transform.parent.gameObject.SetActive(true);
        // Shows the missing amount, for example 50 needed with 20 held gives 30.
        costText.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("popup_shortagegem_description"), (coinAmount - DataManager.instance.currency.Coin));                
        btnCoinText.text = I2.Loc.LocalizationManager.GetTranslation("popup_btn_ok");
        oneBtnPanel.SetActive(true);
        twoBtnPanel.SetActive(false);
    }

    public void ConsumeCoin(int _coinAmount, CallbackFunc _func)
    {
        type = TYPE.CONSUME_COIN;

        gameObject.SetActive(true);

        func = _func;
        coinAmount = _coinAmount;

        coinIcon.gameObject.SetActive(false);
        descText.text = I2.Loc.LocalizationManager.GetTranslation("pub_popup_coinspent_title");
        costText.transform.parent.gameObject.SetActive(false);        
        btnCoinText.text = string.Format("{0}", coinAmount);
        oneBtnPanel.SetActive(false);
        twoBtnPanel.SetActive(true);
    }

    public void ButtonCallback(bool isYes)
    {
        if (isYes)
        {
            if (func != null)
            {
                // The callback runs before the coins are deducted in consume mode. In shortage
                // mode it is the only action taken on yes.
                func();
            }

            switch (type)
            {
                case TYPE.MORE_COIN:
                    break;
                case TYPE.CONSUME_COIN:
                    SeedManager.instance.ConsumeCoin(coinAmount);
                    break;
            }
        }

        gameObject.SetActive(false);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape counts as no: it closes without running the callback or spending coins.
            ButtonCallback(false);
        }
    }
}
