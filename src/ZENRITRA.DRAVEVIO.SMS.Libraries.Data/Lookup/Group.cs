/*
 * Wraps one row of the RO_Group lookup table, keyed by an integer Group_ID: the constructor passes
 * the key and the "Group" type name to LookupDBAccess, and the getters read cells by column name.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
	public class Group : LookupDBAccess, IComparable
	{
		public Group()
		{
		}

		public Group(int iID) : base(iID, "Group")
		{
		}

		protected override string IdColumnName
		{
			get
			{
				return Group.ID_COL;
			}
		}

		protected override string TableName
		{
			get
			{
				return Group.TABLE;
			}
		}

		public string Description
		{
			get
			{
				return Conversions.ToString(base.get_CellValue("Group_Description"));
			}
		}

		public int ID
		{
			get
			{
				return Conversions.ToInteger(base.get_CellValue(Group.ID_COL));
			}
		}

		/// <summary>
		/// Orders groups with Description's own CompareTo, so the ordering is culture-sensitive. An
		/// argument that is not a Group returns 0 and counts as equal.
		/// </summary>
		public int CompareTo(object obj)
		{
			int result = default(int);
			if (obj is Group)
			{
				result = this.Description.CompareTo(((Group)obj).Description);
			}
			return result;
		}

		private const string TABLE = "RO_Group";

		private const string ID_COL = "Group_ID";
	}
}
