/*
 * A facility work item tied to one component section. It carries the projected results of the
 * work, such as condition indices, remaining life, modernization year, savings and type changes.
 * The protected constructor finds the owning facility from the section and records the cost
 * activity; Copy pushes this item's projection fields onto another work item after the base copy
 * runs.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    using System;

    public class ComponentSectionWorkItem : FacilityWorkItem
    {
        public Nullable<double> RRRatio { get; set; }
        public Nullable<double> PenaltyDelta { get; set; }
        public Nullable<int> OldCMCLink { get; set; }
        public Nullable<int> NewCMCLink { get; set; }
        public Nullable<double> ProjectedCI { get; set; }
        public Nullable<double> ProjectedRSL { get; set; }
        public Nullable<double> ProjectedCCI { get; set; }
        public Nullable<double> ProjectedRPL { get; set; }
        public Nullable<int> ModernizationYear { get; set; }
        public Nullable<double> EfficiencySavings { get; set; }
        public Nullable<System.Guid> SectionLink { get; set; }

        public virtual Component_Section Component_Section { get; set; }
        public virtual RO_CMC OriginalType { get; set; }
        public virtual RO_CMC NewType { get; set; }

        public ComponentSectionWorkItem()
        { }

        /// <summary>
        /// The base receives section.Component.System.Facility, so a null section, or a null link
        /// anywhere in that chain, throws before any field is set.
        /// </summary>
        protected internal ComponentSectionWorkItem(Component_Section section, Guid costActivityId, int fiscalYear)
            : base(section.Component.System.Facility, fiscalYear)
        {
            this.Component_Section = section;
            this.ActivityLink = costActivityId;
        }

        public override void Copy(WorkItem oWI)
        {
            base.Copy(oWI);
            // The target must be a ComponentSectionWorkItem, or this cast throws
            // InvalidCastException. Values flow from this item onto the argument. SectionLink,
            // OldCMCLink, NewCMCLink and Component_Section are not copied, and NewType and
            // OriginalType are shared by reference.
            ComponentSectionWorkItem wi = (ComponentSectionWorkItem)oWI;
            wi.ProjectedCCI = this.ProjectedCCI;
            wi.ProjectedCI = this.ProjectedCI;
            wi.ProjectedRPL = this.ProjectedRPL;
            wi.ProjectedRSL = this.ProjectedRSL;
            wi.ModernizationYear = this.ModernizationYear;
            wi.EfficiencySavings = this.EfficiencySavings;
            wi.PenaltyDelta = this.PenaltyDelta;
            wi.RRRatio = this.RRRatio;
            wi.NewType = this.NewType;
            wi.OriginalType = this.OriginalType;
        }

    }

}
