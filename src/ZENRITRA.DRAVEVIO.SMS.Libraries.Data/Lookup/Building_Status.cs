/*
 * Describes a building status lookup row: its description, flags for whether it generates work,
 * can be edited, is current or is future, and a link to the status it becomes next. The enum names
 * the eight known status IDs and uses the same integer constructor and GetByID path as plain IDs.
 * FutureStatus loads the linked row lazily and caches it per instance. For XML output, a status
 * supplies a BuildingStatus grouping element and a single ID node.
 */
using System;
using System.Linq;
using System.Xml;
using System.Collections;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
    public class Building_Status : LookupDBAccess, IComparable
    {
        #region "Declarations"
        private const string TABLE = "RO_Building_Status";
        public enum StatusType
        {
            Active = 1,
            Vacant = 2,
            ToBeTransferred = 3,
            ToBeDemolished = 4,
            ToBeAcquired = 5,
            ToBeBuilt = 6,
            Transferred = 7,
            Demolished = 8
        }
        private const string ID_COL = "Bldg_Status_ID";
        /// <summary>
        /// Cache for FutureStatus; it stays null until that property is first read.
        /// </summary>
        private Building_Status m_FutureStatus = null;
        #endregion

        #region "Ctor"
        public Building_Status() { }
        public Building_Status(int iID) : base(iID, "Building_Status") { }
        /// <summary>
        /// The enum value is the row key, so StatusType.Demolished looks up ID 8.
        /// </summary>
        public Building_Status(StatusType eStatus) : base((int)eStatus, "Building_Status") { }
        #endregion

        #region "Factory ctors"
        public static Building_Status GetByID(IPersistenceManager PM, int nID)
        {
            Building_Status O = new Building_Status(nID);
            return PM.GetObject<Building_Status>(ref O);
        }
        public static Building_Status GetByID(IPersistenceManager PM, StatusType eStatus)
        {
            Building_Status O = new Building_Status(eStatus);
            return PM.GetObject<Building_Status>(ref O);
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
            get { return Convert.ToString(this["Bldg_Status_Description"]); }
        }

        public bool GeneratesWork
        {
            get { return Convert.ToBoolean(this["GeneratesWork"]); }
        }

        public bool CanEdit
        {
            get { return Convert.ToBoolean(this["Bldg_Status_CanEdit"]); }
        }

        public bool Current
        {
            get { return Convert.ToBoolean(this["Bldg_Status_Current"]); }
        }

        public bool Future
        {
            get { return Convert.ToBoolean(this["Bldg_Status_Future"]); }
        }

        /// <summary>
        /// Reads Bldg_Status_FutureID, builds a stub with that key and fills it through the
        /// inherited GetObject; later reads return the cached object without another lookup.
        /// </summary>
        public Building_Status FutureStatus
        {
            get
            {
                if (m_FutureStatus == null)
                {
                    m_FutureStatus = new Building_Status(Convert.ToInt32(this["Bldg_Status_FutureID"]));
                    // A ref argument must match the parameter type exactly, so the stub goes
                    // through a DataObject-typed local and is cast back afterwards.
                    DataObject oStatus = m_FutureStatus;
                    m_FutureStatus = (Building_Status)GetObject(ref oStatus);
                }
                return m_FutureStatus;
            }
        }
        #endregion
        #region "IComparable"
        public int CompareTo(object obj)
        {
            int result = 0;
            if (obj is Building_Status)
            {
                Building_Status tmp = (Building_Status)obj;
                result = string.Compare(this.Description, tmp.Description);
            }
            return result;
        }
        #endregion
        #region "Xml"
        public XmlNode GetXmlGroupingNode(XmlDocument oXmlDoc)
        {
            // CreateElement only creates the node; the caller decides where to append it.
            return oXmlDoc.CreateElement("BuildingStatus");
        }

        public override Hashtable this[XmlDocument oXmlDoc]
        {
            get { return base[oXmlDoc]; }
        }
        /// <summary>
        /// Clears m_oXmlNodes and rebuilds it on every call, so it ends up holding exactly one
        /// entry: the ID written as a root node.
        /// </summary>
        protected override void FillXmlNodes(XmlDocument oXmlDoc)
        {
            Hashtable htData = m_oXmlNodes;
            htData.Clear();
            htData.Add("ID", CreateNewNode(oXmlDoc, "ID", ID.ToString(), NodeType.RootNode));
        }
        #endregion
    }
}
