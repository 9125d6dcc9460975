using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The whole saved game, kept as one JSON string in PlayerPrefs.
/// </summary>
[Serializable]
public class DataManager
{
	private const string SaveKey = "DataManager";
	private static DataManager _instance;

	/// <summary>
	/// Loaded on first access: the saved game, or a new one when nothing is saved yet.
	/// </summary>
	public static DataManager instance
	{
		get
		{
			if (_instance == null)
			{
				string json = PlayerPrefs.GetString(SaveKey, string.Empty);
				_instance = string.IsNullOrEmpty(json) ? new DataManager() : JsonUtility.FromJson<DataManager>(json);
			}
			return _instance;
		}
	}

	public AreaSaveData area = new AreaSaveData();
	/// <summary>
	/// Entry i belongs to creature i.
	/// </summary>
	public List<CheezeData> cheeze;
	public CurrencyData currency = new CurrencyData();
	public BasketData basket = new BasketData(1);
	public QuestData quest = new QuestData();
	public BonusData bonus = new BonusData();
	public AchievementData achievement = new AchievementData();
	public ArtifactData artifact = new ArtifactData();
	public ItemData item = new ItemData();
	public AdventureData adventure = new AdventureData();
	/// <summary>
	/// UTC ticks of the last Save; JsonUtility cannot write a DateTime.
	/// </summary>
	[SerializeField]
	private long timeTicks;


	public DataManager()
	{
		cheeze = new List<CheezeData>();
		for (int i = 0; i < Const.CheezeMax; i++)
			cheeze.Add(new CheezeData());
	}


	public DateTime time
	{
		get { return new DateTime(timeTicks, DateTimeKind.Utc); }
	}


	public void Save()
	{
		timeTicks = DateTime.UtcNow.Ticks;
		PlayerPrefs.SetString(SaveKey, JsonUtility.ToJson(this));
		PlayerPrefs.Save();
	}


	/// <summary>
	/// True when the cloud copy should replace this one: it has more plots filled, or as many and
	/// a later save.
	/// </summary>
	public bool Compare(DataManager other)
	{
		if (other.area.openArea != area.openArea)
			return other.area.openArea > area.openArea;
		return other.timeTicks > timeTicks;
	}
}
