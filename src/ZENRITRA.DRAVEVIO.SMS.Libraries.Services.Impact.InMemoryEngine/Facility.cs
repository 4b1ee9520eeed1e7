/*
 * Defines the abstract facility at the top of the in-memory asset tree. It owns building systems,
 * and through them components and sections, plus functional areas, projects and facility work
 * items, and it reaches its site through the first linked complex. The All* properties flatten
 * that tree lazily, the performance-record methods walk it recursively, and the work-item methods
 * add items or remove them by fiscal year. Section work items are also listed in
 * FacilityWorkItems, so removal by year covers both lists.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Objects;
using System.Linq;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    #region

    using ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine.Modules;

    #endregion


    /// <summary>
    /// Abstract; the Building properties on Building_System and FunctionalArea cast it to Building.
    /// </summary>
    public abstract class Facility : IHavePerformanceRecords, IWorkManageable, IAmAssessible, IHaveCostModifiers
    {
        public ICollection<CostModifier> CostModifiers { get; } = new HashSet<CostModifier>();
        public IsCostModifiedEnum CostModifierStatus { get; set; }
        public double CalculatedCostModifier { get; set; }

        private readonly HashSet<AssessmentInstance> _assessmentInstances = new HashSet<AssessmentInstance>();
        private readonly HashSet<AssessmentSet> _assessmentSets = new HashSet<AssessmentSet>();
        private readonly HashSet<Performance_Record> _performanceRecords = new HashSet<Performance_Record>();
        private readonly HashSet<ProjectWorkItem> _projects = new HashSet<ProjectWorkItem>();
        private readonly HashSet<FacilityWorkItem> _facilityWorkItems = new HashSet<FacilityWorkItem>();

        /// <summary>
        /// Starts every navigation collection empty so the All* projections and the add methods
        /// never meet a null collection.
        /// </summary>
        public Facility()
        {
            Building_System = new HashSet<Building_System>();
            FunctionalAreas = new HashSet<FunctionalArea>();
            Projects = new HashSet<ProjectWorkItem>();
            FacilityWorkItems = new HashSet<FacilityWorkItem>();
            BuildingHouses = new HashSet<Building_House>();
            Complexes = new HashSet<Complex>();
            Sample_Location = new HashSet<Sample_Location>();
        }

        public System.Guid ID { get; set; }
        public string Number { get; set; }
        public string Name { get; set; }
        public double Quantity { get; set; }
        public int? YearConstructed { get; set; }
        public short? CategoryCode_Link { get; set; }
        public short? ConstructionType_Link { get; set; }
        public double? CI { get; set; }
        public double? FI { get; set; }
        public double? PI { get; set; }
        public double? FCI { get; set; }
        public double? RCI { get; set; }
        public double? MDI { get; set; }
        public bool? MDI_Overwrite { get; set; }
        public decimal? Replacement_Cost { get; set; }
        public bool? Replacement_Cost_Overwrite { get; set; }
        public short Status_ID { get; set; }
        public short? Status_Year { get; set; }
        public short? BLDG_NO_FLOORS { get; set; }
        public bool BLDG_HOUSE { get; set; }
        public bool BLDG_HIST { get; set; }
        public bool BLDG_VACANT { get; set; }
        public bool BLDG_HSEC { get; set; }
        public bool BLDG_ADD_ACC { get; set; }
        public bool BLDG_ENV_ACT { get; set; }
        public bool BLDG_BLDG_CODE { get; set; }
        public bool BLDG_CHILD_SUPPORT { get; set; }
        public string Bldg_RooferID { get; set; }
        public Guid? BLDG_Standard { get; set; }
        public int? BuildingType_Link { get; set; }

        public virtual ICollection<Building_System> Building_System { get; set; }
        public virtual ICollection<FunctionalArea> FunctionalAreas { get; set; }
        public virtual ICollection<ProjectWorkItem> Projects { get; set; }
        public virtual ICollection<FacilityWorkItem> FacilityWorkItems { get; set; }
        public virtual ICollection<Building_House> BuildingHouses { get; set; }

        public virtual Standard Standard { get; set; }
        public virtual RO_Building_Type RO_Building_Type { get; set; }
        public virtual RO_Usetype RO_Usetype { get; set; }
        public virtual ICollection<Complex> Complexes { get; set; }

        public virtual ICollection<Sample_Location> Sample_Location { get; set; }

        public string ComplexId { get; set; }

        public HashSet<Performance_Record> PerformanceRecords
        {
            get { return _performanceRecords; }
        }

        public IEnumerable<Building_System> AllSystems
        {
            get { return Building_System; }
        }

        /// <summary>
        /// Lazy projection: it re-reads the systems on each enumeration, so it reflects later
        /// additions and removals.
        /// </summary>
        public IEnumerable<System_Component> AllComponents
        {
            get { return AllSystems.SelectMany(s => s.System_Component); }
        }

        /// <summary>
        /// Flattens systems, then components, then sections; like AllComponents it is rebuilt on
        /// every enumeration.
        /// </summary>
        public IEnumerable<Component_Section> AllSections
        {
            get { return AllComponents.SelectMany(c => c.Component_Section); }
        }

        /// <summary>
        /// Union merges facility work items and projects as WorkItem and drops duplicates by
        /// equality.
        /// </summary>
        public IEnumerable<WorkItem> AllWorkItems
        {
            get { return FacilityWorkItems.Union<WorkItem>(Projects); }
        }

        public IEnumerable<Site> AllSites
        {
            get { return Site.Yield(); }
        }

        public IEnumerable<Facility> AllFacilities
        {
            get { return this.Yield(); }
        }

        /// <summary>
        /// Goes through Complex, so it throws when no complex is linked.
        /// </summary>
        public Site Site
        {
            get { return Complex.Site; }
        }

        /// <summary>
        /// First throws InvalidOperationException when Complexes is empty. With several complexes,
        /// the one returned is whichever the set enumerates first.
        /// </summary>
        public Complex Complex
        {
            get
            {
                return Complexes.First();
            }
        }

        public Organization_Building Organization_Building
        {
            get { return Complex.Organization_Building; }
        }

        /// <summary>
        /// Collects the facility's own records plus those of every building system, which recurse
        /// into their components, and every functional area. Union removes records reachable by
        /// more than one path.
        /// </summary>
        public IEnumerable<Performance_Record> GetPerformanceRecordsRecursive()
        {
            return PerformanceRecords.Union(Building_System.SelectMany(sc => sc.GetPerformanceRecordsRecursive())).Union(FunctionalAreas.SelectMany(fa => fa.GetPerformanceRecordsRecursive()));
        }

        public void ClearPerformanceRecords()
        {
            PerformanceRecords.Clear();
            // ToList gives a List so its ForEach can call each system's recursive clear.
            Building_System.ToList().ForEach(x => x.ClearPerformanceRecords()
                );
        }

        /// <summary>
        /// For one fiscal year, removes projects by FundingFY, facility work items by WorkFY and
        /// each section's work items by FundingFY. Every match list is copied with ToList before
        /// removing, because changing a HashSet while enumerating it throws
        /// InvalidOperationException. Items added through Component_Section.AddWorkItem sit both in
        /// FacilityWorkItems and on their section, so one call reaches both lists.
        /// </summary>
        public void RemoveWorkItemsAndScoresByYear(int fiscalYear)
        {
            Projects.Where(x => x.FundingFY == fiscalYear).ToList().ForEach(x => Projects.Remove(x));
            FacilityWorkItems.Where(x => x.WorkFY == fiscalYear).ToList().ForEach(x => FacilityWorkItems.Remove(x));
           AllSections.ToList().ForEach(s => s.ComponentSectionWorkItems.Where(x => x.FundingFY == fiscalYear).ToList().ForEach(x => s.ComponentSectionWorkItems.Remove(x))
                );
        }

        /// <summary>
        /// Example: Number "B-12" with Name "Barracks" gives "B-12 - Barracks", and with an empty
        /// Name gives "B-12". When both are empty, Number is returned as given, null or empty.
        /// </summary>
        public static string DisplayName(string Number, string Name)
        {
            //if there is no description, display the object number only.
            if (string.IsNullOrEmpty(Name) || Name == "&nbsp;")
                return Number;
            //If there is no barcode, display the description only.
            if (string.IsNullOrEmpty(Number) || Number == "&nbsp;")
                return Name;
            //otherwise both are not null or empty - display both
            return Number + " - " + Name;
        }

        #region Implementation of IAmAssessible

        /// <summary>
        /// Backed by a readonly field, so the set instance never changes and callers add and remove
        /// assessments on it directly.
        /// </summary>
        public HashSet<AssessmentInstance> AssessmentInstances
        {
            get { return _assessmentInstances; }
        }

        public HashSet<AssessmentSet> AssessmentSets
        {
            get { return _assessmentSets; }
        }

        #endregion

        /// <summary>
        /// Gets a formatted display label with the structure:
        /// 
        /// Number - Name
        /// </summary>
        public string DisplayLabel
        {
            get
            {
                return DisplayName(Number, Name);
            }
        }

        /// <summary>
        /// A project counts as a duplicate only when both the name (exact, case-sensitive) and
        /// FundingFY match, so the same name may be reused in another year. A duplicate throws
        /// before anything is added.
        /// </summary>
        public ProjectWorkItem AddProject(string sName, int iFY)
        {
            foreach (ProjectWorkItem wi in Projects)
            {
                if (wi.Name == sName && iFY == wi.FundingFY)
                {
                    throw new Exception("A Project already exists at this facility with the specified name.");
                }
            }

            var workitem = new ProjectWorkItem(this,iFY, sName);
            Projects.Add(workitem);
            return workitem;
        }

        /// <summary>
        /// No duplicate check: each call adds a new item, even with the same request number and
        /// year.
        /// </summary>
        public FacilityWorkItem AddWorkItem(string sWorkRequestNum, int iFY)
        {
            var workitem = new FacilityWorkItem(this, iFY);
            workitem.WorkRequestNumber = sWorkRequestNum;
            FacilityWorkItems.Add(workitem);
            return workitem;
        }
    }
}
