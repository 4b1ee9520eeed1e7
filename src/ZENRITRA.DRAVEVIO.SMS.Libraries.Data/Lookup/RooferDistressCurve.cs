/*
 * Holds one stored curve for a distress/severity pair: an equation number and type, six
 * coefficients C0 to C5 and a cut-off value. All are read as raw values from the
 * RooferDistressCurve row, and no arithmetic is done here. The linked Distress_Severity is fetched
 * once by DistressSeverityID and cached.
 */
using Microsoft.VisualBasic.CompilerServices;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{

    public class RooferDistressCurve : LookupDBAccess
    {

        private const string TABLE = "RooferDistressCurve";
        private const string ID_COL = "ID";

        public RooferDistressCurve()
        {
            m_DistSeverity = default;
        }

        public RooferDistressCurve(int iID) : base(iID, TABLE)
        {
            m_DistSeverity = default;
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

        public int EquationNumber
        {
            get { return Conversions.ToInteger(get_CellValue("EquationNumber")); }
        }

        /// <summary>
        /// Returned as the stored text, with no mapping to an enum.
        /// </summary>
        public string EquationType
        {
            get { return Conversions.ToString(get_CellValue("EquationType")); }
        }

        public double C0
        {
            get { return Conversions.ToDouble(get_CellValue("C0")); }
        }

        public double C1
        {
            get { return Conversions.ToDouble(get_CellValue("C1")); }
        }

        public double C2
        {
            get { return Conversions.ToDouble(get_CellValue("C2")); }
        }

        public double C3
        {
            get { return Conversions.ToDouble(get_CellValue("C3")); }
        }

        public double C4
        {
            get { return Conversions.ToDouble(get_CellValue("C4")); }
        }

        public double C5
        {
            get { return Conversions.ToDouble(get_CellValue("C5")); }
        }

        public double CutOffValue
        {
            get { return Conversions.ToDouble(get_CellValue("CutOffValue")); }
        }

        private Distress_Severity m_DistSeverity;

        public Distress_Severity DistressSeverity
        {
            get
            {
                // Filled on first access and reused. A null lookup result is not kept, so it is
                // fetched again on the next access.
                if (m_DistSeverity is null)
                {
                    m_DistSeverity = Distress_Severity.GetByID(PM, Conversions.ToInteger(get_CellValue("DistressSeverityID")));
                }
                return m_DistSeverity;
            }
        }
    }

}
