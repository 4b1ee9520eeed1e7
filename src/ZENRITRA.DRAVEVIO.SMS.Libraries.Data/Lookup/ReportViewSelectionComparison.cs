/*
 * Reads one comparison-operator row (ID, code and description) from the
 * ReportViewSelectionComparison table. ReportViewSelection decodes its Comparisons mask against
 * these IDs.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{

    public class ReportViewSelectionComparison : LookupDBAccess, IComparable
    {

        /// <summary>
        /// Each value is a distinct power of two, so any set of them fits in one mask. For example,
        /// 1 plus 4 gives 5, meaning Equal and LessThan.
        /// </summary>
        public enum CompareType
        {
            Equal = 1,
            GreaterThan = 2,
            LessThan = 4,
            NotEqual = 8,
            GreaterThanEqualTo = 16,
            LessThanEqualTo = 32
        }

        private const string TABLE = "ReportViewSelectionComparison";
        private const string ID_COL = "ID";

        public ReportViewSelectionComparison()
        {
        }

        public ReportViewSelectionComparison(int iID) : base(iID, TABLE)
        {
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

        public string Code
        {
            get { return Conversions.ToString(get_CellValue("Code")); }
        }

        public string Description
        {
            get { return Conversions.ToString(get_CellValue("Description")); }
        }

        private Report m_Report;
        private Units_Conversion m_UoM;

        /// <summary>
        /// Reads the member named ID from the argument by late binding, so any object with an ID
        /// member is accepted. int.CompareTo(object) then throws if that value is not a boxed int.
        /// </summary>
        public int CompareTo(object obj)
        {
            return ID.CompareTo(NewLateBinding.LateGet(obj, null, ID_COL, new object[] { }, null, null, null));
        }
    }

}
