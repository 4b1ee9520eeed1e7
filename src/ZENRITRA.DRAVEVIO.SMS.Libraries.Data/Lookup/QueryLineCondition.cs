/*
 * Holds one QueryLineCondition row with an integer key: a description, an operator string and five
 * flags, all read and written through the base class indexer. Each flag reads as false when its
 * column is null, and the text properties return whatever the column holds.
 */
using Microsoft.VisualBasic.CompilerServices;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
	public class QueryLineCondition : LookupDBAccess
	{
		private const string TABLE = "QueryLineCondition";
		private const string ID_COL = "QueryLineConditionId";
		
		public QueryLineCondition()
		{
		}
		
		public QueryLineCondition(int iID) : base(iID, "QueryLineCondition")
		{
		}
		
		protected override string IdColumnName {
			get { return ID_COL; }
		}
		protected override string TableName {
			get { return TABLE; }
		}
		
		/// <summary>
		/// The key has no setter here, so it can only come from the row itself.
		/// </summary>
		public int ID {
			get { return Conversions.ToInteger(this[ID_COL]); }
		}
		
		public bool Average {
			set { this["Average"] = value; }
			get { return Conversions.ToBoolean(this["Average"]); }
		}
		public string Description {
			set { this["Description"] = value; }
			get { return Conversions.ToString(this["Description"]); }
		}
		public bool IsPartOf {
			set { this["IsPartOf"] = value; }
			get { return Conversions.ToBoolean(this["IsPartOf"]); }
		}
		public bool Maximum {
			set { this["Maximum"] = value; }
			get { return Conversions.ToBoolean(this["Maximum"]); }
		}
		public bool Minimum {
			set { this["Minimum"] = value; }
			get { return Conversions.ToBoolean(this["Minimum"]); }
		}
		/// <summary>
		/// The operator is stored and returned as free text, with no check of its value.
		/// </summary>
		public string Operator {
			set { this["Operator"] = value; }
			get { return Conversions.ToString(this["Operator"]); }
		}
		public bool QueryLookup {
			set { this["QueryLookup"] = value; }
			get { return Conversions.ToBoolean(this["QueryLookup"]); }
		}
	}
}
