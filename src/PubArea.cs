/*
 * Shows one area's character in a UI panel with its name tag, house, floor and animated
 * decoration, along with a speech bubble that fades in and out. SetArea moves the panel from the
 * previous area to a new one. It puts the old character back on the "Cheeze" layer at height 0,
 * raises the new one onto the "UI" layer and applies each of its items through SetItem. SetItem
 * records each index in equipItem and updates the matching renderer. OnDisable reapplies the
 * character's items and, like SetArea, hides the extras while the character is on adventure.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class PubArea : MonoBehaviour
{
    public Text nameText;
    public CanvasGroup talkGroup;
    public Text talkText;
    public RectTransform talkTail;
    float talkTimer;

    public SpriteRenderer nameTag;
    public SpriteRenderer house;
    public SpriteRenderer floor;
    public SkeletonAnimation deco;

    public Area area;
    /// <summary>
    /// Last index applied for each item key ("costume", "nametag", "house", "floor", "deco");
    /// SetItem creates the dictionary on first use.
    /// </summary>
    public Dictionary<string, int> equipItem;

    public CostumePanel costumePanel;

    void Update()
    {
        talkTimer -= Time.deltaTime;
        if (talkTimer > 0)
        {
            if (talkGroup.alpha < 1.0f)
                talkGroup.alpha += Time.deltaTime * 5;

            // The tail follows the character horizontally: a character local x of 0.5 puts the
            // tail at x 100 inside the bubble.
            talkTail.anchoredPosition = new Vector2(area.cheeze.localTransform.localPosition.x * 200, talkTail.anchoredPosition.y);
        }

        else if (talkGroup.alpha > 0.0f)
        {
            talkGroup.alpha -= Time.deltaTime * 5;
            if (talkGroup.alpha <= 0.0f)
            {
                // Once fully transparent the bubble object is deactivated, and the alpha check
                // above stops further decrements.
                talkGroup.gameObject.SetActive(false);
            }
        }
    }

    private void OnDisable()
    {
        if (area != null)
        {
            // Reapplies the character's stored items so equipItem and every renderer match the
            // character's own values when the panel goes away.
            SetItem("costume", area.cheeze.costume);
            SetItem("nametag", area.cheeze.nametag);
            SetItem("floor", area.cheeze.floor);
            SetItem("deco", area.cheeze.deco);
            SetItem("house", area.cheeze.house);
        }

        // A character on adventure shows none of the pub extras, overriding the SetActive calls
        // SetItem has just made.
        if (area != null && area.cheeze.status == Cheeze.STATUS_TYPE.ADVENTURE)
        {
            nameTag.gameObject.SetActive(false);
            nameText.gameObject.SetActive(false);
            house.gameObject.SetActive(false);
            floor.gameObject.SetActive(false);
            deco.gameObject.SetActive(false);
        }
    }

    public void SetArea(Area _area)
    {
        // Undoes the previous area's presentation before switching: its costume is restored
        // through the area itself, and its character returns to the "Cheeze" sorting layer with y
        // set back to 0.
        if (area != null)
        {
            area.SetItem("costume", area.cheeze.costume);
            area.cheeze.GetComponent<Renderer>().sortingLayerName = "Cheeze";
            area.cheeze.localTransform.localPosition = new Vector3(area.cheeze.localTransform.localPosition.x, 0, 0);
        }

        area = _area;
        area.cheeze.GetComponent<Renderer>().sortingLayerName = "UI";

        // Lifts the character by 0.25 while it is shown here; the branch above lowers it again on
        // the next switch.
        area.cheeze.localTransform.localPosition = new Vector3(area.cheeze.localTransform.localPosition.x, .25f, 0.0f);
        nameText.text = area.cheeze.GetName();

        SetItem("costume", area.cheeze.costume);
        SetItem("nametag", area.cheeze.nametag);
        SetItem("house", area.cheeze.house);
        SetItem("floor", area.cheeze.floor);
        SetItem("deco", area.cheeze.deco);

        // The costume panel is refreshed only while it is open, so it lists the newly selected
        // character's items.
        if (costumePanel.isActiveAndEnabled)
        {
            costumePanel.ChangeArea();
        }


        if (area.cheeze.status == Cheeze.STATUS_TYPE.ADVENTURE)
        {
            nameTag.gameObject.SetActive(false);
            nameText.gameObject.SetActive(false);
            house.gameObject.SetActive(false);
            floor.gameObject.SetActive(false);
            deco.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Stores the index under the item key, then applies it. An index of 0 hides the nametag, house
    /// and floor renderers. Keys other than the five handled here are stored but change nothing
    /// visible.
    /// </summary>
    public void SetItem(string item, int index)
    {
        if (equipItem == null)
        {
            equipItem = new Dictionary<string, int>();
        }
        if (equipItem.ContainsKey(item) == false)
        {
            equipItem.Add(item, index);
        }
        equipItem[item] = index;

        if (item.Equals("costume"))
        {
            // Costume names are zero-padded to three digits, so index 7 requests "costume_007".
            area.cheeze.SetCostume(string.Format("costume_{0:D3}", index));
        }

        else if (item.Equals("nametag"))
        {
            nameTag.gameObject.SetActive(index > 0);
            // The name text is shown exactly when the tag sprite is.
            nameText.gameObject.SetActive(nameTag.gameObject.activeSelf);
            nameTag.sprite = area.GetItemSprite(item, index);
        }

        else if (item.Equals("house"))
        {
            house.gameObject.SetActive(index > 0);
            house.sprite = area.GetItemSprite(item, index);
        }

        else if (item.Equals("floor"))
        {
            floor.gameObject.SetActive(index > 0);
            floor.sprite = area.GetItemSprite(item, index);
        }

        else if (item.Equals("deco"))
        {
            
            // The deco object stays active even for index 0; clearing its skeleton data below is
            // what removes the old decoration.
            deco.gameObject.SetActive(true);
            if (index > 0)
            {
                Google2u.ItemDecoOrderRow row = null;
                // Index 1 is the character's own decoration: both its order row and its skeleton
                // are looked up by the character's object name. Every higher index uses shared
                // "deco_NNN" assets under chz_default.
                if (index == 1)
                {
                    row = Google2u.ItemDecoOrder.Instance.GetRow($"{area.cheeze.name}_deco_{index:D3}");
                    deco.skeletonDataAsset = Resources.Load<SkeletonDataAsset>($"{area.cheeze.name}/{area.cheeze.name}_deco_SkeletonData");
                }
            
                else
                {
                    row = Google2u.ItemDecoOrder.Instance.GetRow($"deco_{index:D3}");
                    deco.skeletonDataAsset = Resources.Load<SkeletonDataAsset>($"chz_default/item_{index:D3}/deco_{index:D3}_SkeletonData");
                }
                

                deco.Initialize(true);
                deco.state.SetAnimation(0, $"deco_{index:D3}", true);
                deco.GetComponent<Renderer>().sortingLayerName = "UI";
                // The decoration is layered relative to the character: an order value of 2 with
                // the character at sorting order 10 gives 12, drawing it in front.
                deco.GetComponent<Renderer>().sortingOrder = row._DecoOrder + area.cheeze.GetComponent<Renderer>().sortingOrder;
            }
            
            else
            {
                // Reinitializing with no skeleton data drops the previously loaded decoration.
                deco.skeletonDataAsset = null;
                deco.Initialize(true);
            }
            
        }
    }
}
