/*
 * Exposes one MeasureDataType row, keyed by an integer MeasureDataTypeId, as a code and a name
 * that can be read or written. MeasureType.DataType loads an instance through the integer
 * constructor.
 */
using Microsoft.VisualBasic.CompilerServices;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
	public class MeasureDataType : LookupDBAccess
	{
		private const string TABLE = "MeasureDataType";
		private const string ID_COL = "MeasureDataTypeId";
		
		public MeasureDataType()
		{
		}
		
		public MeasureDataType(int iID) : base(iID, "MeasureDataType")
		{
		}
		
		protected override string IdColumnName {
			get { return ID_COL; }
		}
		protected override string TableName {
			get { return TABLE; }
		}
		
		public string DataTypeCode {
			set { this["DataTypeCode"] = value; }
			get { return Conversions.ToString(this["DataTypeCode"]); }
		}
		public string DataTypeName {
			set { this["DataTypeName"] = value; }
			get { return Conversions.ToString(this["DataTypeName"]); }
		}
		/// <summary>
		/// A null key reads as 0 under Conversions.ToInteger.
		/// </summary>
		public int ID {
			get { return Conversions.ToInteger(this[ID_COL]); }
		}
	}
}
