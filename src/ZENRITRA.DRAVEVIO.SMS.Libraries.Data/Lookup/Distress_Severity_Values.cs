/*
 * Wraps a row of RO_Distress_Severity_Values keyed by Severity_ID, and lets callers load a row
 * either by raw ID or by the SeverityType enum, whose value is used directly as the ID. Instances
 * order by numeric ID.
 */
using System;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
    public class Distress_Severity_Values : LookupDBAccess, IComparable
    {
        #region Enums
        /// <summary>
        /// Values are the row IDs passed to the constructor: High is 4, not 3, so GetByID(PM,
        /// SeverityType.High) loads the row with ID 4.
        /// </summary>
        public enum SeverityType
        {
            Low = 1,
            Medium = 2,
            High = 4
        }
        #endregion
        #region Fields
        private const string TABLE = "RO_Distress_Severity_Values";
        private const string ID_COL = "Severity_ID";
        #endregion

        #region Constructors

        public Distress_Severity_Values() : base()
        {

        }

        public Distress_Severity_Values(int nID) : base(nID, "Distress_Severity_Values")
        {
        }

        public Distress_Severity_Values(SeverityType eID) : base((int)eID, "Distress_Severity_Values")
        {
        }

        #endregion

        #region Object Retrieval

        public static Distress_Severity_Values GetByID(IPersistenceManager PM, int nID)
        {
            Distress_Severity_Values oValue = new Distress_Severity_Values(nID);
            return PM.GetObject<Distress_Severity_Values>(ref oValue);
        }
        /// <summary>
        /// Same as the int overload once the enum is cast to its ID.
        /// </summary>
        public static Distress_Severity_Values GetByID(IPersistenceManager PM, SeverityType eID)
        {
            Distress_Severity_Values oValue = new Distress_Severity_Values(eID);
            return PM.GetObject<Distress_Severity_Values>(ref oValue);
        }
        #endregion

        #region Properties and Indexers
        protected override string IdColumnName => ID_COL;
        protected override string TableName => TABLE;
        public string Description => GetString("Severity_Desc");
        public int ID => Convert.ToInt32(this[ID_COL]);
        #endregion

        #region Methods
        /// <summary>
        /// Orders by numeric ID, so Low (1) sorts before Medium (2) before High (4); a non-matching
        /// object or null yields 0.
        /// </summary>
        public int CompareTo(Object obj)
        {
            int ret = 0;
            if (obj is Distress_Severity_Values d)
            {
                ret = ID.CompareTo(d.ID);
            }
            return ret;
        }

        #endregion
    }
}
