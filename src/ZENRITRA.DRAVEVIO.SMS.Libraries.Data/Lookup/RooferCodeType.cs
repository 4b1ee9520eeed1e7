/*
 * Looks up a category of roofer codes with its description and lists that category's codes.
 * RooferCodes appends the row's own ID to CODES_SQL and runs it through PM.GetAllObjects. The
 * resulting ROOFER_Code rows are loaded once and kept in m_RoofCodes. Types order by Description.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{

    public class RooferCodeType : LookupDBAccess, IComparable, IComparable<RooferCodeType>
    {

        /// <summary>
        /// Values are fixed to match stored IDs. Members count up from 1 to 12, drop back to 13 at
        /// Accessories and go on to 31 at FacilityClass. MetalRoofCoveringType then restarts the
        /// count at 33, running to 40 at DeckAttachmentMethod.
        /// </summary>
        public enum CodeType
        {
            RoofType = 1,
            SteepRoofType,
            Steep_RoofSectionAccess,
            Steep_StructFrameType,
            Steep_DeckType,
            AttachSurface,
            Steep_DeckDrainage,
            UnderlaymentType,
            SteepRoofCoveringType,
            ShingleReinforcement,
            Attachment,
            Steep_FlashingType,
            /// <summary>
            /// Steep_RoofSlope and SteepRoofSlope share 32, so both names give the same value, and
            /// converting 32 back to text may yield either name.
            /// </summary>
            Steep_RoofSlope = 32,
            Accessories = 13,
            Mem_RoofSectionAccess,
            Mem_StructFrameType,
            Mem_DeckType,
            Mem_RoofSlope,
            Mem_DeckDrainage,
            VaporRetarder,
            InsulationType,
            InsulationAttachment,
            MembraneType,
            MembraneAttachment,
            MembraneReinforcement,
            MembraneSurfacing,
            MembraneWalkways,
            BaseFlashing,
            FlashingAdhesive,
            CounterFlashing,
            Membrane_FlashingType,
            FacilityClass,
            SteepRoofSlope = 32,

            MetalRoofCoveringType = 33,
            BaseMetalType,
            PanelFinish,
            PanelAttachment,
            Metal_DeckType,
            Metal_RoofSlope,
            Metal_FlashingType,
            DeckAttachmentMethod,
        }

        private const string TABLE = "RooferCodeType";
        private const string ID_COL = "ID";
        /// <summary>
        /// Selects codes of one type whose Code text does not end in the character '0'. The type ID
        /// is appended after the equals sign, so ID 5 gives a query ending in [CodeType_ID]=5.
        /// </summary>
        private const string CODES_SQL = "select [RC_ID] from [ROOFER_Codes] where RIGHT([Code], 1)<>'0' and [CodeType_ID]=";

        public static RooferCodeType GetByID(IPersistenceManager PM, CodeType eCodeType)
        {
            var obj = new RooferCodeType(eCodeType);
            return PM.GetObject(ref obj);
        }

        public RooferCodeType()
        {
        }

        public RooferCodeType(int iID) : base(iID, TABLE)
        {
        }

        public RooferCodeType(CodeType eID) : base((int)eID, TABLE)
        {
        }

        protected override string IdColumnName
        {
            get { return ID_COL; }
        }

        protected override string TableName
        {
            get { return TABLE; }
        }

        public string ID
        {
            get { return Conversions.ToString(get_CellValue(ID_COL)); }
        }

        public string Description
        {
            get { return Conversions.ToString(get_CellValue("Description")); }
        }

        private List<ROOFER_Code> m_RoofCodes;

        public List<ROOFER_Code> RooferCodes
        {
            get
            {
                if (m_RoofCodes is null)
                {
                    m_RoofCodes = PM.GetAllObjects<ROOFER_Code>(CODES_SQL + ID);
                }
                return m_RoofCodes;
            }
        }

        /// <summary>
        /// A non-RooferCodeType argument returns 0 and counts as equal. Otherwise descriptions are
        /// ordered under the current culture.
        /// </summary>
        public int CompareTo(object obj)
        {
            int ret = 0;
            if (obj is RooferCodeType)
            {
                ret = Description.CompareTo(((RooferCodeType)obj).Description);
            }
            return ret;
        }

        public int CompareTo(RooferCodeType other)
        {
            return Description.CompareTo(other.Description);
        }
    }

}
