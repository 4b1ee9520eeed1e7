/*
 * Places a complex in the organization hierarchy between its Site, which is its parent, and the
 * facilities it holds, and lets it carry cost modifiers.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    using System.Collections.Generic;
    
    public class Complex : OrganizationHeirarchy, IHaveCostModifiers
    {
        public ICollection<CostModifier> CostModifiers { get; } = new HashSet<CostModifier>();
        public IsCostModifiedEnum CostModifierStatus { get; set; }
        public double CalculatedCostModifier { get; set; }

        public Complex()
        {
            Facilities = new HashSet<Facility>();
            ChildOrganizationHierarchies = new HashSet<OrganizationHeirarchy>();
        }
    
        public virtual Site Site { get; set; }
        public virtual ICollection<Facility> Facilities { get; set; }
        /// <summary>
        /// Auto-property overriding the base member; the constructor fills it with an empty set so
        /// it is never null after construction.
        /// </summary>
        public override ICollection<OrganizationHeirarchy> ChildOrganizationHierarchies 
        { 
            get; 
            set; 
        }

        public override OrganizationHeirarchy ParentOrganizationHierarchy
        {
            get { return this.Site; }
            // The cast makes assigning any parent that is not a Site throw InvalidCastException;
            // assigning null clears Site.
            set { this.Site = (Site)value; }
        }
    }
}
