/*
 * Models a reason a building inspection could not go ahead, stored as a row in the
 * inspection-issue lookup table keyed by the ID column. The nested enum lets callers name the four
 * known rows directly. Both the enum constructor and the enum GetByID overload cast the enum to
 * its integer and then follow the same path as the integer versions. Items sort alphabetically by
 * Description.
 */
using System;
using System.Linq;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
    public class BuildingInspection_Issue : LookupDBAccess, IComparable
    {
        #region "Declarations"
        private const string TABLE = "RO_BuildingInspection_Issue";
        public enum BldgInpectionIssue
        {
            NotAccesible = 1,
            Locked = 2,
            SecureBuildingOrEscortRequired = 3,
            UnderRenovation = 4
        }
        private const string ID_Col = "ID";
        #endregion

        #region "Ctor"
        public BuildingInspection_Issue() { }
        public BuildingInspection_Issue(int iID) : base(iID, "BuildingInspection_Issue") { }
        /// <summary>
        /// Casts the enum to its integer key, so Locked becomes ID 2.
        /// </summary>
        public BuildingInspection_Issue(BldgInpectionIssue bIssue) : base((int)bIssue, "BuildingInspection_Issue") { }
        #endregion

        #region "Factory ctors"
        /// <summary>
        /// Builds an instance holding only the key, passes it by reference to the persistence
        /// manager's GetObject, and returns that call's result.
        /// </summary>
        public static BuildingInspection_Issue GetByID(IPersistenceManager PM, int nID)
        {
            BuildingInspection_Issue O = new BuildingInspection_Issue(nID);
            return PM.GetObject<BuildingInspection_Issue>(ref O);
        }

        public static BuildingInspection_Issue GetByID(IPersistenceManager PM, BldgInpectionIssue bIssue)
        {
            BuildingInspection_Issue O = new BuildingInspection_Issue(bIssue);
            return PM.GetObject<BuildingInspection_Issue>(ref O);
        }
        #endregion

        #region "Properties"
        protected override string IdColumnName
        {
            get { return ID_Col; }
        }

        protected override string TableName
        {
            get { return TABLE; }
        }

        public int ID
        {
            get { return Convert.ToInt32(this[ID_Col]); }
        }

        public string Description
        {
            get { return Convert.ToString(this["Description"]); }
        }
        #endregion

        #region "IComparable"
        /// <summary>
        /// Objects of any other type compare as equal (0) instead of raising an error.
        /// </summary>
        public int CompareTo(object obj)
        {
            int result = 0;
            if (obj is BuildingInspection_Issue)
            {
                BuildingInspection_Issue tmp = (BuildingInspection_Issue)obj;
                result = string.Compare(this.Description, tmp.Description);
            }
            return result;
        }
        #endregion
    }
}
