/*
 * Gives a read-only view of a row in RO_IFSXRef, keyed by an integer ID column, with its
 * description, CMC number, code and section type. Unlike most lookups here, it defines no sort
 * order.
 */
using Microsoft.VisualBasic.CompilerServices;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
	public class IFSXRef : LookupDBAccess
	{
		public IFSXRef()
		{
		}

		public IFSXRef(int iID) : base(iID, "IFSXRef")
		{
		}

		protected override string IdColumnName
		{
			get
			{
				return IFSXRef.ID_COL;
			}
		}

		protected override string TableName
		{
			get
			{
				return IFSXRef.TABLE;
			}
		}

		public string Description
		{
			get
			{
				return Conversions.ToString(base.get_CellValue("Description"));
			}
		}

		public int CMC
		{
			get
			{
				// CMC is converted to int, so a non-numeric cell value makes the conversion throw.
				return Conversions.ToInteger(base.get_CellValue("CMC"));
			}
		}

		public string Code
		{
			get
			{
				return Conversions.ToString(base.get_CellValue("Code"));
			}
		}

		public string SectionType
		{
			get
			{
				return Conversions.ToString(base.get_CellValue("SectionType"));
			}
		}

		private const string TABLE = "RO_IFSXRef";

		private const string ID_COL = "ID";
	}
}
