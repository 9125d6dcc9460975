using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

/// <summary>
/// Next-row pop-up: with the open rows full it offers the next row for Const.LineOpenCost gems,
/// otherwise it tells how many plots are still to fill.
/// </summary>
public class PopupLineOpen : MonoBehaviour
{
    public Text descText;
    public Text costText;

    public GameObject oneBtnPanel;
    public GameObject twoBtnPanel;

    private enum TYPE { OPEN, MORE }
    private TYPE type;

    public delegate void CallbackFunc();

    private CallbackFunc func;
    private int cost;

    public void ShowOpen(CallbackFunc _func)
    {
        type = TYPE.OPEN;

        gameObject.SetActive(true);

        func = _func;
        // Taken now: opening the row raises the price of the next one.
        cost = Const.LineOpenCost;

        descText.text = LocalizationManager.GetTermTranslation("popup_lineopen_title");
        costText.transform.parent.gameObject.SetActive(true);
        costText.text = string.Format("{0}", cost);
        oneBtnPanel.SetActive(false);
        twoBtnPanel.SetActive(true);
    }

    public void ShowMore(int count)
    {
        type = TYPE.MORE;

        gameObject.SetActive(true);

        func = null;

        descText.text = string.Format(LocalizationManager.GetTermTranslation("popup_lineopen_more"), count);
        costText.transform.parent.gameObject.SetActive(false);
        oneBtnPanel.SetActive(true);
        twoBtnPanel.SetActive(false);
    }

    public void ButtonCallback(bool isYes)
    {
        gameObject.SetActive(false);

        if (isYes && type == TYPE.OPEN)
        {
            if (SeedManager.instance.ConsumeGem(cost))
            {
                func();
            }
            else
            {
                PopupManager.instance.popupGem.MoreGem(cost);
            }
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ButtonCallback(false);
        }
    }
}
