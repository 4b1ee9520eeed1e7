/*
 * Read-only ReferenceLevel row, keyed by an integer column named ID, with a description. GetByID
 * loads one through the persistence manager.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
	public class ReferenceLevel : LookupDBAccess
	{
		private const string TABLE = "ReferenceLevel";
		private const string ID_COL = "ID";

		public ReferenceLevel()
		{
		}
		public ReferenceLevel(int nID) : base(nID, "ReferenceLevel")
		{
		}

		public static ReferenceLevel GetByID(IPersistenceManager PM, int nID)
		{
			ReferenceLevel obj = new ReferenceLevel(nID);
			return PM.GetObject<ReferenceLevel>(ref obj);
		}

		protected override string IdColumnName
		{
			get { return ID_COL; }
		}
		protected override string TableName
		{
			get { return TABLE; }
		}

		public int ID
		{
			get { return Conversions.ToInteger(this[ID_COL]); }
		}
		public string Description
		{
			get { return Conversions.ToString(this["Description"]); }
		}

		/// <summary>
		/// Numbered from 1 to 7, while ReportLevel.Level starts at 0. Nothing here converts between
		/// a row ID and this enum.
		/// </summary>
		public enum Level
		{
			Organization = 1,
			Site = 2,
			Facility = 3,
			BuildingSystem = 4,
			SystemComponent = 5,
			ComponentSection = 6,
			RoofSection = 7,
		}
	}
}
