/*
 * Represents one RO_Distress_Severity row and lazily loads the objects linked to it: its parent
 * Distress, its severity value, the densities that point back to it and the roofer defects
 * recorded against it. Each related object or list is fetched through the inherited PM on first
 * read and cached in a field, so later reads return the same instance without querying again.
 * ParentDistress is the write side of the parent link, updating both the cached object and the
 * DIST_SEV_DIST_LINK column together.
 */
using System;
using System.Collections.Generic;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
    public class Distress_Severity : LookupDBAccess
    {
        #region Fields
        private const string TABLE = "RO_Distress_Severity";
        private const string ID_COL = "DIST_SEV_ID";
        /// <summary>
        /// Both queries end with a column comparison and get this row's integer ID appended, e.g.
        /// ID 7 yields "... where [DistressSeverityID]=7".
        /// </summary>
        private const string ROOF_DEFECTS_SQL = @"select [ID] from [RooferDefect] where [DistressSeverityID]=";
        private const string DENSITY_SQL = @"select [DIST_DENS_ID] from [RO_Distress_Density] where [DIST_DENS_DIST_SEV_LINK] = ";
        private Distress m_Distress;
        private List<Distress_Density> m_listDensities;
        private Distress_Severity_Values m_SeverityValue;
        private List<RooferDefect> m_listRooferDefects;
        #endregion

        #region Constructors
        public Distress_Severity()
        {
            m_listDensities = null;
            m_SeverityValue = null;
            m_listRooferDefects = null;
        }
        public Distress_Severity(int nID) : base(nID, "Distress_Severity")
        {
            m_listDensities = null;
            m_SeverityValue = null;
            m_listRooferDefects = null;
        }
        #endregion

        #region Object Retrieval
        public static Distress_Severity GetByID(IPersistenceManager PM, int nID)
        {
            Distress_Severity oSeverity = new Distress_Severity(nID);
            return PM.GetObject<Distress_Severity>(ref oSeverity);
        }
        #endregion

        #region Properties and Indexers

        protected override string IdColumnName => ID_COL;
        protected override string TableName => TABLE;
        public int ID => Convert.ToInt32(this[ID_COL]);
        public Distress Distress
        {
            get
            {
                if (m_Distress == null)
                {
                    // Fully qualified so the name resolves to the Distress type rather than to
                    // this property of the same name.
                    m_Distress = ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup.Distress.GetByID(PM, Convert.ToInt32(this["DIST_SEV_DIST_LINK"]));
                }
                return m_Distress;
            }
        }
        protected Distress ParentDistress
        {
            set
            {
                m_Distress = value;
                // A null parent clears the link column; otherwise the column gets the new parent's
                // ID, so the cached object and the stored link stay in step.
                if (value == null)
                {
                    this["DIST_SEV_DIST_LINK"] = null;
                }
                else
                {
                    this["DIST_SEV_DIST_LINK"] = m_Distress.ID;
                }
            }
        }
        public List<Distress_Density> Densities
        {
            get
            {
                if (m_listDensities == null)
                {
                    // Loaded once; densities added or removed after the first read are not
                    // reflected in the cached list.
                    m_listDensities = PM.GetAllObjects<Distress_Density>(DENSITY_SQL + ID.ToString());
                }
                return m_listDensities;
            }
        }
        public Distress_Severity_Values SeverityValue
        {
            get
            {
                if (m_SeverityValue == null)
                {
                    m_SeverityValue = Distress_Severity_Values.GetByID(PM, Convert.ToInt32(this["DIST_SEV_SEV"]));
                }
                return m_SeverityValue;
            }
        }

        public List<RooferDefect> RoofDefects
        {
            get
            {
                if (m_listRooferDefects == null)
                {
                    m_listRooferDefects = PM.GetAllObjects<RooferDefect>(ROOF_DEFECTS_SQL + this.ID);
                }
                return m_listRooferDefects;
            }
        }
        #endregion

        #region Methods
        #endregion
    }
}
