using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The one adventure: a party of up to three plots marches from obstacle to obstacle for
/// Const.AdventureTime seconds; each obstacle cleared pays its HP in seeds.
/// </summary>
[Serializable]
public class AdventureData
{
	public enum STATE
	{
		NONE, ING, END
	}

	[Serializable]
	public class Buff
	{
		public float effectTick;

		public void Active()
		{
			effectTick = BuffTime;
		}
	}

	// March to the next obstacle (MenuAdventureIng slides it in over the last 1.75 s), pause, then
	// member i strikes at battleTime = 0.3 * i + n + StrikeTime, the end of its attack window.
	const float MoveTime = 2.5f;
	const float IdleTime = 0.5f;
	const float StrikeTime = 0.467f;
	const float BuffTime = 10f;

	public STATE state;
	public List<int> areaList;
	public int stage;
	public Unit enemyHp;
	public Unit chzProduct;
	public float playTime;
	public float moveTick;
	public float idleTick;
	public float battleTime;
	public int[] chzAttack;
	public Buff[] buff;
	public int helperEvent;
	public Unit rewardSeed;
	public int rewardGem;
	public Enums.AdventureReward[] rewardItem;

	private bool isSkip;

	public LevelData.AdventureEnemyData enemyData
	{
		get { return LevelData.Instance.GetAdventureEnemyData(stage); }
	}


	public AdventureData()
	{
		state = STATE.NONE;
		areaList = new List<int>();
		stage = 1;
		enemyHp = chzProduct = rewardSeed = Unit.zero;
		chzAttack = new int[3];
		buff = new Buff[3];
		for (int i = 0; i < buff.Length; i++)
			buff[i] = new Buff();
		rewardItem = new Enums.AdventureReward[9];
	}


	public float GetCheezeHp()
	{
		return Mathf.Max(0f, Const.AdventureTime - playTime);
	}


	public void SetState(STATE _state)
	{
		state = _state;

		if (state == STATE.ING)
		{
			stage = 1;
			enemyHp = enemyData.Hp;
			chzProduct = Unit.zero;
			for (int i = 0; i < areaList.Count; i++)
				chzProduct += AreaManager.instance.GetArea(areaList[i]).GetProductAmount(0);
			playTime = battleTime = 0f;
			moveTick = MoveTime;
			idleTick = IdleTime;
			for (int i = 0; i < chzAttack.Length; i++)
				chzAttack[i] = 0;
			for (int i = 0; i < buff.Length; i++)
				buff[i].effectTick = 0f;
			// The first horn comes before 25 s; MenuAdventureIng re-arms the next one.
			helperEvent = UnityEngine.Random.Range(5, 25);
			rewardSeed = Unit.zero;
			rewardGem = 0;
			for (int i = 0; i < rewardItem.Length; i++)
				rewardItem[i] = Enums.AdventureReward.NONE;
		}
		else if (state == STATE.END)
		{
			// The party's notify turns to "adventure_clear".
			for (int i = 0; i < areaList.Count; i++)
				AreaManager.instance.GetArea(areaList[i]).cheeze.SetAnimation();
		}
	}


	/// <summary>
	/// Runs dt seconds of the adventure. A skip (time away, gem skip) plays no panel effects.
	/// </summary>
	public void Tick(float dt, bool _isSkip)
	{
		if (state != STATE.ING)
			return;
		isSkip = _isSkip;

		bool timeOut = dt >= GetCheezeHp();
		dt = Mathf.Min(dt, GetCheezeHp());
		while (dt > 0f)
		{
			float step;
			if (moveTick > 0f)
			{
				step = Mathf.Min(dt, moveTick);
				moveTick -= step;
			}
			else if (idleTick > 0f)
			{
				step = Mathf.Min(dt, idleTick);
				idleTick -= step;
			}
			else
			{
				int next = 0;
				for (int i = 1; i < areaList.Count; i++)
				{
					if (0.3f * i + chzAttack[i] < 0.3f * next + chzAttack[next])
						next = i;
				}
				float wait = Mathf.Max(0f, 0.3f * next + chzAttack[next] + StrikeTime - battleTime);
				step = Mathf.Min(dt, wait);
				battleTime += step;
				Pass(step);
				dt -= step;
				if (wait <= step)
					Strike(next);
				continue;
			}
			Pass(step);
			dt -= step;
		}

		if (timeOut)
		{
			playTime = Const.AdventureTime;
			SetState(STATE.END);
		}
	}


	public void HitEnemy(Unit damage)
	{
		enemyHp -= damage;
		if (enemyHp.isOverZero())
			return;

		rewardSeed += enemyData.Hp * DataManager.instance.artifact.Get(Enums.Artifact.ADV_REWARD_SEED).Effect;
		if (!isSkip)
			AdventureManager.instance.menuAdventure.ingPanel.EnemyClear(this);

		stage++;
		enemyHp = enemyData.Hp;
		moveTick = MoveTime;
		idleTick = IdleTime;
		battleTime = 0f;
		for (int i = 0; i < chzAttack.Length; i++)
			chzAttack[i] = 0;
	}


	private void Strike(int chzIndex)
	{
		Unit dmg = chzProduct / areaList.Count;
		// Buff 0 doubles the party's damage, as MenuAdventureIng shows it.
		if (buff[0].effectTick > 0)
			dmg *= 2;
		chzAttack[chzIndex]++;
		if (!isSkip)
			AdventureManager.instance.menuAdventure.ingPanel.EnemyHit(this, chzIndex);
		HitEnemy(dmg);
	}


	private void Pass(float dt)
	{
		playTime += dt;
		for (int i = 0; i < buff.Length; i++)
		{
			if (buff[i].effectTick > 0f)
				buff[i].effectTick = Mathf.Max(0f, buff[i].effectTick - dt);
		}
	}
}
