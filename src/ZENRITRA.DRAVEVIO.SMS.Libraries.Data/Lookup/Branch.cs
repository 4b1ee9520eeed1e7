/*
 * Represents one branch lookup row keyed by a string Branch_ID, exposing its description and a
 * numeric display order read through the base class's column indexer. Sorting uses Order rather
 * than Description, so a sorted list of branches follows the configured sequence.
 */
using System;
using System.Linq;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
    public class Branch : LookupDBAccess, IComparable
    {
        #region "Declarations"
        private const string TABLE = "RO_Branch";
        private const string ID_COL = "Branch_ID";

        #endregion
        #region "CTor"
        /// <summary>
        /// CTOR for Branch
        /// </summary>
        public Branch()
        {
        }

        public Branch(string sId) : base(sId, "Branch")
        {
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

        public string ID
        {
            get { return Convert.ToString(this[ID_COL]); }
        }

        public string Description
        {
            get { return Convert.ToString(this["Branch_Description"]); }
        }

        public int Order
        {
            get { return Convert.ToInt32(this["Branch_Order"]); }
        }
        #endregion
        #region "IComparable"
        /// <summary>
        /// Compares by the integer Branch_Order; for example, orders 3 and 1 give a positive
        /// result, which places the order-1 branch first.
        /// </summary>
        public int CompareTo(object obj)
        {
            return Order.CompareTo(((Branch)obj).Order);
        }
        #endregion
    }
}
