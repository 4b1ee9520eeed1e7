/*
 * Read-only view of an RO_PaintSubstrate row with an integer key and a description. GetByID
 * creates an instance holding only the key, asks the persistence manager to fill it and returns
 * whatever that call gives back.
 */
using Microsoft.VisualBasic.CompilerServices;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
	public class PaintSubstrate : LookupDBAccess
	{
		private const string TABLE = "RO_PaintSubstrate";
		private const string ID_COL = "Substrate_ID";
		
		public PaintSubstrate()
		{
		}
		public PaintSubstrate(int nID) : base(nID, "PaintSubstrate")
		{
		}
		
		public static PaintSubstrate GetByID(IPersistenceManager PM, int nID)
		{
			PaintSubstrate obj = new PaintSubstrate(nID);
			return PM.GetObject<PaintSubstrate>(ref obj);
		}
		
		protected override string IdColumnName {
			get { return ID_COL; }
		}
		protected override string TableName {
			get { return TABLE; }
		}
		
		public string Description {
			get { return Conversions.ToString(this["Substrate_Desc"]); }
		}
		/// <summary>
		/// A null key reads as 0 under Conversions.ToInteger.
		/// </summary>
		public int ID {
			get { return Conversions.ToInteger(this[ID_COL]); }
		}
	}
}
