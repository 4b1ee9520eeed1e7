/*
 * Models an organization node that holds child organizations, sites, a parent and scenario funding
 * sources, and creates projects under itself. Its typed collections are exposed to the generic
 * hierarchy through the overridden child and parent properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    public class Organization : OrganizationHeirarchy, IHaveScenarios, IHavePerformanceRecords
    {
        [fNotSql]
        private List<ScenarioFundingSource> _ScenarioFundingSources = null;

        public Organization()
            : base()
        {
            // Both collections start empty so callers can add to them at once.
            this.ChildOrganizations = new HashSet<Organization>();
            this.Sites = new HashSet<Site>();
        }

        public virtual ICollection<Organization> ChildOrganizations { get; set; }

        public virtual Organization ParentOrganization { get; set; }
        public virtual ICollection<Site> Sites { get; set; }

        [fNotSql]
        public List<ScenarioFundingSource> ScenarioFundingSources
        {
            // Returns null until the setter runs, since the field starts as null.
            get { return _ScenarioFundingSources; }
            set
            {
                if (_ScenarioFundingSources == null) _ScenarioFundingSources = new List<ScenarioFundingSource>();
                _ScenarioFundingSources = value;
            }
        }

        public ProjectWorkItem AddProject(string sName, int iFY)
        {
            foreach (ProjectWorkItem wiExist in Projects)
            {
                // Only an exact, case-sensitive match of both name and funding year throws, so a
                // second "Roof" with a different funding year is allowed.
                if (wiExist.Name == sName && iFY == wiExist.FundingFY)
                {
                    throw new Exception("A Project already exists at this location with the specified name.");
                }
            }
            ProjectWorkItem wiNew = new ProjectWorkItem(this, iFY, sName);
            Projects.Add(wiNew);
            return wiNew;
        }

        public override ICollection<OrganizationHeirarchy> ChildOrganizationHierarchies
        {
            get
            {
                // Builds a new list on each read, child organizations first and then sites, so
                // adding to it changes neither collection; the setter discards its value.
                return ChildOrganizations.Select(o => (OrganizationHeirarchy)o).Concat(
                       Sites.Select(s => (OrganizationHeirarchy)s)).ToList();
            }
            set { }
        }
        public override OrganizationHeirarchy ParentOrganizationHierarchy
        {
            get
            {
                return ParentOrganization;
            }
            set
            {
                // Throws if the value is a hierarchy node that is not an Organization; null passes
                // through unchanged.
                ParentOrganization = (Organization)value;
            }
        }
    }
}
