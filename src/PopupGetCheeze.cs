/*
 * Drives the area-opening and cheeze-naming popup as a small state machine over one big panel and
 * one small panel. ShowOpenArea, ShowGetCheeze and ShowChangeName activate the object, set the
 * fields that later states read (cost or openedArea) and enter a state. SetState fills the texts
 * and panels for that state. ButtonCallback then either moves to another state or closes. Naming
 * runs NAMED, then CHECK to confirm, and CANCEL to confirm giving up. Update keeps the buy button
 * in step with the seed balance and maps Escape onto ButtonCallback for the current state.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using Spine.Unity;
using DarkTonic.MasterAudio;

public class PopupGetCheeze : MonoBehaviour 
{
    public GameObject bigPanel;
	public Text titleText;

	public GameObject beforePanel;
    public Text bigCostText;
    public Text bigBeforeDescText;
    
    public GameObject afterPanel;
	public Text bigAfterDescText;
	public Button bigPButton;
	
    public GameObject smallPanel;
	public GameObject inputPanel;
	public InputField inputField;
	public Text smallInputDescText;
	public GameObject informPanel;
    public Text smallInformDescText;
    public Text smallPText;
    public Text smallNText;
    
    public SkeletonAnimation cheezeView;
    public GameObject shareUI;
    public GameObject shareShot;

    enum POPUP_GETCHEEZE
    {
        OPEN,
        GET,
        NAMED,
        CHECK,
        CANCEL
    }

    /// <summary>
    /// Seed price of the next area, set by ShowOpenArea and read only in the OPEN state.
    /// </summary>
    Unit cost;
    /// <summary>
    /// Area whose cheeze is being shown or named; GET, CHECK and the confirm step all read its
    /// cheeze, so it must be set before those states are entered.
    /// </summary>
    [HideInInspector]
    public Area openedArea;
    POPUP_GETCHEEZE state;
    
    private void Update()
    {
        // Runs every frame. The buy button is disabled and the cost turns red only in OPEN while
        // seeds are below cost; every other state re-enables it, so the check never blocks naming.
        if (state == POPUP_GETCHEEZE.OPEN && DataManager.instance.currency.Seed < cost)
        {
            bigPButton.interactable = false;
            bigCostText.color = Const.RedColor;
        }
        else
        {
            bigPButton.interactable = true;
            bigCostText.color = Color.white;
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape closes with OK only in GET. In NAMED and CHECK it goes to CANCEL and NAMED,
            // and in CANCEL it returns to NAMED, so repeated Escape presses alternate between
            // CANCEL and NAMED instead of closing.
            switch (state)
            {
                case POPUP_GETCHEEZE.OPEN:
                    ButtonCallback(false);
                    break;
                case POPUP_GETCHEEZE.GET:
                    ButtonCallback(true);
                    break;
                case POPUP_GETCHEEZE.NAMED:
                    ButtonCallback(false);
                    break;
                case POPUP_GETCHEEZE.CHECK:
                    ButtonCallback(false);
                    break;
                case POPUP_GETCHEEZE.CANCEL:
                    ButtonCallback(false);
                    break;
            }
        }
    }

    private void SetState(POPUP_GETCHEEZE _state)
    {
        state = _state;
        switch (state)
        {
            case POPUP_GETCHEEZE.OPEN:
                bigPanel.SetActive(true);

                beforePanel.SetActive(true);
				afterPanel.SetActive(false);

                smallPanel.SetActive(false);
                
                titleText.text = LocalizationManager.GetTermTranslation("popup_callchz_title");
                
                bigCostText.gameObject.SetActive(true);
                bigCostText.text = cost.ToUnitString();
                bigBeforeDescText.text = LocalizationManager.GetTermTranslation("popup_callchz_description");

    			// The preview uses the chz_000 skeleton tinted black, so before purchase the
    			// cheeze shows as a dark figure; GET later swaps in the real skeleton and sets
    			// white.
    			cheezeView.skeletonDataAsset = Resources.Load<SkeletonDataAsset>("chz_000/chz_000_SkeletonData");
   				cheezeView.Initialize(true);
                cheezeView.skeleton.SetColor(Color.black);

                break;

            case POPUP_GETCHEEZE.GET:
                bigPanel.SetActive(true);

                beforePanel.SetActive(false);
				afterPanel.SetActive(true);

                smallPanel.SetActive(false);
                
                bigCostText.gameObject.SetActive(true);
                titleText.text = string.Format(LocalizationManager.GetTermTranslation("popup_getchz_title"), openedArea.cheeze.GetName());
                // The description term is built from the cheeze's name, e.g. a cheeze named
                // chz_005 reads the term chz_005_afterdescription.
                bigAfterDescText.text = LocalizationManager.GetTermTranslation(openedArea.cheeze.name + "_afterdescription");

                cheezeView.skeleton.SetColor(Color.white);
                cheezeView.skeletonDataAsset = openedArea.cheeze.spine.skeletonDataAsset;
                cheezeView.Initialize(true);

                break;

            case POPUP_GETCHEEZE.NAMED:
                bigPanel.SetActive(false);
                smallPanel.SetActive(true);
                
                inputPanel.gameObject.SetActive(true);
                informPanel.gameObject.SetActive(false);
                
                inputField.gameObject.SetActive(true);
                // Entering NAMED always clears the field, so coming back from CHECK or CANCEL
                // discards the name typed before.
                inputField.text = string.Empty;

                smallInputDescText.text = LocalizationManager.GetTermTranslation("popup_rename_title");

                smallPText.text = LocalizationManager.GetTermTranslation("popup_btn_ok");
                smallNText.text = LocalizationManager.GetTermTranslation("popup_btn_cancel");
                break;

            case POPUP_GETCHEEZE.CHECK:
                bigPanel.SetActive(false);
                smallPanel.SetActive(true);

                inputPanel.gameObject.SetActive(false);
                informPanel.gameObject.SetActive(true);

                inputField.gameObject.SetActive(false);

                smallInformDescText.color = Color.black;
                // The field is hidden here but keeps its text, so the confirmation shows the old
                // name and the name typed in NAMED.
                smallInformDescText.text = string.Format(LocalizationManager.GetTermTranslation("popup_renamefix_title"), openedArea.cheeze.GetName(), inputField.text);
                smallPText.text = LocalizationManager.GetTermTranslation("popup_btn_yes");
                smallNText.text = LocalizationManager.GetTermTranslation("popup_btn_no");
                break;

            case POPUP_GETCHEEZE.CANCEL:
                bigPanel.SetActive(false);
                smallPanel.SetActive(true);
                
                inputPanel.gameObject.SetActive(false);
                informPanel.gameObject.SetActive(true);

                inputField.gameObject.SetActive(false);

                smallInformDescText.color = Color.black;
                smallInformDescText.text = LocalizationManager.GetTermTranslation("popup_renamegiveup_title");
                smallPText.text = LocalizationManager.GetTermTranslation("popup_btn_yes");
                smallNText.text = LocalizationManager.GetTermTranslation("popup_btn_no");
                break;
        }
    }

	public void ButtonCallback(bool isOK)
	{
        switch (state)
        {
            case POPUP_GETCHEEZE.OPEN:
                // Because of the short-circuit, seeds are spent only on OK. If ConsumeSeed
                // refuses, the popup closes without opening an area or saving.
                if (isOK && SeedManager.instance.ConsumeSeed(cost))
                {
                    MasterAudio.PlaySoundAndForget("celebrate");
                    
                    // OpenArea's result supplies the cheeze index, and that cheeze's name is
                    // passed to the area-opening tutorial before the game is saved.
                    Cheeze c = CheezeManager.instance.GetCheeze(AreaManager.instance.OpenArea().chzIndex);
                    TutorialManager.instance.ShowOpenArea(c.GetName());

                    GameController.instance.SaveData();
                }
                gameObject.SetActive(false);
                break;

            case POPUP_GETCHEEZE.GET:
                if (isOK) CloseGetCheeze();
                else SetState(POPUP_GETCHEEZE.NAMED);
                break;

            case POPUP_GETCHEEZE.NAMED:
                if (isOK)
                {
                    // An empty name or one with a space stays in NAMED and shows the red error
                    // line in the inform panel beside the input panel. A later SetState resets
                    // that text colour to black.
                    if (inputField.text.Length == 0 || inputField.text.Contains(" "))
                    {
                        informPanel.gameObject.SetActive(true);
                        smallInformDescText.color = Const.RedColor;
                        smallInformDescText.text = LocalizationManager.GetTermTranslation("popup_rename_error");
                    }
                    else
                    {
                        SetState(POPUP_GETCHEEZE.CHECK);
                    }
                }
                else SetState(POPUP_GETCHEEZE.CANCEL);
                break;

            case POPUP_GETCHEEZE.CHECK:
                if (isOK)
                {
                    // The new name is written to the cheeze and copied to the area's label from
                    // GetName, so the label shows whatever GetName returns after the change.
                    openedArea.cheeze.SetName(inputField.text);
    				openedArea.nameText.text = openedArea.cheeze.GetName();
    				CloseGetCheeze();
				}
				else SetState(POPUP_GETCHEEZE.NAMED);
				break;

			case POPUP_GETCHEEZE.CANCEL:
				if (isOK) CloseGetCheeze();
				else SetState(POPUP_GETCHEEZE.NAMED);
				break;
        }
	}

	/// <summary>
	/// Shared close path for every naming outcome. It hides the popup and then requests the
	/// pet-mode tutorial.
	/// </summary>
	void CloseGetCheeze()
	{
        gameObject.SetActive(false);
        TutorialManager.instance.ViewTutorial(TutorialManager.TYPE.PET_MODE);
	}

	public void ShowOpenArea()
	{
        // Scans from area 0 to the first area whose IsEmpty is true. The loop has no upper bound,
        // so at least one empty area must exist.
        int index = 0;
        while(!AreaManager.instance.GetArea(index).IsEmpty())
        {
            index++;
        }
        // The price is the open cost that LevelData gives for that area at level 0, and it is
        // stored before SetState prints it.
        cost = LevelData.Instance.GetAreaData(AreaManager.instance.GetArea(index), 0).OpenCost;

		gameObject.SetActive(true);
        SetState(POPUP_GETCHEEZE.OPEN);
    }

	public void ShowGetCheeze(Area area)
	{
        gameObject.SetActive(true);

        // Each call adds one to the cheeze-count achievement, even when the same area is shown
        // again.
        DataManager.instance.achievement.Get(Enums.Achievement.CHZ_COUNT).Doing(Unit.one);

        openedArea = area;

        SetState(POPUP_GETCHEEZE.GET);
    }

	public void ShowChangeName(Area area)
	{
        gameObject.SetActive(true);

        openedArea = area;

        // Starts directly in NAMED without the GET view, but naming then follows the same CHECK
        // and CANCEL path.
        SetState(POPUP_GETCHEEZE.NAMED);
    }
	
}
