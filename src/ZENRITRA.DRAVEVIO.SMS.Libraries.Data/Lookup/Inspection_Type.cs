/*
 * Gives a serializable, read-only view of a row in RO_Inspection_Type with an integer ID and
 * description, ordered by description. The nested InspType enum names inspection kinds numbered
 * from 1.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
	[Serializable]
	public class Inspection_Type : LookupDBAccess, IComparable
	{
		/// <summary>
		/// The values run from DistressSurvey = 1 through PMInspection = 5. No member maps to 0, so
		/// default(InspType) is unnamed.
		/// </summary>
		public enum InspType
		{
			DistressSurvey = 1,
			DirectRating,
			DistressWithQuantity,
			RooferInspection,
			PMInspection
		}

		public Inspection_Type()
		{
		}

		public Inspection_Type(Guid gID) : base(gID, "Inspection_Type")
		{
		}

		protected override string IdColumnName
		{
			get
			{
				return Inspection_Type.ID_COL;
			}
		}

		protected override string TableName
		{
			get
			{
				return Inspection_Type.TABLE;
			}
		}

		public int ID
		{
			get
			{
				return Conversions.ToInteger(base.get_CellValue(Inspection_Type.ID_COL));
			}
		}

		public string Description
		{
			get
			{
				return Conversions.ToString(base.get_CellValue("Inspection_Type_Description"));
			}
		}

		/// <summary>
		/// This method is virtual, so a subclass can change the ordering. Other types compare as
		/// equal (0).
		/// </summary>
		public virtual int CompareTo(object oObject)
		{
			int result = default(int);
			if (oObject is Inspection_Type)
			{
				Inspection_Type inspection_Type = (Inspection_Type)oObject;
				result = string.Compare(this.Description, inspection_Type.Description);
			}
			return result;
		}

		private const string TABLE = "RO_Inspection_Type";

		private const string ID_COL = "Inspection_Type_ID";
	}
}
