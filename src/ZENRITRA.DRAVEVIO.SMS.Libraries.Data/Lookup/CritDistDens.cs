/*
 * Maps one row of the RO_Crit_Dist_Dens table, which pairs a Criterion with a Distress_Density
 * through two link columns. Each side is read lazily. The first access to Criterion or
 * DistressDensity turns the stored link ID into a stub object, loads it through the base GetObject
 * and caches it in a private field. The private link setters go the other way: they write the
 * linked object's ID into the row and replace the cache. Criterion.CritDistDens and
 * Distress_Density.CritDistDens query this same table from the other ends.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
    using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;
    using global::System.Xml;

    #region CritDistDens
    // This class is for rollup criteria
    public class CritDistDens : LookupDBAccess
    {
        private const string TABLE = "RO_Crit_Dist_Dens";
        private const string ID_COL = "CritDistDensID";
        private const string DISTDENS_SQL = "select [CDDDistDensLink] from [RO_Dist_Dens] where [CritDistDensID] = ";

        private Criterion m_Criterion = null;
        private Distress_Density m_DistDens = null;

        // new an instance
        public CritDistDens()
        {
        }
        /// <summary>
        /// Hands the key and the ID column name to the base so that the row for iID can be located
        /// when the object is loaded.
        /// </summary>
        public CritDistDens(int iID)
            : base(iID, "CritDistDensID")
        {
        }
        /// <summary>
        /// Builds an unloaded instance keyed by nID and returns whatever the persistence manager
        /// hands back after filling it.
        /// </summary>
        public static CritDistDens GetByID(ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess.IPersistenceManager PM, int nID)
        {
            CritDistDens oCritDistDens = new CritDistDens(nID);
            return PM.GetObject(ref oCritDistDens);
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
            // Convert.ToInt32 returns 0 for a null cell value, so a row that has not been loaded
            // reads as ID 0.
            get { return global::System.Convert.ToInt32(this.get_CellValue(ID_COL)); }
        } 
        public Criterion Criterion
        {
            get
            {
                // The criterion is loaded only once, and later calls return the cached object
                // until CriterionLink replaces it. A null CDDCriterionLink cell converts to 0, so
                // a Criterion with ID 0 is then requested.
                if (m_Criterion == null)
                {
                    m_Criterion = new Criterion(global::System.Convert.ToInt32(this.get_CellValue("CDDCriterionLink")));
                    ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess.DataObject oCriterion = m_Criterion;
                    // GetObject takes a DataObject by ref, so the stub is widened to DataObject
                    // and the result is cast back to Criterion.
                    m_Criterion = (Criterion)(base.GetObject(ref oCriterion));
                }
                return m_Criterion;
            }
        }
        private Criterion CriterionLink
        {
            set
            {
                // The cache is set before the cell, so the getter returns this exact object
                // without a reload. A null value clears the link cell instead of writing an ID.
                m_Criterion = value;
                if (value == null)
                {
                    this.set_CellValue("CDDCriterionLink", null);
                }
                else
                {
                    this.set_CellValue("CDDCriterionLink", m_Criterion.ID.ToString());
                }
            }
        }
        public Distress_Density DistressDensity
        {
            get
            {
                if (m_DistDens == null)
                {
                    // Follows the same lazy pattern as Criterion: a null CDDDistDensLink cell
                    // becomes ID 0, and the loaded object stays cached until DistDensLink replaces
                    // it.
                    m_DistDens = new Distress_Density(global::System.Convert.ToInt32(this.get_CellValue("CDDDistDensLink")));
                    ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess.DataObject oDistDens = m_DistDens;
                    m_DistDens = (Distress_Density)(base.GetObject(ref oDistDens));
                }
                return m_DistDens;
            }
        }
        private Distress_Density DistDensLink
        {
            set
            {
                m_DistDens = value;
                if (value == null)
                {
                    this.set_CellValue("CDDDistDensLink", null);
                }
                else
                {
                    this.set_CellValue("CDDDistDensLink", m_DistDens.ID.ToString());
                }
            }
        }
        #region Xml-related methods
        public override global::System.Collections.Hashtable this[XmlDocument oXmlDoc]
        {
            get { return base.get_GetXmlNodes(oXmlDoc); }
        }
        public XmlNode GetXmlGroupingNode(XmlDocument oXmlDoc)
        {
            return oXmlDoc.CreateElement("CritDistDensInfo");
        }
        /// <summary>
        /// The node table is cleared on every call, so stale nodes from an earlier document never
        /// survive and only the ID attribute is present.
        /// </summary>
        protected override void FillXmlNodes(global::System.Xml.XmlDocument oXmlDoc)
        {
            global::System.Collections.Hashtable colNodes = this.m_oXmlNodes;
            colNodes.Clear();

            //Construct the node and fill this hashtable
            colNodes.Add("ID", this.CreateNewNode(oXmlDoc, "ID", this.ID.ToString(), ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess.DataObject.NodeType.Attribute));
        }
        #endregion Xml-related methods
    }	// class

    #endregion CritDistDens
}
