/*
 * Maps one row of RO_Criteria_List and reaches out from it to related data. That data is the
 * CMC_SubComp named by its link cell, every CriteriaLinker row that points back at it, and an
 * attribute object classification text ID held in a side table. Each of these is fetched on first
 * access and kept in a field. Later reads therefore cost no query, but they also never see
 * database changes made after that point. The private link setter writes the subcomponent ID into
 * the row and replaces the cached object.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
    using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;
    using global::System.Collections.Generic;
    using global::System.Xml;

    #region CriteriaList
    /// <summary>
    ///Contains the criteria connection between so and CIs
    ///Also contains the criteria for each component
    /// </summary>
    public class CriteriaList : LookupDBAccess
    {
        private const string TABLE = "RO_Criteria_List";
        private const string ID_COL = "CriteriaListID";
        private const string CRITLINKER_SQL = "select [CriteriaLinkerID] from [RO_Criteria_Linker] where [CriteriaLinkerCritListLink] = ";

        private CMC_SubComp m_CMC_SubComp = null;
        /// <summary>
        /// Null means the linkers have not been loaded yet; the CriteriaLinker property fills this
        /// list on first read.
        /// </summary>
        private List<CriteriaLinker> m_CriteriaLinker;

        // new an instance
        public CriteriaList()
        {
            m_CriteriaLinker = null;
        }
        public CriteriaList(int iID)
            : base(iID, "CriteriaList")
        {
            m_CriteriaLinker = null;
        }
        /// <summary>
        /// Builds an unloaded instance keyed by nID and returns the object the persistence manager
        /// fills from it.
        /// </summary>
        public static CriteriaList GetByID(ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess.IPersistenceManager PM, int nID)
        {
            CriteriaList oCriteriaList = new CriteriaList(nID);
            return PM.GetObject(ref oCriteriaList);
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
        public CMC_SubComp CMC_Subcomp
        {
            get
            {
                if (m_CMC_SubComp == null)
                {
                    // Loads through CMC_SubComp.GetByID rather than the base GetObject used by the
                    // sibling lookups. A null link cell becomes ID 0.
                    m_CMC_SubComp = CMC_SubComp.GetByID(PM, global::System.Convert.ToInt32(this.get_CellValue("CMC_SCOMP_CRIT_LIST_LINK")));
                }
                return m_CMC_SubComp;
            }
        }
        private CMC_SubComp CMC_Subcomp_Link
        {
            set
            {
                // The cache is replaced first so the getter skips its query. Unlike the sibling
                // setters, the ID is passed to the cell as it is rather than as a string.
                m_CMC_SubComp = value;
                if (value == null)
                {
                    this.set_CellValue("CMC_SCOMP_CRIT_LIST_LINK", null);
                }
                else
                {
                    this.set_CellValue("CMC_SCOMP_CRIT_LIST_LINK", m_CMC_SubComp.ID);
                }
            }
        }
        public List<CriteriaLinker> CriteriaLinker
        {
            get
            {
                // Selects every linker whose CriteriaLinkerCritListLink equals this list's ID. The
                // result may be empty, and it is fetched once and not refreshed.
                if (m_CriteriaLinker == null)
                {
                    // load the criteria link
                    m_CriteriaLinker = PM.GetAllObjects<CriteriaLinker>(CRITLINKER_SQL + global::System.Convert.ToString(ID));
                }
                return m_CriteriaLinker;
            }
        }
        #region Xml-related methods
        public override global::System.Collections.Hashtable this[XmlDocument oXmlDoc]
        {
            get { return base.get_GetXmlNodes(oXmlDoc); }
        }
        public XmlNode GetXmlGroupingNode(XmlDocument oXmlDoc)
        {
            return oXmlDoc.CreateElement("CriteriaListInfo");
        }
        protected override void FillXmlNodes(global::System.Xml.XmlDocument oXmlDoc)
        {
            global::System.Collections.Hashtable colNodes = this.m_oXmlNodes;
            colNodes.Clear();

            //Construct the node and fill this hashtable
            colNodes.Add("ID", this.CreateNewNode(oXmlDoc, "ID", this.ID.ToString(), ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess.DataObject.NodeType.Attribute));
        }
        #endregion Xml-related methods
        private const string ATTRIBUTEOBJECTCLASSIFICATION_SQL = "Select [Attribute_ObjectClassificationTextId] from [RO_Criteria_List_AttributeObjectClassification] where [CriteriaListID]= ";

        /// <summary>
        /// The field has two states: null means not looked up yet, and string.Empty means looked up
        /// but no row was found.
        /// </summary>
        private string _attributeObjectClassificationId = null;

        /// <summary>
        /// Gets the attribute object classification id.
        /// </summary>
        /// <value>The attribute object classification id.</value>
        public string AttributeObjectClassificationId
        {
            get
            {
                // If we haven't loaded it yet. get it now.
                if (this._attributeObjectClassificationId == null)
                {
                    // This reads straight from InventoryDB with a data reader, and only the first
                    // row is used. Any further rows for the same list are ignored.
                    using (global::System.Data.IDataReader adoReader = this.PM.InventoryDB.GetDataReader(ATTRIBUTEOBJECTCLASSIFICATION_SQL + this.ID.ToString()))
                    {
                        if (adoReader.Read())
                        {
                            this._attributeObjectClassificationId = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(adoReader[0]);
                            global::System.Data.IDataReader oReader = adoReader;
                            ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess.DBExtensions.SafeDispose(ref oReader);
                        }
                    }
                    // set it to empty string instead of null...
                    if (this._attributeObjectClassificationId == null)
                    {
                        // Storing an empty string marks the lookup as done, so a list with no
                        // classification row does not trigger a new query on every access.
                        this._attributeObjectClassificationId = string.Empty;
                    }
                }
                return this._attributeObjectClassificationId;
            }
        }
    }	// class

    #endregion CriteriaList
}
