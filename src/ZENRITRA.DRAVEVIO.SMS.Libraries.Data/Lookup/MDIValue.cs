/*
 * Maps one MDIValue row, keyed by a GUID column named ID, with read-write properties for an owner
 * flag, two question texts and a numeric value. All access goes through the base class indexer by
 * column name, and each getter converts the stored cell to the property type.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
	public class MDIValue : LookupDBAccess
	{
		private const string TABLE = "MDIValue";
		private const string ID_COL = "ID";
		
		public MDIValue()
		{
		}
		
		public MDIValue(int iID) : base(iID, "MDIValue")
		{
		}
		
		protected override string IdColumnName {
			get { return ID_COL; }
		}
		protected override string TableName {
			get { return TABLE; }
		}
		
		public Guid ID {
			// A null key cell gives Guid.Empty; otherwise the stored value is turned into text and
			// parsed back into a Guid.
			get { return this[ID_COL] == null ? new Guid() : new Guid(Conversions.ToString(this[ID_COL])); }
		}
		private string IDString {
			// The setter stores the Guid object itself, not its string form as IssueType does; the
			// getter turns whatever is stored back into text, or null when the cell is null.
			set { this[ID_COL] = new Guid(value); }
			get { return Convert.ToString(this[ID_COL] == null ? null : this[ID_COL].ToString()); }
		}
		public bool Owner {
			set { this["MDI_Owner"] = value; }
			get { return Conversions.ToBoolean(this["MDI_Owner"]); }
		}
		public string Question1 {
			set { this["MDI_Q1"] = value; }
			get { return Conversions.ToString(this["MDI_Q1"]); }
		}
		public string Question2 {
			set { this["MDI_Q2"] = value; }
			get { return Conversions.ToString(this["MDI_Q2"]); }
		}
		public double Value {
			set { this["MDI_Value"] = value; }
			get { return Conversions.ToDouble(this["MDI_Value"]); }
		}
	}
}
