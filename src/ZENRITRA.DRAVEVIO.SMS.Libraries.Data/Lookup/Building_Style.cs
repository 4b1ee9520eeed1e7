/*
 * Wraps a building style lookup row keyed by BLDG_STYLE_ID, exposing its ID and description. It
 * has no GetByID factory; the integer constructor takes the key directly. Styles sort
 * alphabetically by description.
 */
using System;
using System.Linq;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
    public class Building_Style : LookupDBAccess, IComparable
    {
        #region "Declarations"
        private const string TABLE = "RO_Building_Style";
        private const string ID_COL = "BLDG_STYLE_ID";

        #endregion
        #region "Ctor"
        public Building_Style() { }
        public Building_Style(int iID) : base(iID, "Building_Style") { }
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

        public string Description
        {
            get { return Convert.ToString(this["BLDG_STYLE_DESC"]); }
        }

        public int ID
        {
            get { return Convert.ToInt32(this[ID_COL]); }
        }
        #endregion
        #region "IComparable"
        /// <summary>
        /// Returns 0 for any object that is not a Building_Style, so mixed collections treat such
        /// pairs as equal.
        /// </summary>
        public int CompareTo(object obj)
        {
            int result = 0;
            if (obj is Building_Style)
            {
                Building_Style tmp = (Building_Style)obj;
                result = string.Compare(this.Description, tmp.Description);
            }
            return result;
        }
        #endregion

    }
}
