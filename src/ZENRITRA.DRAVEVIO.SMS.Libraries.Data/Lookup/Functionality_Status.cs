/*
 * Wraps a row of RO_Functionality_Status keyed by ID; rows can be loaded by raw ID or by the
 * StatusType enum, whose value is cast to the ID. Instances sort alphabetically by Description.
 */
using System;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
    public class Functionality_Status : LookupDBAccess, IComparable
    {
        #region Enums
        /// <summary>
        /// Each value is the row ID the enum constructor loads, e.g. Past maps to ID 3.
        /// </summary>
        public enum StatusType
        {
            Active = 1,
            ToTakeEffect = 2,
            Past = 3
        }
        #endregion
        #region Fields
        private const string TABLE = "RO_Functionality_Status";
        private const string ID_COL = "ID";
        #endregion

        #region Constructors

        public Functionality_Status() : base()
        {

        }

        public Functionality_Status(int iID) : base(iID, "Functionality_Status")
        {
        }

        public Functionality_Status(StatusType eStatus) : base((int)eStatus, "Functionality_Status")
        {
        }
        #endregion

        #region Properties and Indexers
        protected override string IdColumnName => ID_COL;
        protected override string TableName => TABLE;
        public int ID => Convert.ToInt32(this[ID_COL]);
        public string Description => GetString("Description");
        #endregion

        #region Methods
        public int CompareTo(Object obj)
        {
            int ret = 0;
            if (obj is Functionality_Status s)
            {
                // string.Compare accepts null, placing a null Description before any non-null one;
                // a non-matching object compares as equal (0).
                ret = string.Compare(Description, s.Description);
            }
            return ret;
        }
        #endregion
    }
}
