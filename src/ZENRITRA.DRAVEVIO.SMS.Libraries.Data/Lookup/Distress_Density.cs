/*
 * Maps one row of RO_Distress_Density, which holds a nullable deduct value for a distress severity
 * at one density class. Static helpers divide a distress quantity by a section quantity and find
 * the matching density band in RO_Distress_Density_Values, returned either as a band ID or as
 * display text. Another helper finds the density row for a distress, severity and band with one
 * nested query. Instance properties lazily load the linked severity, the density band row and the
 * CritDistDens rows that point back here.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Globalization;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
    public class Distress_Density : LookupDBAccess
    {
        #region Fields
        private const string TABLE = "RO_Distress_Density";
        private const string ID_COL = "DIST_DENS_ID";
        private const string CRITDISTDENS_SQL = @"select [CritDistDensID] from [RO_Crit_Dist_Dens] 
                                              where [CDDDistDensLink] = ";

        private Distress_Severity m_Severity;
        private List<CritDistDens> m_CritDistDens;
        private Distress_Density_Values m_DensityValue;
        #endregion

        #region Constructors
        public Distress_Density()
        {
            m_CritDistDens = null;
        }

        public Distress_Density(int nID) : base(nID, "Distress_Density")
        {
            m_CritDistDens = null;
        }
        #endregion

        #region Object Retrieval
        public static Distress_Density GetByID(IPersistenceManager PM, int nID)
        {
            Distress_Density oDensity = new Distress_Density(nID);
            return PM.GetObject<Distress_Density>(ref oDensity);
        }
        /// <summary>
        /// Only the last decimal digit of iSeverityID is used: 23 gives 3, so 3 and 13 pick the
        /// same severity. The subquery finds the severity row for that distress and digit, and the
        /// outer query then finds the density row for that severity and iDensityID.
        /// </summary>
        public static Distress_Density GetDensity(IPersistenceManager PM, int iDistressID, int iSeverityID, int iDensityID)
        {
            int iSeverity = iSeverityID % 10;
            string strSQL = "SELECT [DIST_DENS_ID] FROM [RO_Distress_Density] WHERE [DIST_DENS_DIST_SEV_LINK]=(SELECT [DIST_SEV_ID] FROM [RO_Distress_Severity] WHERE [DIST_SEV_DIST_LINK]=" + Convert.ToString(iDistressID) + " AND [DIST_SEV_SEV]=" + Convert.ToString(iSeverity) + ") AND [DIST_DENS_DENS]=" + Convert.ToString(iDensityID);
            return PM.GetObject<Distress_Density>(strSQL);
        }

        /// <summary>
        /// Returns 0 without querying when dSectionQty is zero or negative, and also returns 0 when
        /// no band matches. For example, 5 over 200 gives 0.025. That matches a band with
        /// LowerValue 0.01 and UpperValue 0.05, since the lower bound is exclusive, the upper bound
        /// inclusive, and a null bound is open. The result can be passed as iDensityID to
        /// GetDensity.
        /// </summary>
        public static Int32 GetDensityID(IPersistenceManager PM, double dDistressQty, double dSectionQty)
        {
            int idDensVal = 0;
            if (dSectionQty > 0)
            {
                double Val = dDistressQty / dSectionQty;
                // The round-trip format with the invariant culture keeps a period as the decimal
                // separator whatever the thread culture, so the SQL text gets the exact value.
                string strVal = Val.ToString("R", CultureInfo.InvariantCulture);
                DataTable dt = PM.InventoryDB.GetDataTable("SELECT [Density_ID] FROM [RO_Distress_Density_Values] WHERE ([LowerValue] IS NULL OR [LowerValue]<" + strVal + ") AND ([UpperValue] IS NULL OR [UpperValue]>=" + strVal + ")");
                if (dt.Rows.Count > 0)
                {
                    // When bands overlap, the first row the database returns wins.
                    idDensVal = Convert.ToInt32(dt.Rows[0]["Density_ID"]);
                }
            }

            return idDensVal;
        }
        /// <summary>
        /// Runs the same band match as GetDensityID but returns Density_Desc. It gives null when
        /// nothing matches or when dSectionQty is not positive.
        /// </summary>
        public static string GetDisplayDensity(IPersistenceManager PM, double dDistressQty, double dSectionQty)
        {
            string density = null;
            if (dSectionQty > 0)
            {
                double Val = dDistressQty / dSectionQty;
                string strVal = Val.ToString("R", CultureInfo.InvariantCulture);
                DataTable dt = PM.InventoryDB.GetDataTable("SELECT [Density_Desc] FROM [RO_Distress_Density_Values] WHERE ([LowerValue] IS NULL OR [LowerValue]<" + strVal + ") AND ([UpperValue] IS NULL OR [UpperValue]>=" + strVal + ")");
                if (dt.Rows.Count > 0)
                {
                    density = Convert.ToString(dt.Rows[0]["Density_Desc"]);
                }
            }

            return density;
        }
        #endregion

        #region Properties and Indexers

        protected override string IdColumnName => ID_COL;
        protected override string TableName => TABLE;
        public int ID => Convert.ToInt32(this[ID_COL]);
        /// <summary>
        /// Null when the DIST_DENS_DED_VAL cell holds no value, so callers must tell "no deduct"
        /// apart from zero.
        /// </summary>
        public Nullable<int> DeductValue => CellValueAsNullableInteger("DIST_DENS_DED_VAL");
        public Distress_Severity Severity
        {
            get
            {
                if (m_Severity == null)
                {
                    // Loaded once from the DIST_DENS_DIST_SEV_LINK cell through the base
                    // GetObject, then cached; a null link converts to ID 0.
                    m_Severity = new Distress_Severity(Convert.ToInt32(this["DIST_DENS_DIST_SEV_LINK"]));
                    DataObject oSeverity = m_Severity;
                    m_Severity = (Distress_Severity)GetObject(ref oSeverity);
                }
                return m_Severity;
            }
        }
        public List<CritDistDens> CritDistDens
        {
            get
            {
                if (m_CritDistDens == null)
                {
                    // Returns every RO_Crit_Dist_Dens row whose CDDDistDensLink is this ID, which
                    // is the reverse of CritDistDens.DistressDensity.
                    m_CritDistDens = PM.GetAllObjects<CritDistDens>(CRITDISTDENS_SQL + ID.ToString());
                }
                return m_CritDistDens;
            }
        }
        public Distress_Density_Values DensityValue
        {
            get
            {
                if (m_DensityValue == null)
                {
                    // DIST_DENS_DENS holds the band ID, which is the same column GetDensity
                    // matches iDensityID against, so this loads the RO_Distress_Density_Values row
                    // for that band.
                    DataObject oDensityValue = new Distress_Density_Values(Convert.ToInt32(this["DIST_DENS_DENS"]));
                    m_DensityValue = (Distress_Density_Values)GetObject(ref oDensityValue);
                }
                return m_DensityValue;
            }
        }
        #endregion

        #region Methods
        #endregion
    }
}
