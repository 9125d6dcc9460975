using System;

/// <summary>
/// Item ownership and sheet data by part name ("costume", "nametag", "house", "floor", "deco") and
/// item number, over the saved ItemData.
/// </summary>
public class ItemManager
{
	private static ItemManager _instance;

	public static ItemManager instance
	{
		get
		{
			if (_instance == null)
				_instance = new ItemManager();
			return _instance;
		}
	}


	/// <summary>
	/// Records the item as owned by the creature; any payment is the caller's.
	/// </summary>
	public void BuyItem(int chzIndex, string part, int code)
	{
		DataManager.instance.item.Add(chzIndex, Part(part), (Enums.ItemCode)code);
	}


	public bool HasItem(int chzIndex, string part, int code)
	{
		return DataManager.instance.item.Has(chzIndex, Part(part), (Enums.ItemCode)code);
	}


	public bool IsPremium(string part, int code)
	{
		return ItemData.IsPremium(Part(part), (Enums.ItemCode)code);
	}


	public bool IsUnique(string part, int code)
	{
		return ItemData.IsUnique(Part(part), (Enums.ItemCode)code);
	}


	public int ItemPrice(string part, int code)
	{
		return ItemData.Price(Part(part), (Enums.ItemCode)code);
	}


	private static Enums.ItemPart Part(string part)
	{
		return (Enums.ItemPart)Enum.Parse(typeof(Enums.ItemPart), part, true);
	}
}
