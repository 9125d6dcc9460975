using System;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

[Serializable]
public class BonusData
{
	[SerializeField]
	private List<Bonus> bonuses;
	public Deliver deliver;


	public BonusData()
	{
		bonuses = new List<Bonus>();
		// List index equals the enum's int value, which Get relies on.
		foreach (Enums.Bonus bonus in Enum.GetValues(typeof(Enums.Bonus)))
			bonuses.Add(new Bonus(bonus));

		deliver = new Deliver();
		deliver.timer = Const.BonusInterval;
	}


	public Bonus Get(Enums.Bonus type)
	{
		return bonuses[(int)type];
	}


	public List<Bonus> Filter(Predicate<Bonus> condition)
	{
		return bonuses.FindAll(condition);
	}


	[Serializable]
	public class Deliver
	{
		public Enums.Bonus type;
		public bool isActive;
		public float timer;
		public int areaIdx;
	}


	[Serializable]
	public class Bonus
	{
		public static class TYPE
		{
			public const Enums.Bonus FREE_SEED = Enums.Bonus.FREE_SEED;
		}

		public Enums.Bonus type;
		public int price;
		public float effect;
		public float duration;
		public float timer;


		public Bonus(Enums.Bonus _type)
		{
			type = _type;
			// Price in gems (0: handed out free by the courier, not sold), effect as a multiplier
			// and duration in seconds (0: paid out at once).
			switch (type)
			{
				case Enums.Bonus.PLAYER_PRODUCT:
					price = 0;
					effect = 2f;
					duration = 60f;
					break;
				case Enums.Bonus.CHEEZE_PRODUCT:
					price = 10;
					effect = 2f;
					duration = 1800f;
					break;
				case Enums.Bonus.CHEEZE_STACK:
					price = 10;
					effect = 1f;
					duration = 3600f;
					break;
				case Enums.Bonus.AUTO_PRODUCT:
					price = 0;
					effect = 1f;
					duration = 30f;
					break;
				case Enums.Bonus.FREE_SEED:
					price = 10;
					effect = 1f;
					duration = 0f;
					break;
			}
		}


		public bool IsFree()
		{
			return price == 0;
		}


		public bool IsActive()
		{
			return timer > 0f;
		}


		/// <summary>
		/// Bought in the shop: FREE_SEED pays the summed level-up cost of the filled plots times
		/// effect; the others start their timer.
		/// </summary>
		public void BuyBonus()
		{
			if (type == TYPE.FREE_SEED)
			{
				Unit sum = Unit.zero;
				foreach (Area area in AreaManager.instance.GetList())
				{
					if (area.IsEmpty()) break;
					sum += area.LevelUpCost();
				}
				SeedManager.instance.RewardSeed(sum * effect);
			}
			else
			{
				timer = duration;
			}
		}


		/// <summary>
		/// Collected from the courier: starts the timer and ends the delivery.
		/// </summary>
		public void RewardBonus()
		{
			timer = duration;

			Deliver deliver = DataManager.instance.bonus.deliver;
			deliver.isActive = false;
			Cheeze cheeze = AreaManager.instance.GetArea(deliver.areaIdx).cheeze;
			cheeze.haveQuest = false;
			cheeze.SetAnimation();
		}


		public string GetTitle()
		{
			return LocalizationManager.GetTermTranslation($"bonus_{((int)type):D3}_title");
		}


		/// <summary>
		/// {0} is the effect, {1} the duration in minutes.
		/// </summary>
		public string GetEffect()
		{
			return string.Format(LocalizationManager.GetTermTranslation($"bonus_{((int)type):D3}_effect"), effect, duration / 60f);
		}
	}
}
