/*
 * Wraps a row of RO_Functionality_Density_Values keyed by Density_ID, exposing the Description and
 * Density columns as strings, and orders instances by their Density text rather than by ID.
 */
using System;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
    public class Functionality_Density_Values : LookupDBAccess, IComparable
    {
        #region Fields
        private const string TABLE = "RO_Functionality_Density_Values";
        private const string ID_COL = "Density_ID";
        #endregion

        #region Constructors

        public Functionality_Density_Values() : base()
        {

        }

        public Functionality_Density_Values(int iID) : base(iID, "Functionality_Density_Values")
        {
        }
        #endregion

        #region Properties and Indexers
        protected override string IdColumnName => ID_COL;
        protected override string TableName => TABLE;
        public int ID => Convert.ToInt32(this[ID_COL]);
        public string Description => GetString("Description");
        public string Density => GetString("Density");
        #endregion

        #region CompareTo
        /// <summary>
        /// Uses string comparison on Density, so values sort as text: "10" comes before "9". Any
        /// object that is not a Functionality_Density_Values, including null, compares as equal
        /// (0).
        /// </summary>
        public int CompareTo(Object obj)
        {
            int ret = 0;
            if (obj is Functionality_Density_Values i)
            {
                ret = Density.CompareTo(i.Density);
            }
            return ret;
        }
        #endregion
    }
}
