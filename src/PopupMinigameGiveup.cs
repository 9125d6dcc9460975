/*
 * A single confirm popup serves two messages, giving up and claiming a clear reward. Each Show
 * call stores its own callback.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class PopupMinigameGiveup : MonoBehaviour
{
    public delegate void CallbackFunc();
    protected CallbackFunc func;
    public Text descText;

    public void ShowGiveUp(CallbackFunc _func)
    {
        gameObject.SetActive(true);

        descText.text = LocalizationManager.GetTermTranslation("pub_giveup_desc");
        func = _func;
    }

    public void ShowGetReward(CallbackFunc _func)
    {
        gameObject.SetActive(true);

        descText.text = LocalizationManager.GetTermTranslation("pub_giveup_descClear");
        func = _func;
    }

    public void GiveUp()
    {
        gameObject.SetActive(false);
        // The popup hides first, then runs whichever callback the last Show call stored.
        func();
    }
}
