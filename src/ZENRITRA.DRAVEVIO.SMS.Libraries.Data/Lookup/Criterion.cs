/*
 * Maps one row of RO_Criterion and lists the rows in other lookup tables that point at it.
 * CritDistDens and CriteriaLinker each run a query on this criterion's ID on first access and
 * cache the resulting list. These lists mirror the single-object Criterion properties on those
 * classes. The XML export holds only the ID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
    public class Criterion : LookupDBAccess
    {
        #region Fields
        private const string TABLE = "RO_Criterion";
        private const string ID_COL = "CriterionID";
        private const string CRITLINKER_SQL = @"select [CriteriaLinkerID] from [RO_Criteria_Linker] 
                                              where [CriteriaLinkerCriterionLink] = ";
        private const string CRITDISTDENS_SQL = @"select [CritDistDensID] from [RO_Crit_Dist_Dens] where [CDDCriterionLink] = ";
        /// <summary>
        /// Both lists stay null until first read, and both constructors set them that way.
        /// </summary>
        private List<CritDistDens> m_CritDistDens;
        private List<CriteriaLinker> m_CriteriaLinker;
        #endregion

        #region Constructors
        public Criterion()
        {
            m_CritDistDens = null;
            m_CriteriaLinker = null;
        }

        /// <summary>
        /// Uses ID_COL as the key column, so the row is looked up by CriterionID.
        /// </summary>
        public Criterion(int iID) : base(iID, ID_COL)
        {
            m_CritDistDens = null;
            m_CriteriaLinker = null;
        }
        #endregion

        #region Object Retrieval
        public static Criterion GetByID(IPersistenceManager PM, int nID)
        {
            Criterion oCriterion = new Criterion(nID);
            return PM.GetObject<Criterion>(ref oCriterion);
        }

        #endregion

        #region Properties and Indexers
        protected override string IdColumnName => ID_COL;
        protected override string TableName => TABLE;
        protected override int RetValueWhenNumericIsNull => 0;
        /// <summary>
        /// Reads through the base string indexer; a null cell converts to 0.
        /// </summary>
        public int ID => Convert.ToInt32(this[ID_COL]);
        public string Description => GetString("CriterionDescription");
        public List<CritDistDens> CritDistDens
        {
            get
            {
                if (m_CritDistDens == null)
                {
                    // Returns every RO_Crit_Dist_Dens row whose CDDCriterionLink is this ID, which
                    // is the reverse of CritDistDens.Criterion. The list is fetched once and is
                    // not refreshed.
                    m_CritDistDens = PM.GetAllObjects<CritDistDens>(CRITDISTDENS_SQL + ID.ToString());
                }
                return m_CritDistDens;
            }
        }
        public List<CriteriaLinker> CriteriaLinker
        {
            get
            {
                if (m_CriteriaLinker == null)
                {
                    // Returns every linker whose CriteriaLinkerCriterionLink equals this ID, which
                    // is the reverse of CriteriaLinker.Criteria.
                    m_CriteriaLinker = PM.GetAllObjects<CriteriaLinker>(CRITLINKER_SQL + ID.ToString());
                }
                return m_CriteriaLinker;
            }
        }
        public override Hashtable this[XmlDocument oXmlDoc] => base[oXmlDoc];
        #endregion

        #region Methods
        public XmlNode GetXmlGroupingNode(XmlDocument oXmlDoc)
        {
            return oXmlDoc.CreateElement("CriterionInfo");
        }
        protected override void FillXmlNodes(XmlDocument oXmlDoc)
        {
            Hashtable ht = m_oXmlNodes;
            ht.Clear();
            // Here the ID is written as an element, whereas CritDistDens, CriteriaLinker and
            // CriteriaList write it as an attribute.
            ht.Add("ID", CreateNewNode(oXmlDoc, "ID", ID.ToString(), DataObject.NodeType.Element));
        }
        #endregion
    }
}
