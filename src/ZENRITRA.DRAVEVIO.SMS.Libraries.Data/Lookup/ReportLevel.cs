/*
 * Read-only ReportLevel row with a code, a description and a filter column. Its Level enum numbers
 * double as row keys: the Level constructor passes the enum's number as the ID, and Precedence
 * casts the ID back.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
	public class ReportLevel : LookupDBAccess
	{
		private const string TABLE = "ReportLevel";
		private const string ID_COL = "ReportLevelID";
		
		public enum Level
		{
			Organization = 0,
			Site = 1,
			Complex = 2,
			Building = 3,
			RoofSection = 4,
			FunctionalArea = 5,
			System = 6,
			Component = 7,
			Section = 8,
			Action = 9,
		}
		
		public ReportLevel()
		{
		}
		public ReportLevel(int iID) : base(iID, "ReportLevel")
		{
		}
		/// <summary>
		/// Level.Building, for example, sets up the row whose key is 3.
		/// </summary>
		public ReportLevel(Level eLevel) : base((int)eLevel, "ReportLevel")
		{
		}
		
		protected override string IdColumnName {
			get { return ID_COL; }
		}
		protected override string TableName {
			get { return TABLE; }
		}
		
		public int ID {
			get { return Conversions.ToInteger(this[ID_COL]); }
		}
		public string Code {
			get { return Conversions.ToString(this["Code"]); }
		}
		public string Description {
			get { return Conversions.ToString(this["Description"]); }
		}
		public string FilterColumn {
			get { return Conversions.ToString(this["FilterColumn"]); }
		}
		/// <summary>
		/// An ID outside 0 to 9 still casts without an exception, giving an unnamed Level value.
		/// </summary>
		public Level Precedence {
			get { return (Level)ID; }
		}
	}
}
