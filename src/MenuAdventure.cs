/*
 * Keeps one of the three adventure panels visible, or none: Reset shows the pick panel, Show hands
 * the adventure to the run or result panel, and Off hides them all.
 */
using UnityEngine;

/// <summary>
/// The adventure's three panels: pick the party, the run, the result.
/// </summary>
public class MenuAdventure : MonoBehaviour
{
    public MenuAdventurePick pickPanel;
    public MenuAdventureIng ingPanel;
    public MenuAdventureResult resultPanel;

    public void Reset()
    {
        ingPanel.gameObject.SetActive(false);
        resultPanel.gameObject.SetActive(false);
        pickPanel.gameObject.SetActive(true);
    }

    public void Show(AdventureData adventure)
    {
        pickPanel.gameObject.SetActive(false);

        // Only a finished adventure goes to the result panel; any other state, NONE included,
        // opens the run panel.
        if (adventure.state == AdventureData.STATE.END)
        {
            ingPanel.gameObject.SetActive(false);
            resultPanel.gameObject.SetActive(true);
            resultPanel.ShowAdventure(adventure);
        }
        else
        {
            resultPanel.gameObject.SetActive(false);
            ingPanel.gameObject.SetActive(true);
            ingPanel.ShowAdventure(adventure);
        }
    }

    /// <summary>
    /// All three stay hidden until the next Reset or Show.
    /// </summary>
    public void Off()
    {
        pickPanel.gameObject.SetActive(false);
        ingPanel.gameObject.SetActive(false);
        resultPanel.gameObject.SetActive(false);
    }
}
