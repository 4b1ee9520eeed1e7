/*
 * Exposes one row of the RO_DODMap lookup table as read-only typed properties, each reading a
 * named column through the inherited GetString, GetDouble or indexer accessors. The only linked
 * object, UseType, is built on first access from the UseTypeLink column and then kept for the life
 * of this instance.
 */
using System;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
    public class DODMap : LookupDBAccess
    {
        #region Fields
        private const string TABLE = "RO_DODMap";
        private const string ID_COL = "ID";
        /// <summary>
        /// Cached UseType; null until the UseType getter first runs, after which that same instance
        /// is returned.
        /// </summary>
        private UseType m_UseType;
        #endregion
        #region Constructors

        public DODMap() : base()
        {
            m_UseType = null;
        }

        public DODMap(int iID) : base(iID, "DODMap")
        {
            m_UseType = null;
        }
        #endregion

        #region Properties and Indexers
        protected override string IdColumnName => ID_COL;
        protected override string TableName => TABLE;
        public int ID => Convert.ToInt32(this[ID_COL]);
        public string Description => GetString("Description");
        public string Branch => GetString("Branch");
        public string CATCD => GetString("CATCD");
        public string CATCDtitle => GetString("CATCDtitle");
        public double DODReplaceCost => GetDouble("DODReplaceCost");
        public double DODSustainCost => GetDouble("DODSustainCost");
        public string FAC => GetString("FAC");
        public string FACTitle => GetString("FACTitle");
        public string FCG => GetString("FCG");
        public string Note1 => GetString("Note1");
        public string Note2 => GetString("Note2");
        public string Service => GetString("Service");
        public string UM => GetString("UM");
        public UseType UseType
        {
            get
            {
                if (m_UseType == null)
                {
                    // Built once from the link value converted to int; later reads reuse it, so a
                    // changed UseTypeLink in the row is not picked up by this instance.
                    m_UseType = new UseType(Convert.ToInt32(this["UseTypeLink"]));
                }
                return m_UseType;
            }
        }
        #endregion
    }
}
