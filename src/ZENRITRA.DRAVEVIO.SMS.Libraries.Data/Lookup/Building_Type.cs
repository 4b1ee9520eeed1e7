/*
 * Represents a building type lookup row with an ID, a description and an MBType code.
 * TypeAndDescription joins the two text values for display, and sorting goes by MBType rather than
 * by description. GetByID seeds an instance with the key and lets the persistence manager fill it.
 */
using System;
using System.Linq;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
    public class Building_Type : LookupDBAccess, IComparable
    {
        #region "Declarations"
        private const string TABLE = "RO_Building_Type";
        private const string ID_COL = "BLDG_TYPE_ID";

        #endregion
        #region "Ctor"
        public Building_Type() { }
        public Building_Type(int iID) : base(iID, "Building_Type") { }
        #endregion
        #region "Factory ctors"
        public static Building_Type GetByID(IPersistenceManager PM, int nID)
        {
            Building_Type O = new Building_Type(nID);
            return PM.GetObject<Building_Type>(ref O);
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

        public int ID
        {
            get { return Convert.ToInt32(this[ID_COL]); }
        }

        public string Description
        {
            get { return Convert.ToString(this["BLDG_TYPE_DESC"]); }
        }

        public string MBType
        {
            get { return Convert.ToString(this["MBType"]); }
        }

        /// <summary>
        /// For example, MBType "A1" and Description "Office" give "A1 - Office".
        /// </summary>
        public string TypeAndDescription
        {
            get { return this.MBType + " - " + this.Description; }
        }
        #endregion
        #region "IComparable"
        /// <summary>
        /// Virtual so derived types can change the ordering; arguments that are not a Building_Type
        /// compare as equal (0).
        /// </summary>
        public virtual int CompareTo(object obj)
        {
            int result = 0;
            if (obj is Building_Type)
            {
                Building_Type tmp = (Building_Type)obj;
                // string.Compare here is culture-sensitive, and a null MBType sorts before any
                // non-null one.
                result = string.Compare(this.MBType, tmp.MBType);
            }
            return result;
        }
        #endregion
    }
}
