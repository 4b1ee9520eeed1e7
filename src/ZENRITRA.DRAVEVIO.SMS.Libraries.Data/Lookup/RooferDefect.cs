/*
 * Reads one roofer defect row: number, description, unit of measure, post-repair defect link and
 * the distress/severity pair it belongs to. DistressSeverity loads the Distress_Severity row once
 * by DistressSeverityID. ParentDistress and ParentSeverity read their IDs through it, so calling
 * either triggers that load. Defects order by DefectNumber.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{

    public class RooferDefect : LookupDBAccess, IComparable, IComparable<RooferDefect>
    {

        private const string TABLE = "RooferDefect";
        private const string ID_COL = "ID";
        private const int RETURN_VALUE_WHEN_NULL = -1;

        public RooferDefect()
        {
            m_DistSeverity = default;
        }

        public RooferDefect(int nID) : base(nID, TABLE)
        {
            m_DistSeverity = default;
        }

        public static new RooferDefect GetByID(IPersistenceManager PM, int nID)
        {
            var obj = new RooferDefect(nID);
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

        /// <summary>
        /// Supplies -1 to the base class through its RetValueWhenNumericIsNull hook.
        /// </summary>
        protected override int RetValueWhenNumericIsNull
        {
            get { return RETURN_VALUE_WHEN_NULL; }
        }

        public int ID
        {
            get { return Conversions.ToInteger(get_CellValue(ID_COL)); }
        }

        public int DefectNumber
        {
            get { return Conversions.ToInteger(get_CellValue("DefectNum")); }
        }

        public string Description
        {
            get { return Conversions.ToString(get_CellValue("Description")); }
        }

        public Units_Conversion.UnitType UoM
        {
            get
            {
                // Any exception from reading or converting the UoM column falls back to EA, so a
                // null or non-numeric value yields EA instead of throwing. A number outside the
                // enum is cast through unchanged.
                try
                {
                    return (Units_Conversion.UnitType)Conversions.ToInteger(get_CellValue("UoM"));
                }
                catch (Exception ex)
                {
                    return Units_Conversion.UnitType.EA;
                }
            }
        }

        public int PostRepairDefectID
        {
            get { return Conversions.ToInteger(get_CellValue("PostRepairDefectID")); }
        }

        /// <summary>
        /// The ID is read without a null check, so this throws if DistressSeverity or its Distress
        /// is null.
        /// </summary>
        public int ParentDistress
        {
            get { return DistressSeverity.Distress.ID; }
        }

        public int ParentSeverity
        {
            get { return DistressSeverity.SeverityValue.ID; }
        }

        private Distress_Severity m_DistSeverity;

        public Distress_Severity DistressSeverity
        {
            get
            {
                if (m_DistSeverity is null)
                {
                    m_DistSeverity = Distress_Severity.GetByID(PM, Conversions.ToInteger(get_CellValue("DistressSeverityID")));
                }
                return m_DistSeverity;
            }
        }

        /// <summary>
        /// Returns 0 for anything that is not a RooferDefect. Two defects compare by DefectNumber,
        /// lower first.
        /// </summary>
        public int CompareTo(object obj)
        {
            int ret = 0;
            if (obj is RooferDefect)
            {
                ret = DefectNumber.CompareTo(((RooferDefect)obj).DefectNumber);
            }
            return ret;
        }

        public int CompareTo(RooferDefect other)
        {
            return DefectNumber.CompareTo(other.DefectNumber);
        }
    }

}
