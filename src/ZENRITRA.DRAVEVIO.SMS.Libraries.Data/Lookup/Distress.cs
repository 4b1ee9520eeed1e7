/*
 * Maps one row of RO_Distress and acts as the hub for roof distress lookups. Static helpers load
 * one distress by ID, or all distresses of a distress set on a given roof type. Instance
 * properties then lazily fetch the roof type, the subcomponents reached through RO_SComp_Dist, the
 * severities, and the CMC subcomponents of the same distress set; each is cached after its first
 * query. Distresses sort by Description through IComparable, or by the roofer text through
 * RooferDistressSort. HelpMapId is worked out on every read from a fixed table keyed by distress
 * ID.
 */
using System;
using System.Collections.Generic;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
    public class Distress : LookupDBAccess, IComparable, IComparable<Distress>
    {
        #region Enums
        /// <summary>
        /// The numeric values are written straight into SQL against the Distress_Set column, so
        /// they must equal the values stored there.
        /// </summary>
        public enum RoofDistressSet
        {
            Surface = 2,
            Flashing = 3
        }
        #endregion
        #region Fields
        private const string TABLE = "RO_Distress";
        private const string ID_COL = "DIST_ID";
        private const string SUBCOMPS_SQL = @"select [CMC_SCOMP_SCOMP_LINK] from [RO_CMC_SubComp] inner join [RO_SComp_Dist] on [CMC_SCOMP_ID] = [SCOMP_DIST_CMC_SCOMP_LINK] where [SCOMP_DIST_DIST_LINK] = ";
        private const string SEVERITY_SQL = @"select [DIST_SEV_ID] from [RO_Distress_Severity] where [DIST_SEV_DIST_LINK] = ";
        private const string CMC_SUBCOMP_SQL = @"select [CMC_SCOMP_ID] from [RO_CMC_SubComp] where [CMC_Distress_Set]=";
        /// <summary>
        /// All four caches stay null until their property is first read; the constructors reset
        /// them.
        /// </summary>
        private RoofType m_RoofType;
        private List<Sub_Component> m_listSubcomponents;
        private List<Distress_Severity> m_listSeverities;
        private List<CMC_SubComp> m_listCMCSubcomps;
        #endregion

        #region Constructors
        public Distress()
        {
            m_RoofType = null;
            m_listSubcomponents = null;
            m_listSeverities = null;
            m_listCMCSubcomps = null;
        }

        public Distress(int nID) : base(nID, "Distress")
        {
            m_RoofType = null;
            m_listSubcomponents = null;
            m_listSeverities = null;
            m_listCMCSubcomps = null;
        }
        #endregion

        #region Object Retrieval
        /// <summary>
        /// Builds an unloaded instance keyed by nID and returns the object the persistence manager
        /// fills from it.
        /// </summary>
        public static Distress GetByID(IPersistenceManager PM, int nID)
        {
            Distress oDistress = new Distress(nID);
            return PM.GetObject<Distress>(ref oDistress);
        }


        /// <summary>
        /// Filters on both Distress_Set and RoofType. For example, Flashing with a roof type whose
        /// ID is 4 yields "...where [Distress_Set]=3 AND RoofType=4". A null oRoofType throws
        /// NullReferenceException before any query runs.
        /// </summary>
        public static List<Distress> GetDistressesByRoofType(IPersistenceManager PM, RoofDistressSet distressSet, RoofType oRoofType)
        {
            return PM.GetAllObjects<Distress>("select [DIST_ID] from [RO_Distress] where [Distress_Set]=" + ((int)distressSet).ToString
                () + " AND RoofType=" + oRoofType.ID.ToString());
        }

        #endregion

        #region Properties and Indexers

        protected override string IdColumnName => ID_COL;
        protected override string TableName => TABLE;
        public string Description => GetString("DIST_DESC");
        public int ID => Convert.ToInt32(this[ID_COL]);
        public int MAG_ENABLE => Convert.ToInt32(this["DIST_MAG_ENABLE"]);
        /// <summary>
        /// CMCSubcomponents uses this value, not ID, to select its rows.
        /// </summary>
        public int DistressSet => Convert.ToInt32(this["Distress_Set"]);
        public string RoofCode => GetString("RoofCode");
        /// <summary>
        /// The value is recomputed on each read, with no caching. An ID missing from the switch
        /// gives 0.
        /// </summary>
        public int HelpMapId => GetMapIdForDistress();
        public RoofType RoofType
        {
            get
            {
                if (m_RoofType == null)
                {
                    // A null RoofType cell converts to 0, so the roof type with ID 0 is then
                    // requested.
                    m_RoofType = ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup.RoofType.GetByID(PM, Convert.ToInt32(this["RoofType"]));
                }
                return m_RoofType;
            }
        }


        /// <summary>
        /// The result is never null, because concatenation treats a null part as empty. For
        /// example, RoofCode "R1" with Description "Split" gives "R1 - Split".
        /// </summary>
        public string RooferDescription => RoofCode + " - " + Description;

        public List<Sub_Component> Subcomponents
        {
            get
            {
                if (m_listSubcomponents == null)
                {
                    // Joins RO_CMC_SubComp to RO_SComp_Dist on CMC_SCOMP_ID and returns the
                    // CMC_SCOMP_SCOMP_LINK values of the rows linked to this distress.
                    m_listSubcomponents = PM.GetAllObjects<Sub_Component>(SUBCOMPS_SQL + this.ID.ToString());
                }
                return m_listSubcomponents;
            }
        }

        public List<Distress_Severity> Severities
        {
            get
            {
                if (m_listSeverities == null)
                {
                    // Returns every severity row whose DIST_SEV_DIST_LINK is this distress's ID.
                    // The list is cached after the first read.
                    m_listSeverities = PM.GetAllObjects<Distress_Severity>(SEVERITY_SQL + this.ID.ToString());
                }
                return m_listSeverities;
            }
        }

        public List<CMC_SubComp> CMCSubcomponents
        {
            get
            {
                if (m_listCMCSubcomps == null)
                {
                    // The query is keyed by DistressSet rather than by ID, so every distress in
                    // the same set gets an identical list of CMC subcomponents.
                    m_listCMCSubcomps = PM.GetAllObjects<CMC_SubComp>(CMC_SUBCOMP_SQL + DistressSet.ToString());
                }
                return m_listCMCSubcomps;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Anything that is not a Distress, null included, compares as equal and yields 0.
        /// </summary>
        public int CompareTo(Object obj)
        {
            int ret = 0;
            if (obj is Distress d)
            {
                // string.Compare is culture-sensitive and ranks a null Description ahead of any
                // string.
                ret = string.Compare(Description, d.Description);
            }
            return ret;
        }

        /// <summary>
        /// Throws NullReferenceException when other is null, unlike the object overload above.
        /// </summary>
        public int CompareTo(Distress other)
        {
            return string.Compare(Description, other.Description);
        }

        /// <summary>
        /// A fixed lookup from distress ID to help map ID. The map IDs follow no formula, so each
        /// pair must be kept by hand. IDs not listed, such as 219, 249 or any above 255, fall
        /// through and return 0.
        /// </summary>
        private int GetMapIdForDistress()
        {
            int mapId = 0;
            switch (ID)
            {
                case 5:
                    mapId = 79;
                    break;
                case 7:
                    mapId = 113;
                    break;
                case 10:
                    mapId = 114;
                    break;
                case 15:
                    mapId = 117;
                    break;
                case 20:
                    mapId = 132;
                    break;
                case 25:
                    mapId = 133;
                    break;
                case 30:
                    mapId = 148;
                    break;
                case 35:
                    mapId = 150;
                    break;
                case 40:
                    mapId = 154;
                    break;
                case 45:
                    mapId = 165;
                    break;
                case 50:
                    mapId = 214;
                    break;
                case 55:
                    mapId = 185;
                    break;
                case 60:
                    mapId = 167;
                    break;
                case 62:
                    mapId = 116;
                    break;
                case 65:
                    mapId = 198;
                    break;
                case 70:
                    mapId = 204;
                    break;
                case 75:
                    mapId = 208;
                    break;
                case 80:
                    mapId = 212;
                    break;
                case 85:
                    mapId = 215;
                    break;
                case 90:
                    mapId = 216;
                    break;
                case 92:
                    mapId = 217;
                    break;
                case 95:
                    mapId = 225;
                    break;
                case 100:
                    mapId = 232;
                    break;
                // From 200 on, the distress IDs run almost consecutively while the map IDs jump
                // around, so a new entry cannot be inferred from its neighbours.
                case 200:
                    mapId = 2;
                    break;
                case 201:
                    mapId = 3;
                    break;
                case 202:
                    mapId = 6;
                    break;
                case 203:
                    mapId = 7;
                    break;
                case 204:
                    mapId = 10;
                    break;
                case 205:
                    mapId = 12;
                    break;
                case 206:
                    mapId = 13;
                    break;
                case 207:
                    mapId = 14;
                    break;
                case 208:
                    mapId = 15;
                    break;
                case 209:
                    mapId = 16;
                    break;
                case 210:
                    mapId = 36;
                    break;
                case 211:
                    mapId = 41;
                    break;
                case 212:
                    mapId = 53;
                    break;
                case 213:
                    mapId = 44;
                    break;
                case 214:
                    mapId = 39;
                    break;
                case 215:
                    mapId = 51;
                    break;
                case 216:
                    mapId = 37;
                    break;
                case 217:
                    mapId = 47;
                    break;
                case 218:
                    mapId = 42;
                    break;
                case 220:
                    mapId = 19;
                    break;
                case 221:
                    mapId = 20;
                    break;
                case 222:
                    mapId = 23;
                    break;
                case 223:
                    mapId = 24;
                    break;
                case 224:
                    mapId = 26;
                    break;
                case 225:
                    mapId = 27;
                    break;
                case 226:
                    mapId = 29;
                    break;
                case 227:
                    mapId = 31;
                    break;
                case 228:
                    mapId = 32;
                    break;
                case 229:
                    mapId = 33;
                    break;
                case 230:
                    mapId = 34;
                    break;
                case 231:
                    mapId = 35;
                    break;
                case 232:
                    mapId = 52;
                    break;
                case 233:
                    mapId = 46;
                    break;
                case 234:
                    mapId = 38;
                    break;
                case 235:
                    mapId = 54;
                    break;
                case 236:
                    mapId = 49;
                    break;
                case 237:
                    mapId = 45;
                    break;
                case 238:
                    mapId = 40;
                    break;
                case 239:
                    mapId = 50;
                    break;
                case 240:
                    mapId = 48;
                    break;
                case 241:
                    mapId = 43;
                    break;
                case 242:
                    mapId = 28;
                    break;
                case 243:
                    mapId = 21;
                    break;
                case 244:
                    mapId = 22;
                    break;
                case 245:
                    mapId = 30;
                    break;
                case 246:
                    mapId = 25;
                    break;
                case 247:
                    mapId = 18;
                    break;
                case 248:
                    mapId = 17;
                    break;
                case 250:
                    mapId = 1;
                    break;
                case 251:
                    mapId = 9;
                    break;
                case 252:
                    mapId = 4;
                    break;
                case 253:
                    mapId = 5;
                    break;
                case 254:
                    mapId = 11;
                    break;
                case 255:
                    mapId = 8;
                    break;
            }
            return mapId;
        }
        #endregion
    }
    #region RooferDistress Comparer
    /// <summary>
    /// Defines a sort order by RooferDescription property.
    /// </summary>
    public class RooferDistressSort : IComparer<Distress>
    {
        #region IComparer<Distress> Members
        /// <summary>
        /// Uses string.CompareTo, which is culture-sensitive. A null x throws
        /// NullReferenceException, but RooferDescription itself is never null.
        /// </summary>
        public int Compare(Distress x, Distress y)
        {
            return x.RooferDescription.CompareTo(y.RooferDescription);
        }
        #endregion
    }
    #endregion
}
