/*
 * Holds the player's quest list and the quest offer currently shown by an area's character. Each
 * Quest keeps its own progress and active flag. Accept and GiveUp both close the offer through
 * Deliver.Finish, and GetReward restarts the offer timer. IsPossible decides whether a type can be
 * offered, using times stored in SecurePlayerPrefs and the number of open areas.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using SA.CrossPlatform.UI;

[Serializable]
public class QuestData
{
	[SerializeField]
	private List<Quest> quests;
	public Deliver deliver;


	public QuestData()
	{
		quests = new List<Quest>();
		// The constructor adds one Quest for each enum value, so Get can index the list by the
		// enum's integer value as long as those values run 0, 1, 2 and so on with no gaps.
		foreach(Enums.Quest quest in Enum.GetValues(typeof(Enums.Quest)))
			quests.Add(new Quest(quest));

		deliver = new Deliver();
		deliver.timer = Const.QuestInterval;
	}


	public Quest Get(Enums.Quest type)
	{
		return quests[(int)type];
	}


	public List<Quest> Filter(Predicate<Quest> condition)
	{
		return quests.FindAll(condition);
	}


	[Serializable]
	public class Deliver
	{
		public Enums.Quest type;
		public bool isActive;
		public float timer;
		public int areaIdx;	// 전달 완료된 퀘스트 의뢰인의 구역 인덱스.


		/// <summary>
		/// Closes the current offer: clears its active flag, restarts the timer, and clears the
		/// quest flag on the character in areaIdx so its animation updates.
		/// </summary>
		public void Finish()
		{
			isActive = false;
			timer = Const.QuestInterval;
			
			var cheeze = AreaManager.instance.GetArea(areaIdx).cheeze;
			cheeze.haveQuest = false;
			cheeze.SetAnimation();
		}
	}


	[Serializable]
	public class Quest
	{
		public Enums.Quest type;
		public int goal;
		public int rewardAmount;
		public int value;

		[SerializeField]
		private bool isActive;


		public Quest(Enums.Quest _type)
		{
			type = _type;
			// Every quest starts with a goal of 1 and a reward of 1, and only the cases below
			// change them; for example, PLAYER_PRODUCT needs 100.
			goal = 1;
			rewardAmount = 1;

			switch (type)
			{
				case Enums.Quest.PLAYER_PRODUCT:
					goal = 100;
					break;
				case Enums.Quest.SHARE_FIELD:
				case Enums.Quest.SHARE_CHEEZE:
				case Enums.Quest.SHARE_PUB:
				case Enums.Quest.PLAYER_REVIEW:
					rewardAmount = 5;
					break;
				default:
					break;
			}
		}


		public void Doing()
		{
			// Progress counts only while the quest is accepted, so work done before Accept or
			// after GetReward or GiveUp is ignored.
			if (isActive)
				++value;
		}


		public void Accept()
		{
			isActive = true;
			// The review quest counts its single step at once, so with its goal of 1 it is
			// complete as soon as it is accepted.
			if (type == Enums.Quest.PLAYER_REVIEW)
			{
				UM_ReviewController.RequestReview();
				Doing();
			}
			DataManager.instance.quest.deliver.Finish();
		}


		public void GiveUp()
		{
			isActive = false;
			DataManager.instance.quest.deliver.Finish();
		}


		public void GetReward()
		{
			isActive = false;
			// Pays rewardAmount, which is 5 for the share and review quests and 1 for the others.
			SeedManager.instance.RewardGem(rewardAmount);
			DataManager.instance.quest.deliver.timer = Const.QuestInterval;

			DataManager.instance.achievement.Get(Enums.Achievement.QUEST_COUNT).Doing(Unit.one);
		}


		public string GetTitle()
		{
			// Builds the localization key from the enum value padded to three digits; for example,
			// value 7 gives quest_007_title.
			return LocalizationManager.GetTermTranslation($"quest_{((int)type):D3}_title");
		}


		public string GetDescription()
		{
			return LocalizationManager.GetTermTranslation($"quest_{((int)type):D3}_description");
		}


		public string GetMission()
		{
			// The area is looked up from the deliver's areaIdx before the switch, even for cases
			// that don't use it, and any type not listed returns null.
			var area = AreaManager.instance.GetArea(DataManager.instance.quest.deliver.areaIdx);
			switch (type)
			{
				case Enums.Quest.PLAYER_PRODUCT:
					return string.Format(LocalizationManager.GetTermTranslation("quest_000_mission"), value.ToString("n0"), goal.ToString("n0"));
				case Enums.Quest.PLAYER_REVIEW:
					return LocalizationManager.GetTermTranslation("quest_002_mission");
				case Enums.Quest.PLAYER_REWARD:
					return string.Format(LocalizationManager.GetTermTranslation("quest_003_mission"), value.ToString("n0"), goal.ToString("n0"));

				case Enums.Quest.ADVENTURE_GET_SEED:
					return string.Format(LocalizationManager.GetTermTranslation("quest_004_mission"), area.cheeze.GetName());
				case Enums.Quest.ADVENTURE_SEND:
					return string.Format(LocalizationManager.GetTermTranslation("quest_005_mission"), area.cheeze.GetName());
				case Enums.Quest.CHEEZE_LEVELUP:
					return string.Format(LocalizationManager.GetTermTranslation("quest_010_mission"), area.cheeze.GetName());
				case Enums.Quest.SHARE_CHEEZE:
					return string.Format(LocalizationManager.GetTermTranslation("quest_014_mission"), area.cheeze.GetName());
				case Enums.Quest.SHARE_FIELD:
					return LocalizationManager.GetTermTranslation("quest_013_mission");
				case Enums.Quest.SHARE_PUB:
					return LocalizationManager.GetTermTranslation("quest_016_mission");
				case Enums.Quest.PUB_MINIGAME:
					return LocalizationManager.GetTermTranslation("quest_015_mission");

				default:
					break;
			}
			return null;
		}


		public bool IsActive()
		{
			return isActive;
		}


		public bool IsComplete()
		{
			return (value >= goal);
		}
		

		public bool IsPossible()
		{
			switch (type)
			{
				// 임시 제거.
				case Enums.Quest.REMOVED_1:
				case Enums.Quest.REMOVED_2:
				case Enums.Quest.REMOVED_3:
				case Enums.Quest.REMOVED_4:
				case Enums.Quest.REMOVED_5:
				case Enums.Quest.REMOVED_6:
				case Enums.Quest.REMOVED_7:
					return false;

				// 리뷰는 1주일이 지나야 수락가능.
				case Enums.Quest.PLAYER_REVIEW:
					// The first check stores the current time, so the review quest becomes
					// possible seven whole days later. Integer division turns 6.9 days into 6,
					// which still returns false.
					long review = 0;
					if (SecurePlayerPrefs.HasKey($"quest_{((int)type):D3}_reviewed"))
						review = SecurePlayerPrefs.GetLong($"quest_{((int)type):D3}_reviewed", 0);
					else
					{
						review = DateTime.UtcNow.Ticks;
						SecurePlayerPrefs.SetLong($"quest_{((int)type):D3}_reviewed", review);
					}

					long diffDay = (DateTime.UtcNow.Ticks - review) / TimeSpan.FromDays(1).Ticks;
					return (diffDay >= 7);

				// 공유는 18시간이 지나야 수락가능.
				case Enums.Quest.SHARE_FIELD:
					long curTicks = DateTime.UtcNow.Ticks;
					// With no stored time, the default is one day ago, so 24 hours count as passed
					// and the quest is possible.
					long shareField = SecurePlayerPrefs.GetLong($"quest_{((int)type):D3}_shareField", curTicks - TimeSpan.FromDays(1).Ticks);
					long passedTime = (curTicks - shareField) / TimeSpan.FromHours(1).Ticks;
					return (passedTime >= 18);
				case Enums.Quest.SHARE_CHEEZE:
					curTicks = DateTime.UtcNow.Ticks;
					long shareCheeze = SecurePlayerPrefs.GetLong($"quest_{((int)type):D3}_shareCheeze", curTicks - TimeSpan.FromDays(1).Ticks);
					passedTime = (curTicks - shareCheeze) / TimeSpan.FromHours(1).Ticks;
					return (passedTime >= 18);
				case Enums.Quest.SHARE_PUB:
					// Pub quests need at least 9 open areas.
					if (AreaManager.instance.openArea >= 9)
					{
						curTicks = DateTime.UtcNow.Ticks;
						long sharePub = SecurePlayerPrefs.GetLong($"quest_{((int)type):D3}_sharePub", curTicks - TimeSpan.FromDays(1).Ticks);
						passedTime = (curTicks - sharePub) / TimeSpan.FromHours(1).Ticks;
						return (passedTime >= 18);
					}
					return false;

				// 펍에서만 나오는 퀘스트.
				case Enums.Quest.PUB_MINIGAME:
					return AreaManager.instance.openArea >= 9;

				default:
					return true;
			}
		}
	}
}
