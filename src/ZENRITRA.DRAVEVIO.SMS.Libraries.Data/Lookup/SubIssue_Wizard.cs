/*
 * Read-only wizard settings row: it names the dialog page and the child inventory table, plus that
 * table's ID column and the column that links it to a sub-issue, and says whether discrete values
 * are used.
 */
using System;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
	public class SubIssue_Wizard : LookupDBAccess
	{
		private const string TABLE = "RO_SubIssue_Wizard";
		private const string ID_COL = "ID";

		protected override string IdColumnName => ID_COL;
		protected override string TableName => TABLE;
		public int ID => Convert.ToInt32(base[ID_COL]);
		public string DialogPage => Convert.ToString(base["Dialog"]);
		public string InventoryTable => Convert.ToString(base["ChildTable"]);
		public string IdColumn => Convert.ToString(base["IDColumn"]);
		public string SubIssueLinkColumn => Convert.ToString(base["SILinkColumn"]);
		/// <summary>
		/// Convert.ToBoolean gives false for a null column.
		/// </summary>
		public bool UseDiscreteValues => Convert.ToBoolean(base["UseDiscreteValues"]);

		public SubIssue_Wizard() {}
		public SubIssue_Wizard(int iID) : base(iID, "SubIssue_Wizard") {}
	}
}
