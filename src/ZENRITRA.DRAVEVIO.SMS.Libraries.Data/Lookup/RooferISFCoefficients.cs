/*
 * Holds the coefficients A, B and C of one stored equation for an insulation type and subtype,
 * plus whether the equation is in exponent or power form. All values are read from the
 * RooferISFCoefficients row, and no equation is evaluated here.
 */
using Microsoft.VisualBasic.CompilerServices;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{

    public class RooferISFCoefficients : LookupDBAccess
    {

        /// <summary>
        /// By default numbering Exponent is 0 and Power is 1. EquationType decodes the column from
        /// text, not from these numbers.
        /// </summary>
        public enum EquationTypes
        {
            Exponent,
            Power
        }

        private const string TABLE = "RooferISFCoefficients";
        private const string ID_COL = "ID";

        public RooferISFCoefficients()
        {
        }

        public RooferISFCoefficients(int iID) : base(iID, TABLE)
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

        public string InsulationType
        {
            get { return Conversions.ToString(get_CellValue("InsulationType")); }
        }

        public string InsulationSubType
        {
            get { return Conversions.ToString(get_CellValue("InsulationSubType")); }
        }

        public EquationTypes EquationType
        {
            // Only the exact text E, compared case-sensitively, gives Exponent. A lowercase e, a
            // null value or any other text gives Power.
            get { return Operators.ConditionalCompareObjectEqual(get_CellValue("EquationType"), "E", false) ? EquationTypes.Exponent : EquationTypes.Power; }
        }

        public double A
        {
            get { return Conversions.ToDouble(get_CellValue("A")); }
        }

        public double B
        {
            get { return Conversions.ToDouble(get_CellValue("B")); }
        }

        public double C
        {
            get { return Conversions.ToDouble(get_CellValue("C")); }
        }
    }

}
