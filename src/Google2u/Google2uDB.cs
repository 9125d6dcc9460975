/*
 * Holds two fixed tables of item data as in-memory singletons, each built from string cells on
 * first use. Each table class pairs a rowIds enum with a Rows list filled in the same order, so a
 * row is found by casting its enum value to a list index, or by first parsing an enum name from a
 * string. Row classes parse their cells into typed fields in the constructor and expose them again
 * as strings by column index or column name. Reordering the enum, the rowNames array or the
 * constructor's Add calls on their own breaks the lookup.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Google2u
{
	/// <summary>
	/// One row of ItemData with typed fields. The first constructor argument is not stored, so a
	/// row does not know its own name.
	/// </summary>
	[Serializable]
	public class ItemDataRow : IGoogle2uRow 
	{
		public bool _IsPremium;
		public bool _IsUnique;
		public int _Price;
		public int _Bonus;
		/// <summary>
		/// Each cell is parsed on its own. A cell that fails to parse leaves its field at the
		/// default false or 0 and only logs an error, so bad text never makes construction throw.
		/// Boolean.TryParse ignores case, which is why the "TRUE"/"FALSE" cells in the table parse.
		/// </summary>
		public ItemDataRow(string __ID, string __IsPremium, string __IsUnique, string __Price, string __Bonus)
		{
			bool tempBool;
			if (Boolean.TryParse(__IsPremium, out tempBool))
			{
				this._IsPremium = tempBool;
			}
			else
			{
				Debug.LogError("Failed To Convert _IsPremium string: " + __IsPremium + " to bool");
			}
			bool tempBool2;
			if (Boolean.TryParse(__IsUnique, out tempBool2))
			{
				this._IsUnique = tempBool2;
			}
			else
			{
				Debug.LogError("Failed To Convert _IsUnique string: " + __IsUnique + " to bool");
			}
			int tempInt;
			// NumberStyles.Any with the invariant culture accepts signs, surrounding whitespace,
			// thousands separators and a decimal point. For example, "1,500" parses to 1500 and
			// "40.0" to 40, but "1.5" fails because the fraction is nonzero.
			if (int.TryParse(__Price, NumberStyles.Any, CultureInfo.InvariantCulture, out tempInt))
			{
				this._Price = tempInt;
			}
			else
			{
				Debug.LogError("Failed To Convert _Price string: " + __Price + " to int");
			}
			int tempInt2;
			if (int.TryParse(__Bonus, NumberStyles.Any, CultureInfo.InvariantCulture, out tempInt2))
			{
				this._Bonus = tempInt2;
			}
			else
			{
				Debug.LogError("Failed To Convert _Bonus string: " + __Bonus + " to int");
			}
		}

		/// <summary>
		/// Column count for the indexer: indexes 0 to 3 map to IsPremium, IsUnique, Price and
		/// Bonus, in that order.
		/// </summary>
		public int Length { get { return 4; } }
		public string this[int i] { get { return this.GetStringDataByIndex(i); } }

		/// <summary>
		/// Any index outside 0 to 3 falls through the switch and yields an empty string instead of
		/// throwing. Booleans come back as "True"/"False", not the "TRUE"/"FALSE" spelling used to
		/// build them.
		/// </summary>
		public string GetStringDataByIndex(int index) { 
			string tempString = string.Empty; 
			switch (index) 
			{ 
			case 0 : tempString = this._IsPremium.ToString(); break; 
			case 1 : tempString = this._IsUnique.ToString(); break; 
			case 2 : tempString = this._Price.ToString(); break; 
			case 3 : tempString = this._Bonus.ToString(); break; 
			} 
			return tempString; 
		}
		
		/// <summary>
		/// Matching is exact and case-sensitive. An unknown name, including "ID", returns an empty
		/// string.
		/// </summary>
		public string GetStringData(string colID) { 
			string tempString = string.Empty; 
			switch (colID) 
			{ 
			case "IsPremium" : tempString = this._IsPremium.ToString(); break; 
			case "IsUnique" : tempString = this._IsUnique.ToString(); break; 
			case "Price" : tempString = this._Price.ToString(); break; 
			case "Bonus" : tempString = this._Bonus.ToString(); break; 
			} 
			return tempString; 
		}
		
		/// <summary>
		/// For costume_001 this gives "{IsPremium : False} {IsUnique : True} {Price : 0} {Bonus :
		/// 0} ", with a trailing space.
		/// </summary>
		public override string ToString()
		{
			string toStringReturn = string.Empty;
			toStringReturn += ("{IsPremium : " + this._IsPremium.ToString() +"} ");
			toStringReturn += ("{IsUnique : " + this._IsUnique.ToString() +"} ");
			toStringReturn += ("{Price : " + this._Price.ToString() +"} ");
			toStringReturn += ("{Bonus : " + this._Bonus.ToString() +"} ");
			return toStringReturn;
		}
	}

	/// <summary>
	/// Singleton table of 21 item rows, reached only through Instance.
	/// </summary>
	public sealed class ItemData : IGoogle2uDB
	{
		/// <summary>
		/// Member order is the row index: costume_001 is 0 and house_004 is 20, matching the order
		/// of the Add calls in the constructor.
		/// </summary>
		public enum rowIds
		{
			costume_001,
			costume_002,
			costume_003,
			costume_004,
			costume_005,
			nametag_001,
			nametag_002,
			nametag_003,
			nametag_004,
			floor_001,
			floor_002,
			floor_003,
			floor_004,
			deco_001,
			deco_002,
			deco_003,
			deco_004,
			house_001,
			house_002,
			house_003,
			house_004
		}
		
		/// <summary>
		/// The same names in the same order as rowIds, held as plain strings.
		/// </summary>
		public string[] rowNames = {"costume_001","costume_002","costume_003","costume_004","costume_005","nametag_001","nametag_002","nametag_003","nametag_004","floor_001","floor_002","floor_003","floor_004","deco_001","deco_002","deco_003","deco_004","house_001","house_002","house_003","house_004"};
		public List<ItemDataRow> Rows = new List<ItemDataRow>();

		/// <summary>
		/// Private, so the only instance comes from the nested holder. Rows are added in rowIds
		/// order; for example, nametag_001 (enum value 5) is the sixth Add.
		/// </summary>
		private ItemData()
		{
			this.Rows.Add (new ItemDataRow("costume_001","FALSE","TRUE","0","0"));
			this.Rows.Add (new ItemDataRow("costume_002","FALSE","FALSE","50","20"));
			this.Rows.Add (new ItemDataRow("costume_003","FALSE","FALSE","50","20"));
			this.Rows.Add (new ItemDataRow("costume_004","TRUE","FALSE","40","25"));
			this.Rows.Add (new ItemDataRow("costume_005","FALSE","TRUE","150","30"));
			this.Rows.Add (new ItemDataRow("nametag_001","FALSE","TRUE","0","10"));
			this.Rows.Add (new ItemDataRow("nametag_002","FALSE","FALSE","50","15"));
			this.Rows.Add (new ItemDataRow("nametag_003","FALSE","FALSE","50","15"));
			this.Rows.Add (new ItemDataRow("nametag_004","TRUE","FALSE","40","20"));
			this.Rows.Add (new ItemDataRow("floor_001","FALSE","TRUE","0","10"));
			this.Rows.Add (new ItemDataRow("floor_002","FALSE","FALSE","50","15"));
			this.Rows.Add (new ItemDataRow("floor_003","FALSE","FALSE","50","15"));
			this.Rows.Add (new ItemDataRow("floor_004","TRUE","FALSE","40","20"));
			this.Rows.Add (new ItemDataRow("deco_001","FALSE","TRUE","0","10"));
			this.Rows.Add (new ItemDataRow("deco_002","FALSE","FALSE","50","15"));
			this.Rows.Add (new ItemDataRow("deco_003","FALSE","FALSE","50","15"));
			this.Rows.Add (new ItemDataRow("deco_004","TRUE","FALSE","40","20"));
			this.Rows.Add (new ItemDataRow("house_001","FALSE","TRUE","0","10"));
			this.Rows.Add (new ItemDataRow("house_002","FALSE","FALSE","50","15"));
			this.Rows.Add (new ItemDataRow("house_003","FALSE","FALSE","50","15"));
			this.Rows.Add (new ItemDataRow("house_004","TRUE","FALSE","40","20"));
		}

		/// <summary>
		/// The explicit static constructor keeps the runtime from initializing the instance early,
		/// so the table is built on the first access to Instance. The runtime runs type
		/// initialization once, even across threads.
		/// </summary>
		private class NestedItemData  
		{  
			static NestedItemData() {}  
			internal static readonly ItemData instance = new ItemData();  
		}
		
		public static ItemData Instance
		{  
			get{  
				return NestedItemData.instance;  
			}
		}
		
		/// <summary>
		/// Enum.Parse is case-sensitive, so "Costume_001" does not match. Any ArgumentException is
		/// logged and yields null. That includes a null name (ArgumentNullException) and an
		/// out-of-range list index (ArgumentOutOfRangeException), such as from a numeric string
		/// like "99", which Enum.Parse accepts.
		/// </summary>
		public IGoogle2uRow GetGenRow(string in_RowString)
		{
			ItemDataRow returnRow = null;
			try { returnRow = Rows[(int) Enum.Parse(typeof (ItemData.rowIds), (in_RowString))]; }
			catch (System.ArgumentException) { Debug.LogError(in_RowString + " is not a member of the rowIds enumeration."); }
			return returnRow;
		}
		
		/// <summary>
		/// Casts the enum to its index. For example, floor_002 is 10 and returns the row built from
		/// ("FALSE","FALSE","50","15"). The row comes back as IGoogle2uRow; GetRow returns the same
		/// row typed as ItemDataRow.
		/// </summary>
		public IGoogle2uRow GetGenRow(rowIds in_RowID)
		{
			ItemDataRow returnRow = null;
			try { returnRow = Rows[(int) in_RowID]; }
			catch (System.Collections.Generic.KeyNotFoundException keyEx) { Debug.LogError(in_RowID + " not found: " + keyEx.Message); }
			return returnRow;
		}
		
		public ItemDataRow GetRow(ItemData.rowIds in_RowID)
		{
			ItemDataRow returnRow = null;
			try { returnRow = Rows[(int) in_RowID]; }
			catch (System.Collections.Generic.KeyNotFoundException keyEx) { Debug.LogError(in_RowID + " not found: " + keyEx.Message); }
			return returnRow;
		}
		
		/// <summary>
		/// Same name lookup as GetGenRow(string), but typed as ItemDataRow.
		/// </summary>
		public ItemDataRow GetRow(string in_RowString)
		{
			ItemDataRow returnRow = null;
			try { returnRow = Rows[(int) Enum.Parse(typeof (ItemData.rowIds), (in_RowString))]; }
			catch (System.ArgumentException) { Debug.LogError(in_RowString + " is not a member of the rowIds enumeration."); }
			return returnRow;
		}
	}

	/// <summary>
	/// One-column row holding an integer DecoOrder. The first constructor argument is not stored.
	/// </summary>
	[Serializable]
	public class ItemDecoOrderRow : IGoogle2uRow 
	{
		public int _DecoOrder;
		/// <summary>
		/// An unparseable value leaves _DecoOrder at 0 and only logs an error. Negative values such
		/// as "-7" parse, because NumberStyles.Any allows a leading sign.
		/// </summary>
		public ItemDecoOrderRow(string __G2U_ID, string __DecoOrder)
		{
			int tempInt;
			if (int.TryParse(__DecoOrder, NumberStyles.Any, CultureInfo.InvariantCulture, out tempInt))
			{
				this._DecoOrder = tempInt;
			}
			else
			{
				Debug.LogError("Failed To Convert _DecoOrder string: " + __DecoOrder + " to int");
			}
		}

		public int Length { get { return 1; } }
		public string this[int i] { get { return this.GetStringDataByIndex(i); } }

		/// <summary>
		/// Only index 0 returns data, matching a Length of 1. Any other index gives an empty
		/// string.
		/// </summary>
		public string GetStringDataByIndex(int index) { 
			string tempString = string.Empty; 
			switch (index) 
			{ 
			case 0 : tempString = this._DecoOrder.ToString(); break; 
			} 
			return tempString; 
		}
		
		public string GetStringData(string colID) { 
			string tempString = string.Empty; 
			switch (colID) 
			{ 
			case "DecoOrder" : tempString = this._DecoOrder.ToString(); break; 
			} 
			return tempString; 
		}
		
		public override string ToString()
		{
			string toStringReturn = string.Empty;
			toStringReturn += ("{DecoOrder : " + this._DecoOrder.ToString() +"} ");
			return toStringReturn;
		}
	}

	/// <summary>
	/// Singleton table of 42 rows keyed by rowIds, with the same layout and lookup rules as
	/// ItemData.
	/// </summary>
	public sealed class ItemDecoOrder : IGoogle2uDB
	{
		/// <summary>
		/// The three deco_ members sit between chz_021_deco_001 and chz_022_deco_001, at indexes 21
		/// to 23. So chz_022_deco_001 is index 24, not 21.
		/// </summary>
		public enum rowIds
		{
			chz_001_deco_001,
			chz_002_deco_001,
			chz_003_deco_001,
			chz_004_deco_001,
			chz_005_deco_001,
			chz_006_deco_001,
			chz_007_deco_001,
			chz_008_deco_001,
			chz_009_deco_001,
			chz_010_deco_001,
			chz_011_deco_001,
			chz_012_deco_001,
			chz_013_deco_001,
			chz_014_deco_001,
			chz_015_deco_001,
			chz_016_deco_001,
			chz_017_deco_001,
			chz_018_deco_001,
			chz_019_deco_001,
			chz_020_deco_001,
			chz_021_deco_001,
			deco_002,
			deco_003,
			deco_004,
			chz_022_deco_001,
			chz_023_deco_001,
			chz_024_deco_001,
			chz_025_deco_001,
			chz_026_deco_001,
			chz_027_deco_001,
			chz_028_deco_001,
			chz_029_deco_001,
			chz_030_deco_001,
			chz_031_deco_001,
			chz_032_deco_001,
			chz_033_deco_001,
			chz_034_deco_001,
			chz_035_deco_001,
			chz_036_deco_001,
			chz_037_deco_001,
			chz_038_deco_001,
			chz_039_deco_001
		}
		
		public string[] rowNames = {"chz_001_deco_001","chz_002_deco_001","chz_003_deco_001","chz_004_deco_001","chz_005_deco_001","chz_006_deco_001","chz_007_deco_001","chz_008_deco_001","chz_009_deco_001","chz_010_deco_001","chz_011_deco_001","chz_012_deco_001","chz_013_deco_001","chz_014_deco_001","chz_015_deco_001","chz_016_deco_001","chz_017_deco_001","chz_018_deco_001","chz_019_deco_001","chz_020_deco_001","chz_021_deco_001","deco_002","deco_003","deco_004","chz_022_deco_001","chz_023_deco_001","chz_024_deco_001","chz_025_deco_001","chz_026_deco_001","chz_027_deco_001","chz_028_deco_001","chz_029_deco_001","chz_030_deco_001","chz_031_deco_001","chz_032_deco_001","chz_033_deco_001","chz_034_deco_001","chz_035_deco_001","chz_036_deco_001","chz_037_deco_001","chz_038_deco_001","chz_039_deco_001"};
		public List<ItemDecoOrderRow> Rows = new List<ItemDecoOrderRow>();

		/// <summary>
		/// Add order must mirror rowIds. For example, chz_009_deco_001 is index 8 and gets -7, and
		/// deco_003 is index 22 and gets 1.
		/// </summary>
		private ItemDecoOrder()
		{
			this.Rows.Add (new ItemDecoOrderRow("chz_001_deco_001","-1"));
			this.Rows.Add (new ItemDecoOrderRow("chz_002_deco_001","-1"));
			this.Rows.Add (new ItemDecoOrderRow("chz_003_deco_001","-1"));
			this.Rows.Add (new ItemDecoOrderRow("chz_004_deco_001","-1"));
			this.Rows.Add (new ItemDecoOrderRow("chz_005_deco_001","-1"));
			this.Rows.Add (new ItemDecoOrderRow("chz_006_deco_001","-1"));
			this.Rows.Add (new ItemDecoOrderRow("chz_007_deco_001","-1"));
			this.Rows.Add (new ItemDecoOrderRow("chz_008_deco_001","-1"));
			this.Rows.Add (new ItemDecoOrderRow("chz_009_deco_001","-7"));
			this.Rows.Add (new ItemDecoOrderRow("chz_010_deco_001","-1"));
			this.Rows.Add (new ItemDecoOrderRow("chz_011_deco_001","-1"));
			this.Rows.Add (new ItemDecoOrderRow("chz_012_deco_001","-1"));
			this.Rows.Add (new ItemDecoOrderRow("chz_013_deco_001","-1"));
			this.Rows.Add (new ItemDecoOrderRow("chz_014_deco_001","-3"));
			this.Rows.Add (new ItemDecoOrderRow("chz_015_deco_001","-1"));
			this.Rows.Add (new ItemDecoOrderRow("chz_016_deco_001","-1"));
			this.Rows.Add (new ItemDecoOrderRow("chz_017_deco_001","-1"));
			this.Rows.Add (new ItemDecoOrderRow("chz_018_deco_001","-3"));
			this.Rows.Add (new ItemDecoOrderRow("chz_019_deco_001","1"));
			this.Rows.Add (new ItemDecoOrderRow("chz_020_deco_001","1"));
			this.Rows.Add (new ItemDecoOrderRow("chz_021_deco_001","1"));
			this.Rows.Add (new ItemDecoOrderRow("deco_002","-1"));
			this.Rows.Add (new ItemDecoOrderRow("deco_003","1"));
			this.Rows.Add (new ItemDecoOrderRow("deco_004","-1"));
			this.Rows.Add (new ItemDecoOrderRow("chz_022_deco_001","-1"));
			this.Rows.Add (new ItemDecoOrderRow("chz_023_deco_001","-3"));
			this.Rows.Add (new ItemDecoOrderRow("chz_024_deco_001","-1"));
			this.Rows.Add (new ItemDecoOrderRow("chz_025_deco_001","-1"));
			this.Rows.Add (new ItemDecoOrderRow("chz_026_deco_001","-1"));
			this.Rows.Add (new ItemDecoOrderRow("chz_027_deco_001","-3"));
			this.Rows.Add (new ItemDecoOrderRow("chz_028_deco_001","-3"));
			this.Rows.Add (new ItemDecoOrderRow("chz_029_deco_001","1"));
			this.Rows.Add (new ItemDecoOrderRow("chz_030_deco_001","-1"));
			this.Rows.Add (new ItemDecoOrderRow("chz_031_deco_001","-1"));
			this.Rows.Add (new ItemDecoOrderRow("chz_032_deco_001","-1"));
			this.Rows.Add (new ItemDecoOrderRow("chz_033_deco_001","-1"));
			this.Rows.Add (new ItemDecoOrderRow("chz_034_deco_001","-3"));
			this.Rows.Add (new ItemDecoOrderRow("chz_035_deco_001","-1"));
			this.Rows.Add (new ItemDecoOrderRow("chz_036_deco_001","-1"));
			this.Rows.Add (new ItemDecoOrderRow("chz_037_deco_001","-1"));
			this.Rows.Add (new ItemDecoOrderRow("chz_038_deco_001","-1"));
			this.Rows.Add (new ItemDecoOrderRow("chz_039_deco_001","-1"));
		}

		/// <summary>
		/// Same lazy holder as NestedItemData: the table is built once, on the first read of
		/// Instance.
		/// </summary>
		private class NestedItemDecoOrder  
		{  
			static NestedItemDecoOrder() {}  
			internal static readonly ItemDecoOrder instance = new ItemDecoOrder();  
		}
		
		public static ItemDecoOrder Instance
		{  
			get{  
				return NestedItemDecoOrder.instance;  
			}
		}
		
		/// <summary>
		/// Parses the name into rowIds and indexes Rows with it. A name that fails to parse is
		/// logged and returns null.
		/// </summary>
		public IGoogle2uRow GetGenRow(string in_RowString)
		{
			ItemDecoOrderRow returnRow = null;
			try { returnRow = Rows[(int) Enum.Parse(typeof (ItemDecoOrder.rowIds), (in_RowString))]; }
			catch (System.ArgumentException) { Debug.LogError(in_RowString + " is not a member of the rowIds enumeration."); }
			return returnRow;
		}
		
		public IGoogle2uRow GetGenRow(rowIds in_RowID)
		{
			ItemDecoOrderRow returnRow = null;
			try { returnRow = Rows[(int) in_RowID]; }
			catch (System.Collections.Generic.KeyNotFoundException keyEx) { Debug.LogError(in_RowID + " not found: " + keyEx.Message); }
			return returnRow;
		}
		
		/// <summary>
		/// For example, chz_014_deco_001 (index 13) returns the row with DecoOrder -3.
		/// </summary>
		public ItemDecoOrderRow GetRow(ItemDecoOrder.rowIds in_RowID)
		{
			ItemDecoOrderRow returnRow = null;
			try { returnRow = Rows[(int) in_RowID]; }
			catch (System.Collections.Generic.KeyNotFoundException keyEx) { Debug.LogError(in_RowID + " not found: " + keyEx.Message); }
			return returnRow;
		}
		
		public ItemDecoOrderRow GetRow(string in_RowString)
		{
			ItemDecoOrderRow returnRow = null;
			try { returnRow = Rows[(int) Enum.Parse(typeof (ItemDecoOrder.rowIds), (in_RowString))]; }
			catch (System.ArgumentException) { Debug.LogError(in_RowString + " is not a member of the rowIds enumeration."); }
			return returnRow;
		}
	}
}
