/*
 * Declares a read-only contract for roofer code lookup entries, plus a sub-issue rating enum with
 * explicit integer values.
 */
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
    public enum FunctionalitySubIssueRating
    {
        GreenPlus = 2,
        Amber = 3,
        Red = 4,
        /// <summary>
        /// NonApplicable is declared last but holds the value 1, so ordering by value puts it
        /// first.
        /// </summary>
        NonApplicable = 1
    }

    public interface IROOFER_Code
    {
        int ID { get; }

        string Description { get; }

        int Sequence { get; }

        bool AllowVisualInspection { get; }

        bool Exclusive { get; }

        string Division { get; }

        string Code { get; }

        string FullCode { get; }

        int Family { get; }

        RooferCodeType RooferCodeType { get; }

        RoofType RoofType { get; }

        /// <summary>
        /// Nullable, so a code may have no unit type.
        /// </summary>
        Units_Conversion.UnitType? UoM { get; }
    }
}
