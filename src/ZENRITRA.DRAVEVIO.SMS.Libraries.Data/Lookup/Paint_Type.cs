/*
 * Read-only view of an RO_Paint_Type row, giving its integer key and description. It orders
 * instances alphabetically by description through the non-generic IComparable, so lists of them
 * can be sorted.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
	public class Paint_Type : LookupDBAccess, IComparable
	{
		private const string TABLE = "RO_Paint_Type";
		private const string ID_COL = "PAINT_TYPE_ID";
		
		public Paint_Type()
		{
		}
		public Paint_Type(int iID) : base(iID, "Paint_Type")
		{
		}
		
		protected override string IdColumnName {
			get { return ID_COL; }
		}
		protected override string TableName {
			get { return TABLE; }
		}
		
		public string Description {
			get { return Conversions.ToString(this["PAINT_TYPE_DESC"]); }
		}
		public int ID {
			get { return Conversions.ToInteger(this[ID_COL]); }
		}
		
		/// <summary>
		/// string.Compare is culture-aware and places a null description before any text. An
		/// argument of another type returns 0.
		/// </summary>
		public int CompareTo(object obj)
		{
			int function_return_value = default(int);
			if (obj is Paint_Type) {
				Paint_Type comp = (Paint_Type)obj;
				function_return_value = string.Compare(this.Description, comp.Description);
			}
			return function_return_value;
		}
	}
}
