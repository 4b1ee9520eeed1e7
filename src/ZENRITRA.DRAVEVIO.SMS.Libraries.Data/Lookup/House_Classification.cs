/*
 * Reads a row of RO_House_Classification by integer key, exposes its ID and description, and
 * orders instances alphabetically by description.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
	public class House_Classification : LookupDBAccess, IComparable
	{
		public House_Classification()
		{
		}

		/// <summary>
		/// The "House_Classification" type name passed with the ID goes unchanged to
		/// LookupDBAccess.
		/// </summary>
		public House_Classification(int iID) : base(iID, "House_Classification")
		{
		}

		protected override string IdColumnName
		{
			get
			{
				return House_Classification.ID_COL;
			}
		}

		protected override string TableName
		{
			get
			{
				return House_Classification.TABLE;
			}
		}

		public string Description
		{
			get
			{
				return Conversions.ToString(base.get_CellValue("HOUSE_CLASS_DESC"));
			}
		}

		public int ID
		{
			get
			{
				return Conversions.ToInteger(base.get_CellValue(House_Classification.ID_COL));
			}
		}

		/// <summary>
		/// string.Compare sorts in a culture-aware way, with null descriptions first. Comparing
		/// against any other type returns 0, so that object counts as equal.
		/// </summary>
		public int CompareTo(object obj)
		{
			int result = default(int);
			House_Classification house_Classification;
			if (obj is House_Classification)
			{
				house_Classification = (House_Classification)obj;
				result = string.Compare(this.Description, house_Classification.Description);
			}
			return result;
		}

		private const string TABLE = "RO_House_Classification";

		private const string ID_COL = "HOUSE_CLASS_ID";
	}
}
