using System;

/// <summary>
/// Basket level; cost and production follow from it on every read.
/// </summary>
[Serializable]
public class BasketData
{
	public int Level;


	public BasketData(int level)
	{
		Level = level;
	}


	/// <summary>
	/// Seeds to pay for the next level.
	/// </summary>
	public Unit Cost
	{
		get { return LevelData.Instance.GetBasketData(Level).Cost; }
	}


	/// <summary>
	/// Seeds per tap.
	/// </summary>
	public Unit Production
	{
		get { return LevelData.Instance.GetBasketData(Level).Product; }
	}
}
