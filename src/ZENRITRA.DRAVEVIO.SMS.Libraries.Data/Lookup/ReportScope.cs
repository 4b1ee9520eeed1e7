/*
 * Exposes one row of the ReportScope table as a read-only lookup object. The constructor hands the
 * ID and table name to LookupDBAccess, and GetByID has an IPersistenceManager fill the row. The
 * properties then read columns through get_CellValue. Instances order by ID compared as text.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{

    public class ReportScope : LookupDBAccess, IComparable, IComparable<ReportScope>
    {

        /// <summary>
        /// Values 1 to 5 name scope IDs. Undefined is -1, which lies outside that range.
        /// </summary>
        public enum Scope
        {
            Undefined = -1,
            Inventory = 1,
            Condition = 2,
            Functionality = 3,
            WorkPlanning = 4,
            Scenario = 5
        }

        private const string TABLE = "ReportScope";
        private const string ID_COL = "ReportScopeID";

        public ReportScope()
        {
        }

        public ReportScope(int iID) : base(iID, TABLE)
        {
        }

        public static new ReportScope GetByID(IPersistenceManager PM, int nID)
        {
            var obj = new ReportScope(nID);
            return PM.GetObject(ref obj);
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
            get { return Conversions.ToInteger(get_CellValue(ID_COL)); }
        }

        public string Description
        {
            get { return Conversions.ToString(get_CellValue("Description")); }
        }

        /// <summary>
        /// Returns 0 for anything that is not a ReportScope, so a null or mixed argument counts as
        /// equal. IDs are compared as decimal strings under the current culture, so ID 10 sorts
        /// before ID 2.
        /// </summary>
        public int CompareTo(object obj)
        {
            int ret = 0;
            if (obj is ReportScope)
            {
                var other = (ReportScope)obj;
                ret = string.Compare(Conversions.ToString(ID), Conversions.ToString(other.ID));
            }
            return ret;
        }

        public int CompareTo(ReportScope other)
        {
            return string.Compare(Conversions.ToString(ID), Conversions.ToString(other.ID));
        }
    }

}
