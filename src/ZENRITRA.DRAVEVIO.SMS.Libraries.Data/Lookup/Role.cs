/*
 * Represents one role row with its name, description, precedence and default flag. A role can be
 * created and fetched either by raw number or by RoleType, whose members run from 1 to 6 in
 * declaration order. ID casts the stored Role_ID back to that enum.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{

    [Serializable]
    public class Role : LookupDBAccess
    {

        private const string TABLE = "RO_Role";
        private const string ID_COL = "Role_ID";

        public enum RoleType
        {
            /// <summary>
            /// Only Inventorior is pinned to 1. The rest follow in order, so Read_Only is 6.
            /// </summary>
            Inventorior = 1, Inspector, Inspection_Supervisor, Work_Planner, Master_Planner, Read_Only
        }

        public Role()
        {
        }

        public Role(int iID) : base(iID, "Role")
        {
        }

        public Role(RoleType eID) : base((int)eID, "Role")
        {
        }

        public static new Role GetByID(IPersistenceManager PM, int nID)
        {
            var obj = new Role(nID);
            return PM.GetObject(ref obj);
        }

        /// <summary>
        /// The RoleType constructor casts the enum to int, so this returns the same row as GetByID
        /// with that number.
        /// </summary>
        public static Role GetByID(IPersistenceManager PM, RoleType eID)
        {
            var obj = new Role(eID);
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

        public RoleType ID
        {
            get { return (RoleType)Conversions.ToInteger(get_CellValue(ID_COL)); }
        }

        public string Name
        {
            get { return Conversions.ToString(get_CellValue("Name")); }
        }

        public string Description
        {
            get { return Conversions.ToString(get_CellValue("Description")); }
        }

        public int Precedence
        {
            get { return Conversions.ToInteger(get_CellValue("Precedence")); }
        }

        /// <summary>
        /// Read from the column named Default.
        /// </summary>
        public bool DefaultRole
        {
            get { return Conversions.ToBoolean(get_CellValue("Default")); }
        }
    }

}
