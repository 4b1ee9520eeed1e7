/*
 * Wraps a row of the ImportType table, keyed by a Guid in ImportID, with settable name,
 * description, branch and information text. Each property is a thin pass-through to one cell of
 * the row.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Runtime.CompilerServices;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
	public class ImportType : LookupDBAccess
	{
		public ImportType()
		{
		}

		public ImportType(Guid gID) : base(gID, "ImportType")
		{
		}

		protected override string IdColumnName
		{
			get
			{
				return ImportType.ID_COL;
			}
		}

		protected override string TableName
		{
			get
			{
				return ImportType.TABLE;
			}
		}

		public Guid ID
		{
			get
			{
				object cellValue = base.get_CellValue(ImportType.ID_COL);
				Guid result;
				// A null cell maps to Guid.Empty; a non-Guid value fails the unbox with
				// InvalidCastException.
				if (cellValue == null)
				{
					result = default(Guid);
				}
				else
				{
					result = (Guid)cellValue;
				}
				return result;
			}
		}

		/// <summary>
		/// Holds the private text form of the key. The getter returns the Guid's string or null,
		/// and the setter parses with new Guid, so malformed text throws FormatException.
		/// </summary>
		private string IDString
		{
			get
			{
				return Conversions.ToString(RuntimeHelpers.GetObjectValue(Interaction.IIf(Microsoft.VisualBasic.Information.IsNothing(RuntimeHelpers.GetObjectValue(base.get_CellValue(ImportType.ID_COL))), null, base.get_CellValue(ImportType.ID_COL).ToString())));
			}
			set
			{
				base.set_CellValue(ImportType.ID_COL, new Guid(value));
			}
		}

		public string Name
		{
			get
			{
				return Conversions.ToString(base.get_CellValue("ImportName"));
			}
			set
			{
				base.set_CellValue("ImportName", value);
			}
		}

		public string Description
		{
			get
			{
				return Conversions.ToString(base.get_CellValue("ImportDesc"));
			}
			set
			{
				base.set_CellValue("ImportDesc", value);
			}
		}

		public string Branch
		{
			get
			{
				return Conversions.ToString(base.get_CellValue("Branch"));
			}
			set
			{
				base.set_CellValue("Branch", value);
			}
		}

		/// <summary>
		/// This property is named Information but stored in ImportInfo. Inside this class the name
		/// hides the VisualBasic Information module, which is why IDString qualifies that module in
		/// full.
		/// </summary>
		public string Information
		{
			get
			{
				return Conversions.ToString(base.get_CellValue("ImportInfo"));
			}
			set
			{
				base.set_CellValue("ImportInfo", value);
			}
		}

		private const string TABLE = "ImportType";

		private const string ID_COL = "ImportID";
	}
}
