/*
 * Shows the intro popup for a pub minigame and starts the game when the player confirms.
 * Confirming costs one ticket.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;


public class PopupMinigame : MonoBehaviour
{
    public Image titleImage;
    public Animator previewAnimator;
    public Text titleText;
    public Text descText;
    public Text descText2;
    public int index;

    public void Show(int _index)
    {
        index = _index;

        gameObject.SetActive(true);

        // Term and animation names use a two-digit index, e.g. index 3 reads pub_minigame_03_title
        // and plays minigame_03_guide.
        titleText.text = LocalizationManager.GetTermTranslation(string.Format("pub_minigame_{0:D2}_title", index));
        descText.text = LocalizationManager.GetTermTranslation(string.Format("pub_minigame_{0:D2}_desc", index));
        descText2.text = LocalizationManager.GetTermTranslation("pub_minigame_desc");
        previewAnimator.Play(string.Format("minigame_{0:D2}_guide", index));
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ButtonCallback(false);
        }	
    }

    public void ButtonCallback(bool isOk)
    {
        // A ticket is consumed only on OK. If ConsumeTicket fails, no quest progress is recorded
        // and the minigame does not start, but the popup still closes.
        if(isOk && SeedManager.instance.ConsumeTicket())
        {
            DataManager.instance.quest.Get(Enums.Quest.PUB_MINIGAME).Doing();
            MinigameController.instance.Show(index);
        }
        gameObject.SetActive(false);
    }
}
