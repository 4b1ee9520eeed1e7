/*
 * Groups work items into a project owned by a facility or an organization hierarchy node and
 * derives project values from them. The owning constructors pass the fiscal year and the owner's
 * entity type name to the base WorkItem; ObjectContext.GetObjectType maps an Entity Framework
 * proxy type back to its entity class, so a proxy gives the same name. Cost and score are
 * recomputed from WorkItems on demand, and Copy clones the project with fresh component-section
 * work items.
 */
using System.Collections.Generic;
using System.Data.Entity.Core.Objects;
using System.Linq;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine.Modules;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    public class ProjectWorkItem : WorkItem
    {
        public ProjectWorkItem():base()
        {
            this.WorkItems = new HashSet<WorkItem>();
        }

        public string Name { get; set; }

        public virtual Facility Facility { get; set; }
        public virtual OrganizationHeirarchy OrganizationHeirarchy { get; set; }

        public virtual ICollection<WorkItem> WorkItems { get; set; }

        public ProjectWorkItem(Facility oFacility, int fiscalYear, string sName)
            : base(fiscalYear, ObjectContext.GetObjectType(oFacility.GetType()).Name)
        {
            Name = sName;
            Facility = oFacility;
            this.WorkItems = new HashSet<WorkItem>();
        }

        public ProjectWorkItem(OrganizationHeirarchy oOrg, int FiscalYear, string sName)
            : base(FiscalYear, ObjectContext.GetObjectType(oOrg.GetType()).Name)
        {
            this.Name = sName;
            this.OrganizationHeirarchy = oOrg;
            this.WorkItems = new HashSet<WorkItem>();
        }

        public double ProjectCostFromWorkItems()
        {
            double projectCost = 0;

            foreach (WorkItem workItem in WorkItems)
            {
                projectCost += (double)workItem.EstimatedCost;
            }

            return projectCost;
        }

        public void UpdateProjectScore()
        {
            double totalCost = 0;
            double totalWeightedScore = 0;

            foreach (WorkItem workItem in WorkItems)
            {
                totalCost += (double)workItem.EstimatedCost;
                totalWeightedScore += (double)(workItem.Score * workItem.EstimatedCost);
            }

            // The score is weighted by cost: items costing 100 and 300 with scores 80 and 40 give
            // (8000 + 12000) / 400 = 50, and a total cost of 0 gives 0 instead of dividing.
            if (totalCost == 0)
            {
                Score = 0;
            }
            else
            {
                Score = totalWeightedScore / totalCost;
            }
        }
        public virtual void Copy(ProjectWorkItem oProject)
        {
            oProject.WorkRequestNumber = WorkRequestNumber;
            oProject.WorkCode = WorkCode;
            oProject.WorkFY = WorkFY;
            oProject.Source = Source;
            oProject.Score = Score;
            oProject.ROI = ROI;
            oProject.MustDo = MustDo;
            oProject.FundsGenerated = FundsGenerated;
            oProject.EstimatedCostOverwrite = EstimatedCostOverwrite;
            oProject.EstimatedCost = EstimatedCost;
            oProject.Description = Description;
            oProject.ActualCost = ActualCost;

            // FundingFY is not copied, so the target's FundingFY must already have a value. Only
            // ComponentSectionWorkItem entries are cloned, each through its section's AddWorkItem,
            // and other work-item types are left out of the copy.
            oProject.WorkItems = new List<WorkItem>();
            ComponentSectionWorkItem cwiNew = null;
            foreach (ComponentSectionWorkItem cwiCSWI in WorkItems.OfType<ComponentSectionWorkItem>())
            {
                cwiNew = cwiCSWI.Component_Section.AddWorkItem(oProject.FundingFY.Value, cwiCSWI.ActivityLink.Value);
                cwiCSWI.Copy(cwiNew);

                cwiNew.Project = oProject;
                oProject.WorkItems.Add(cwiNew);
            }
        } 
    }
}
