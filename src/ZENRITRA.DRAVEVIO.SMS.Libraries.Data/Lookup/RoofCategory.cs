/*
 * Loads roof categories by integer id or by the Type enum, whose values are the table's ID values,
 * and exposes their code, description and CI abbreviation. Sorting is by Description.
 */
using System;
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
	public class RoofCategory : LookupDBAccess, IComparable, IComparable<RoofCategory>
	{
		public enum Type
		{
			/// <summary>
			/// Each value is passed as the row ID by the Type constructor, so MetalPanel loads row
			/// 3.
			/// </summary>
			Membrane = 1,
			SteepRoofNonMetal = 2,
			MetalPanel = 3
		}
		private const string TABLE = "RoofCategory";
		private const string ID_COL = "ID";
		protected override string IdColumnName => ID_COL;
		protected override string TableName => TABLE;
		public int ID => Convert.ToInt32(base[ID_COL]);
		public string Code => Convert.ToString(base["Code"]);
		public string Description => Convert.ToString(base["Description"]);
		public string CIAbbreviation => Convert.ToString(base["CIAbbrev"]);
		public int CompareTo(object obj)
		{
			var result = 0;
			if (obj is RoofCategory)
			{
				// Non-RoofCategory arguments, null included, compare as equal; otherwise the order
				// is a culture-aware string comparison of descriptions.
				result = Description.CompareTo(((RoofCategory) obj).Description);
			}
			return result;
		}

		public int CompareTo(RoofCategory other)
		{
			return Description.CompareTo(other.Description);
		}

		/// <summary>
		/// Returns whatever PM.GetObject returns; unlike ROOFER_Code.GetByID, there is no
		/// placeholder in place of a missing row.
		/// </summary>
		public static RoofCategory GetByID(DataAccess.IPersistenceManager PM, int nID)
		{
			var category = new RoofCategory(nID);
			return PM.GetObject(ref category);
		}
		public static RoofCategory GetByID(DataAccess.IPersistenceManager PM, Type eID)
		{
			var category = new RoofCategory(eID);
			return PM.GetObject(ref category);
		}
		public RoofCategory()
		{
		}
		public RoofCategory(int nID) : base(nID, TABLE)
		{
		}
		public RoofCategory(Type eID) : base(Convert.ToInt32(eID), TABLE)
		{
		}
	}
}
