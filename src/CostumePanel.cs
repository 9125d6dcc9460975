using System;
using UnityEngine;

/// <summary>
/// The pub's costume shop for the creature shown in UIController.pubArea. One tab per part; each
/// row is one item of the part, as listed in the item sheet.
/// </summary>
public class CostumePanel : MonoBehaviour
{
	public CostumeItem[] items;
	public string part = "costume";

	void OnEnable()
	{
		ChangeArea();
	}

	public void ChangePart(string _part)
	{
		part = _part;
		ChangeArea();
	}

	/// <summary>
	/// Rebuilds the rows: icons and names of unique items depend on the creature.
	/// </summary>
	public void ChangeArea()
	{
		int n = 0;
		foreach (Enums.ItemCode code in Enum.GetValues(typeof(Enums.ItemCode)))
		{
			// Parts have different item counts (costume_005 exists, nametag_005 does not).
			if (Array.IndexOf(Google2u.ItemData.Instance.rowNames, string.Format("{0}_{1:D3}", part, (int)code)) < 0)
			{
				continue;
			}

			items[n].gameObject.SetActive(true);
			items[n].SetItem(part, (int)code);
			items[n].itemIcon.sprite = items[n].GetItemImage();
			n++;
		}
		for (; n < items.Length; n++)
		{
			items[n].gameObject.SetActive(false);
		}

		Validate();
	}

	public void Validate()
	{
		for (int i = 0; i < items.Length; i++)
		{
			if (items[i].gameObject.activeSelf)
			{
				items[i].Validate();
			}
		}
	}
}
