/*
 * Reads ERSL value ranges from the RooferERSLValues table: a low bound, an optional high bound and
 * an optional analysis value per row. GetAll loads every row through PM and sorts the rows by
 * SafeID. SafeID substitutes -1 when the ID is null.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{

    public class RooferERSLValue : LookupDBAccess, IComparable<RooferERSLValue>
    {

        private const string TABLE = "RooferERSLValues";
        private const string ID_COL = "ID";

        public RooferERSLValue()
        {
        }

        public RooferERSLValue(int nID) : base(nID, "RooferERSLValue")
        {
        }

        public static new RooferERSLValue GetByID(IPersistenceManager PM, int nID)
        {
            var obj = new RooferERSLValue(nID);
            return PM.GetObject(ref obj);
        }

        public static List<RooferERSLValue> GetAll(IPersistenceManager PM)
        {
            var ret = PM.GetAllObjects<RooferERSLValue>();
            // List.Sort uses CompareTo(RooferERSLValue), so rows with a null ID come first as -1,
            // followed by the remaining IDs in ascending order.
            ret.Sort();
            return ret;
        }

        public int SafeID
        {
            get { return CellValueAsNullableInteger(ID_COL) ?? -1; }
        }

        public string Description
        {
            get { return Conversions.ToString(get_CellValue("Description")); }
        }

        public int RangeLow
        {
            get { return Conversions.ToInteger(get_CellValue("RangeLow")); }
        }

        /// <summary>
        /// Null when the row has no upper bound, whereas RangeLow is converted straight to an int.
        /// </summary>
        public int? RangeHigh
        {
            get { return CellValueAsNullableInteger("RangeHigh"); }
        }

        public int? AnalysisValue
        {
            get { return CellValueAsNullableInteger("AnalysisValue"); }
        }

        protected override string IdColumnName
        {
            get { return ID_COL; }
        }

        protected override string TableName
        {
            get { return TABLE; }
        }

        public int CompareTo(RooferERSLValue other)
        {
            return SafeID.CompareTo(other.SafeID);
        }
    }

}
