/*
 * Entity for an RO_CMC row, with its lookup links, related RO entities and linked work items, plus
 * a static helper that builds a component-type description under a UII alternate-description rule.
 * The constructor starts both collections empty, so a new instance can be enumerated or added to
 * without null checks.
 */
using System;
using System.Collections.Generic;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    public class RO_CMC
    {
        #region Constructor

        public RO_CMC()
        {
            RO_CMC_SubComps = new HashSet<RO_CMC_SubComp>();
            ComponentSectionWorkItems = new HashSet<ComponentSectionWorkItem>();
        }

        #endregion

        #region Database Fields

        public int ID { get; set; }
        public Nullable<short> CMC_COMP_LINK { get; set; }
        public Nullable<short> CMC_MCAT_LINK { get; set; }
        public Nullable<short> CMC_CTYPE_LINK { get; set; }
        public Nullable<short> CMC_UoM { get; set; }
        public Nullable<short> CMC_COMP_UII_LINK { get; set; }
        public Nullable<double> RepairAdjustmentFactor { get; set; }
        public Nullable<double> CMC_CII { get; set; }
        public Nullable<int> UII_AlternateDescription { get; set; }
        public Nullable<int> CMC_TASKLIST_LINK { get; set; }
        public string CMC_DESC { get; set; }

        #endregion

        #region Extended Db Fields

        public virtual RO_Component RO_Component { get; set; }
        public virtual RO_Component_Type RO_Component_Type { get; set; }
        public virtual RO_Material_Category RO_Material_Category { get; set; }
        public virtual RO_Units_Conversion RO_Units_Conversion { get; set; }
        public virtual ICollection<RO_CMC_SubComp> RO_CMC_SubComps { get; set; }
        public virtual ICollection<ComponentSectionWorkItem> ComponentSectionWorkItems { get; set; }

        #endregion

        #region Enumerations

        /// <summary>
        /// Values 0 to 2 are the only ones GetUIIComponentTypeDescription accepts.
        /// </summary>
        public enum UII_AltDesc
        {
            DoNothing = 0,
            ReplaceCompDesc = 1,
            ConcatCompDesc = 2
        }

        #endregion

        /// <summary>
        /// Picks the text by rule: DoNothing returns ComponentType alone, ReplaceCompDesc returns
        /// Component alone, and ConcatCompDesc joins both with " - ", so "A" and "B" give "A - B".
        /// Any value outside the three members, such as (UII_AltDesc)3, throws
        /// NotImplementedException.
        /// </summary>
        static public string GetUIIComponentTypeDescription(string ComponentType,
            RO_CMC.UII_AltDesc AlternateNameRule, string Component)
        {
            switch (AlternateNameRule)
            {
                case UII_AltDesc.DoNothing:
                    return ComponentType;
                case UII_AltDesc.ReplaceCompDesc:
                    return Component;
                case UII_AltDesc.ConcatCompDesc:
                    return ComponentType + " - " + Component;
                default:
                    throw new NotImplementedException("The UII alternate description option of " + AlternateNameRule +
                                                      " has not been accounted for in code.");
            }
        }
    }
}
