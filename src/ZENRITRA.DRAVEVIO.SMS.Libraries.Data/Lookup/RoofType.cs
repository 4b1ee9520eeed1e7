/*
 * Wraps one roof type row keyed by ID, with code and description columns. The nested enum names
 * known IDs so callers can load a roof type by a symbolic value, and its numbers are passed
 * straight through as the row key. Instances sort by description.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{

    public class RoofType : LookupDBAccess, IComparable
    {

        /// <summary>
        /// The values are row keys, not a continuous range; 4 has no name, so casting 4 to this
        /// enum gives an unnamed value.
        /// </summary>
        public enum Type
        {
            BuiltUp = 1,
            SinglePly = 2,
            Shingle = 3,
            ModBit = 5,
            MetalPanelMechanicallyInterlocked = 6,
            MetalPanelSeparate = 7,
            MetalPanelIntegral = 8,
            MetalPanelLap = 9,
            MetalPanelOther = 10
        }

        private const string TABLE = "RoofType";
        private const string ID_COL = "ID";

        public RoofType()
        {
        }

        public RoofType(int nID) : base(nID, TABLE)
        {
        }

        public RoofType(Type eID) : base((int)eID, TABLE)
        {
        }

        /// <summary>
        /// Builds a shell keyed by the integer ID and returns the object the persistence manager
        /// fills in.
        /// </summary>
        public static new RoofType GetByID(IPersistenceManager PM, int nID)
        {
            var obj = new RoofType(nID);
            return PM.GetObject(ref obj);
        }

        /// <summary>
        /// Same as the integer overload but keyed by the enum value, e.g. Type.ModBit loads the row
        /// with ID 5.
        /// </summary>
        public static RoofType GetByID(IPersistenceManager PM, Type eRoofType)
        {
            var obj = new RoofType(eRoofType);
            return PM.GetObject(ref obj);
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

        public string Code
        {
            get { return Conversions.ToString(get_CellValue("Code")); }
        }

        public string Description
        {
            get { return Conversions.ToString(get_CellValue("Description")); }
        }

        /// <summary>
        /// A non-RoofType argument compares as 0; descriptions are compared with culture-sensitive
        /// string.CompareTo.
        /// </summary>
        public int CompareTo(object obj)
        {
            int ret = 0;
            if (obj is RoofType)
            {
                ret = Description.CompareTo(((RoofType)obj).Description);
            }
            return ret;
        }
    }

}
