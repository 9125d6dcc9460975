/*
 * Tells the player how far they are from unlocking the pub, and Escape hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class PopupPubLock : MonoBehaviour 
{
    public Text descText;

    public void Show()
    {
        gameObject.SetActive(true);
        
        // Shows 9 minus AreaManager's openArea value, e.g. an openArea of 6 shows 3.
        descText.text = string.Format(LocalizationManager.GetTermTranslation("popup_gotopub_desc1"), 9 - AreaManager.instance.openArea);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            gameObject.SetActive(false);
        }    
    }
}
