/*
 * Wraps one unit-of-measure row keyed by UOM_ID, with its conversion factor and its English and
 * metric abbreviations. The nested enum names known row IDs. A unit can be loaded by its enum
 * value, and an instance maps its ID back to that value.
 */
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup {
	public class Units_Conversion : LookupDBAccess {
		/// <summary>
		/// Values are row keys with a gap between 4 and 104; an ID not listed here still casts but
		/// has no name.
		/// </summary>
		public enum UnitType {
			EA = 1,
			LinearUnits = 2,
			SquareUnits = 3,
			CM_to_IN = 4,
			SM_to_SY = 104,
			CM_to_CY = 105,
			FLT = 106,
			STP = 107,
			MBH = 108,
			TON = 109,
			AMP = 110,
			KVA = 111,
			XX = 112,
			AC = 113,
			BL = 114,
			FA = 115,
			FB = 116,
			FP = 117,
			GA = 118,
			GM = 119,
			KG = 120,
			TH = 121,
			TR = 122,
			CF = 123,
			KV = 124,
			KW = 125,
			LN = 126,
			MB = 127,
			MG = 128,
			MI = 129,
			MW = 130,
			NA = 131,
			OL = 132,
			LBS = 133,
			WATT = 134
		}

		private const string TABLE = "RO_Units_Conversion";
		private const string ID_COL = "UOM_ID";

		#region Static Methods
		/// <summary>
		/// Builds a shell keyed by the integer ID and lets the persistence manager fill it.
		/// </summary>
		public static Units_Conversion GetByID(IPersistenceManager PM, int nID) {
			Units_Conversion oUnits = new Units_Conversion(nID);
			return PM.GetObject<Units_Conversion>(ref oUnits);
		}

		/// <summary>
		/// Same as the integer overload but keyed by the enum, e.g. UnitType.SM_to_SY loads the row
		/// with key 104.
		/// </summary>
		public static Units_Conversion GetByID(IPersistenceManager PM, UnitType utUnitType) {
			Units_Conversion oUnits = new Units_Conversion(utUnitType);
			return PM.GetObject<Units_Conversion>(ref oUnits);
		}
		#endregion

		#region Constructors
		public Units_Conversion() {
		}

		public Units_Conversion(int iID) : base(iID, "Units_Conversion") {
		}
		
		public Units_Conversion(UnitType eUnit) : base((int)eUnit, "Units_Conversion") {
		}
		#endregion

		#region Properties
		protected override string IdColumnName {
			get { return ID_COL; }
		}

		protected override string TableName {
			get { return TABLE; }
		}

		public int ID {
			get { return Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(this.get_CellValue(ID_COL)); }
		}

		public UnitType UnitTypeValue {
			// A plain cast of ID, so a row whose ID is not listed in the enum yields an unnamed
			// enum value, not an error.
			get { return (UnitType)this.ID; }
		}

		public double ConversionFactor {
			// Read from UOM_CONV as a double; a cell that cannot be converted throws when read.
			get { return Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(this.get_CellValue("UOM_CONV")); }
		}

		public string EnglishUnitAbbr {
			get { return Microsoft.VisualBasic.CompilerServices.Conversions.ToString(this.get_CellValue("UOM_ENG_UNIT_ABBR")); }
		}

		public string MetricUnitAbbr {
			get { return Microsoft.VisualBasic.CompilerServices.Conversions.ToString(this.get_CellValue("UOM_MET_UNIT_ABBR")); }
		}
		#endregion

	}
}
