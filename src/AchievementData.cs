using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AchievementData
{
	[SerializeField]
	private List<Achievement> achievements;


	public AchievementData()
	{
		achievements = new List<Achievement>();
		// List index equals the enum's int value, which Get relies on.
		foreach (Enums.Achievement achievement in Enum.GetValues(typeof(Enums.Achievement)))
			achievements.Add(new Achievement(achievement));
	}


	public Achievement Get(Enums.Achievement type)
	{
		return achievements[(int)type];
	}


	[Serializable]
	public class Achievement
	{
		public Enums.Achievement type;
		public Unit goal;
		public Unit value;
		public bool badge;


		public Achievement(Enums.Achievement _type)
		{
			type = _type;
			value = Unit.zero;
			// Counts of events, or seeds for the *_PRODUCT and ADV_SEED kinds.
			switch (type)
			{
				case Enums.Achievement.CHZ_COUNT:
					goal = Unit.Parse(9);
					break;
				case Enums.Achievement.CHZ_PRODUCT:
					goal = Unit.Parse(1e6);
					break;
				case Enums.Achievement.CHZ_FORK:
					goal = Unit.Parse(100);
					break;
				case Enums.Achievement.CHZ_CARE:
					goal = Unit.Parse(10);
					break;
				case Enums.Achievement.CHZ_ADVENTURE:
					goal = Unit.Parse(10);
					break;
				case Enums.Achievement.TAP_COUNT:
					goal = Unit.Parse(1000);
					break;
				case Enums.Achievement.TAP_PRODUCT:
					goal = Unit.Parse(1e5);
					break;
				case Enums.Achievement.QUEST_COUNT:
					goal = Unit.Parse(10);
					break;
				case Enums.Achievement.ADV_ITEM:
					goal = Unit.Parse(5);
					break;
				case Enums.Achievement.ADV_SEED:
					goal = Unit.Parse(1e5);
					break;
			}
		}


		/// <summary>
		/// Adds progress; reaching the goal raises the badge once. The platform is told on every
		/// call (GameService unlocks by the open plots for CHZ_COUNT).
		/// </summary>
		public void Doing(Unit amount)
		{
			bool reached = value >= goal;
			value += amount;
			if (!reached && value >= goal)
				badge = true;

			GameService.Achievement(type);
		}
	}
}
