/*
 * Maps one row of the issue type table, keyed by a GUID column, and exposes its key and name. The
 * key is held as text in the row, so reads parse it back into a Guid and writes pass it through
 * Guid first.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Runtime.CompilerServices;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
	public class IssueType : LookupDBAccess
	{
		public IssueType()
		{
		}

		public IssueType(Guid gID) : base(gID, "Cost_MOA")
		{
		}

		protected override string IdColumnName
		{
			get
			{
				return IssueType.ID_COL;
			}
		}

		protected override string TableName
		{
			get
			{
				return IssueType.TABLE;
			}
		}

		public Guid ID
		{
			get
			{
				// A null key cell yields Guid.Empty instead of an exception; any non-null cell
				// must hold text that Guid can parse.
				return (base.get_CellValue(IssueType.ID_COL) == null) ? default(Guid) : new Guid(Conversions.ToString(base.get_CellValue(IssueType.ID_COL)));
			}
		}

		private string IDString
		{
			get
			{
				return Conversions.ToString(RuntimeHelpers.GetObjectValue(Interaction.IIf(Information.IsNothing(RuntimeHelpers.GetObjectValue(base.get_CellValue(IssueType.ID_COL))), null, base.get_CellValue(IssueType.ID_COL))));
			}
			set
			{
				// Parsing and then formatting means the value must be a valid GUID string, and it
				// is stored in the standard hyphenated form.
				base.set_CellValue(IssueType.ID_COL, new Guid(value).ToString());
			}
		}

		public string Name
		{
			get
			{
				return Conversions.ToString(base.get_CellValue("Name"));
			}
			set
			{
				base.set_CellValue("Name", value);
			}
		}

		private const string TABLE = "IssueType";

		private const string ID_COL = "ITUniqueID";
	}
}
