using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;


/// <summary>
/// 아이템 정보 저장 클래스.
/// </summary>
[System.Serializable]
public class ItemData
{
	/// <summary>
	/// One Item per index from 0 to Const.CheezeMax - 1; chzIdx outside that range throws in Add
	/// and Has.
	/// </summary>
	[SerializeField]
	private List<Item> items;


	public ItemData()
	{
		items = new List<Item>();
		for (int i = 0; i < Const.CheezeMax; i++)
			items.Add(new Item());
	}


	/// <summary>
	/// 장착하고 있는 아이템을 추가한다.
	/// </summary>
	public void Add(int chzIdx, Enums.ItemPart part, Enums.ItemCode code)
	{
		items[chzIdx].Add(part, code);
	}


	/// <summary>
	/// 해당 치즈가 아이템을 착용중이면 true를 반환한다.
	/// </summary>
	public bool Has(int chzIdx, Enums.ItemPart part, Enums.ItemCode code)
	{
		return items[chzIdx].Has(part, code);
	}


	/// <summary>
	/// 구글 스프레드 시트에서 해당 부위, 코드에 해당하는 ItemData를 찾는다.
	/// </summary>
	private static Google2u.ItemDataRow GetItemRow(Enums.ItemPart part, Enums.ItemCode code)
	{
		// Key is the lower-cased part name and the code padded to three digits, so a code of 7 on
		// a part named Hat gives "hat_007".
		string key = $"{part.ToString().ToLower()}_{(int)code:D3}";
		return Google2u.ItemData.Instance.GetRow(key);
	}


	/// <summary>
	/// 아이템이 유니크 조건을 만족하면 true를 반환한다.
	/// </summary>
	public static bool IsUnique(Enums.ItemPart part, Enums.ItemCode code)
	{
		var data = GetItemRow(part, code);
		return data._IsUnique;
	}


	/// <summary>
	/// 아이템 가격에 해당하는 정수를 반환한다.
	/// </summary>
	public static int Price(Enums.ItemPart part, Enums.ItemCode code)
	{
		var data = GetItemRow(part, code);
		return data._Price;
	}


	/// <summary>
	/// 해당 아이템이 프리미엄 조건을 만족하면 true를 반환한다.
	/// </summary>
	public static bool IsPremium(Enums.ItemPart part, Enums.ItemCode code)
	{
		var data = GetItemRow(part, code);
		return data._IsPremium;
	}


	/// <summary>
	/// 직렬화 가능한 아이템 장식 클래스.
	/// </summary>
	[System.Serializable]
	private class Item : ISerializationCallbackReceiver
	{
		[SerializeField]
		private string serialized;
		/// <summary>
		/// Not serialized by Unity directly; it is rebuilt from the JSON string in
		/// OnAfterDeserialize.
		/// </summary>
		private Dictionary<Enums.ItemPart, Dictionary<Enums.ItemCode, bool>> dict;


		public Item()
		{
			dict = new Dictionary<Enums.ItemPart, Dictionary<Enums.ItemCode, bool>>();
		}


		/// <summary>
		/// 아이템을 추가한다.
		/// </summary>
		public void Add(Enums.ItemPart part, Enums.ItemCode code)
		{
			if (!dict.ContainsKey(part))
			{
				var partDict = new Dictionary<Enums.ItemCode, bool>();
				dict.Add(part, partDict);
			}
			// Adding the same part and code twice just sets the flag to true again.
			dict[part][code] = true;
		}


		/// <summary>
		/// 아이템이 장착되어 있는지 확인한다.
		/// </summary>
		public bool Has(Enums.ItemPart part, Enums.ItemCode code)
		{
			if (!dict.ContainsKey(part))
				return false;

			if (!dict[part].ContainsKey(code))
				return false;

			// A stored false means the item is recorded but not worn.
			return dict[part][code];
		}


		/// <summary>
		/// 직렬화 가능한 자료구조로부터 딕셔너리를 생성한다.
		/// </summary>
		public void OnAfterDeserialize()
		{
			// This runs into the dict built by the constructor, so a part name repeated in the
			// JSON throws on Add.
			var serializedDict = (Dictionary<string, object>)MiniJSON.Json.Deserialize(serialized);
			foreach (var partName in serializedDict.Keys)
			{
				// Parsing ignores case; a name matching no enum member throws.
				var itemPart = ParseEnum<Enums.ItemPart>(partName);
				dict.Add(itemPart, new Dictionary<Enums.ItemCode, bool>());

				var partItems = (Dictionary<string, object>)serializedDict[partName];
				foreach (var codeName in partItems.Keys)
				{
					var itemCode = ParseEnum<Enums.ItemCode>(codeName);
					// The value is read through ToString, so it must print as "True" or "False".
					var isEquip = bool.Parse(partItems[codeName].ToString());
					dict[itemPart][itemCode] = isEquip;
				}
			}
		}


		/// <summary>
		/// 딕셔너리로부터 직렬화 가능한 자료구조를 생성한다.
		/// </summary>
		public void OnBeforeSerialize()
		{
			// Enum keys are written by MiniJSON, and they must come back as names ParseEnum
			// accepts.
			serialized = MiniJSON.Json.Serialize(dict);
		}


		/// <summary>
		/// 문자열로 된 이넘을 파싱합니다.
		/// </summary>
		public T ParseEnum<T>(string value)
		{
			return (T)System.Enum.Parse(typeof(T), value, true);
		}
	}
}
