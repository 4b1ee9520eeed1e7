/*
 * Wraps a row of RO_Distress_Density_Values keyed by Density_ID, exposing its description and ID,
 * and orders instances by that numeric ID. GetByID creates an instance holding the requested ID
 * and hands it to the persistence manager to load.
 */
using System;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
    [Serializable()]
    public class Distress_Density_Values : LookupDBAccess, IComparable
    {
        #region Fields
        private const string TABLE = "RO_Distress_Density_Values";
        private const string ID_COL = "Density_ID";
        #endregion

        #region Constructors

        public Distress_Density_Values() : base()
        {

        }

        public Distress_Density_Values(int iID) : base(iID, "Distress_Density_Values")
        {
        }
        #endregion

        #region Properties and Indexers
        protected override string IdColumnName => ID_COL;
        protected override string TableName => TABLE;
        public string Description => GetString("Density_Desc");
        public int ID => Convert.ToInt32(this[ID_COL]);
        #endregion

        #region Methods
        /// <summary>
        /// Compares by numeric ID, so IDs 2 and 10 order as 2 before 10; any object that is not a
        /// Distress_Density_Values, including null, compares as equal (0).
        /// </summary>
        public int CompareTo(Object obj)
        {
            int ret = 0;
            if (obj is Distress_Density_Values d)
            {
                ret = ID.CompareTo(d.ID);
            }
            return ret;
        }
        #endregion

        public static Distress_Density_Values GetByID(IPersistenceManager PM, int nID)
        {
            Distress_Density_Values oValue = new Distress_Density_Values(nID);
            return PM.GetObject<Distress_Density_Values>(ref oValue);
        }
    }
}
