/*
 * Holds a rating lookup row keyed by CIIndex, with its name, ISR text, lower and upper bounds and
 * a value. The RatingType enum names the known keys, from NA at -1 through Not_Insp at 10, and the
 * enum constructor casts the enum straight to the key. Ratings sort numerically by Index, so
 * sorted ratings follow the order of their keys.
 */
using System;
using System.Linq;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
    public class CIRating : LookupDBAccess, IComparable
    {
        #region "Declarations"
        private const string TABLE = "RO_CIRating";
        public enum RatingType
        {
            NA = -1,
            Green_Plus = 1,
            Green = 2,
            Green_Minus = 3,
            Yellow_Plus = 4,
            Yellow = 5,
            Yellow_Minus = 6,
            Red_Plus = 7,
            Red = 8,
            Red_Minus = 9,
            Not_Insp = 10
        }
        private const string ID_COL = "CIIndex";
        #endregion

        #region "Ctor"
        public CIRating() { }
        public CIRating(int iID) : base(iID, "CIRating") { }
        /// <summary>
        /// RatingType.Yellow becomes key 5; NA passes -1 as the key.
        /// </summary>
        public CIRating(RatingType eRating) : base((int)eRating, "CIRating") { }
        #endregion
        #region "Factory ctors"
        public static CIRating GetByID(IPersistenceManager PM, int nID)
        {
            CIRating O = new CIRating(nID);
            return PM.GetObject<CIRating>(ref O);
        }
        #endregion
        #region "Properties"
        protected override string IdColumnName
        {
            get { return ID_COL; }
        }

        protected override string TableName
        {
            get { return TABLE; }
        }

        /// <summary>
        /// Reads the key column itself, so this is the rating's ID.
        /// </summary>
        public int Index
        {
            get { return Convert.ToInt32(this[ID_COL]); }
        }

        public string ISR
        {
            get { return Convert.ToString(this["CIRateISR"]); }
        }

        public int Lower
        {
            get { return Convert.ToInt32(this["CIRateLower"]); }
        }

        public string Name
        {
            get { return Convert.ToString(this["CIRateName"]); }
        }

        public int Upper
        {
            get { return Convert.ToInt32(this["CIRateUpper"]); }
        }

        public int Value
        {
            get { return Convert.ToInt32(this["CIRateValue"]); }
        }
        #endregion

        #region "IComparable"
        /// <summary>
        /// Compares numbers rather than text: Green_Plus (1) sorts before Red (8), and NA (-1)
        /// sorts before both. Arguments that are not a CIRating compare as equal.
        /// </summary>
        public virtual int CompareTo(object obj)
        {
            int result = 0;
            if (obj is CIRating)
            {
                result = this.Index.CompareTo(((CIRating)obj).Index);
            }
            return result;
        }
        #endregion
    }
}
