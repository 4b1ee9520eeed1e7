/*
 * Maps a band of condition-index values, bounded by CILower and CIUpper, to a Rating number. Each
 * property reads one column of the RooferICIRating row as an int. Nothing here checks whether a
 * value falls inside a band.
 */
using Microsoft.VisualBasic.CompilerServices;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{

    public class RooferICIRating : LookupDBAccess
    {

        private const string TABLE = "RooferICIRating";
        private const string ID_COL = "ID";

        public RooferICIRating()
        {
        }

        public RooferICIRating(int iID) : base(iID, TABLE)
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

        /// <summary>
        /// Both bounds are returned as stored; whether they are inclusive is decided elsewhere.
        /// </summary>
        public int CIUpper
        {
            get { return Conversions.ToInteger(get_CellValue("CIUpper")); }
        }

        public int CILower
        {
            get { return Conversions.ToInteger(get_CellValue("CILower")); }
        }

        public int Rating
        {
            get { return Conversions.ToInteger(get_CellValue("Rating")); }
        }
    }

}
