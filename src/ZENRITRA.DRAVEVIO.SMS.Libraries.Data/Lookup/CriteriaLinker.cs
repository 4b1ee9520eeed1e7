/*
 * Maps one row of RO_Criteria_Linker, which ties a Criterion to a CriteriaList. The CriteriaList
 * side is resolved from the row's link cell through the base GetObject. The Criterion side is
 * found with a query on the linker's own ID, run through the persistence manager. Both results are
 * cached in fields on first access. CriteriaList.CriteriaLinker and Criterion.CriteriaLinker list
 * these rows with the matching inverse queries.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
    using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;
    using global::System.Xml;

    #region CriteriaLinker
    /// <summary>
    ///Contains the data attributes of a criteria lilst
    ///This is a read-only table
    /// </summary>
    public class CriteriaLinker : LookupDBAccess
    {
        private const string TABLE = "RO_Criteria_Linker";
        private const string ID_COL = "CriteriaLinkerID";
        private const string CRITERION_SQL = "select [CriteriaLinkerCriterionLink] from [RO_Criteria_Linker] where [CriteriaLinkerID] = ";

        private Criterion m_Criterion = null;
        private CriteriaList m_CriteriaList = null;

        // new an instance
        public CriteriaLinker()
        {
            m_Criterion = null;
        }
        /// <summary>
        /// The cached criterion starts empty, so Criteria runs its query on first use.
        /// </summary>
        public CriteriaLinker(int iID)
            : base(iID, "CriteriaLinkerID")
        {
            m_Criterion = null;
        }

        /// <summary>
        /// Builds an unloaded instance keyed by nID and returns the object the persistence manager
        /// fills from it.
        /// </summary>
        public static CriteriaLinker GetByID(ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess.IPersistenceManager PM, int nID)
        {
            CriteriaLinker oLinker = new CriteriaLinker(nID);
            return PM.GetObject(ref oLinker);
        }
        protected override string IdColumnName
        {
            get { return ID_COL; }
        }
        protected override string TableName
        {
            get { return TABLE; }
        }
        protected override int RetValueWhenNumericIsNull
        {
            get { return 0; }
        }
        public int ID
        {
            get { return global::System.Convert.ToInt32(this.get_CellValue(ID_COL)); }
        }
        public CriteriaList CriteriaList
        {
            get
            {
                if (m_CriteriaList == null)
                {
                    // A null CriteriaLinkerCritListLink cell converts to 0, so the list requested
                    // is then the one with ID 0.
                    m_CriteriaList = new CriteriaList(global::System.Convert.ToInt32(this.get_CellValue("CriteriaLinkerCritListLink")));
                    ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess.DataObject oCriteriaList = m_CriteriaList;
                    m_CriteriaList = (CriteriaList)(base.GetObject(ref oCriteriaList));
                }
                return m_CriteriaList;
            }
        }
        private CriteriaList CriteriaListLink
        {
            set
            {
                // Setting the cache first means CriteriaList returns this object without querying.
                // Null clears the link cell.
                m_CriteriaList = value;
                if (value == null)
                {
                    this.set_CellValue("CriteriaLinkerCritListLink", null);
                }
                else
                {
                    this.set_CellValue("CriteriaLinkerCritListLink", m_CriteriaList.ID.ToString());
                }
            }
        }
        public Criterion Criteria
        {
            get
            {
                if (m_Criterion == null)
                {
                    // The query selects this row's own CriteriaLinkerCriterionLink value, so the
                    // Criterion loaded is the one this linker points at. It reads ID, so the row
                    // must already hold its key.
                    m_Criterion = PM.GetObject<Criterion>(CRITERION_SQL + global::System.Convert.ToString(this.ID));
                }
                return m_Criterion;
            }
        }
        #region Xml-related methods
        public override global::System.Collections.Hashtable this[XmlDocument oXmlDoc]
        {
            get { return base.get_GetXmlNodes(oXmlDoc); }
        }
        public XmlNode GetXmlGroupingNode(XmlDocument oXmlDoc)
        {
            return oXmlDoc.CreateElement("CriteriaLinkerInfo");
        }
        /// <summary>
        /// The node table is cleared first, so the only node in it is the ID, written as an
        /// attribute.
        /// </summary>
        protected override void FillXmlNodes(global::System.Xml.XmlDocument oXmlDoc)
        {
            global::System.Collections.Hashtable colNodes = this.m_oXmlNodes;
            colNodes.Clear();

            //Construct the node and fill this hashtable
            colNodes.Add("ID", this.CreateNewNode(oXmlDoc, "ID", this.ID.ToString(), ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess.DataObject.NodeType.Attribute));
        }
        #endregion Xml-related methods
    }
    #endregion CriteriaLinker
}
