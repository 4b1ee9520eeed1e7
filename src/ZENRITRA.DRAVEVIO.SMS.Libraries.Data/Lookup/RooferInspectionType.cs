/*
 * Reads an inspection-type row (ID and description) from RooferInspectionType. The enum names IDs
 * 1 to 3, and types order by description.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{

    public class RooferInspectionType : LookupDBAccess, IComparable
    {

        public enum InspectionType
        {
            Visual = 1,
            Insulation,
            Initial
        }

        private const string TABLE = "RooferInspectionType";
        private const string ID_COL = "ID";

        public RooferInspectionType()
        {
        }

        public RooferInspectionType(int iID) : base(iID, TABLE)
        {
        }

        /// <summary>
        /// Lets callers pick a row by enum: Visual loads ID 1, Insulation loads 2 and Initial loads
        /// 3.
        /// </summary>
        public RooferInspectionType(InspectionType eID) : base((int)eID, TABLE)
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

        public string Description
        {
            get { return Conversions.ToString(get_CellValue("Description")); }
        }

        /// <summary>
        /// Arguments that are not RooferInspectionType, including null, return 0 and count as
        /// equal. Descriptions are compared under the current culture.
        /// </summary>
        public int CompareTo(object obj)
        {
            int ret = 0;
            if (obj is RooferInspectionType)
            {
                ret = Description.CompareTo(((RooferInspectionType)obj).Description);
            }
            return ret;
        }
    }

}
