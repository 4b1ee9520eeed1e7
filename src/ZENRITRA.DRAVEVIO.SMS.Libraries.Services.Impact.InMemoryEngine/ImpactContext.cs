/*
 * Entity Framework 6 context whose model comes from mapping metadata rather than code-first
 * conventions. Besides its DbSets, it wraps database functions called through the underlying
 * ObjectContext. Each wrapper turns null arguments into typed null parameters, so the function
 * always gets its full parameter list. A second constructor takes a connection string or name and
 * sets a 180 second command timeout. SaveChanges rethrows validation failures with every property
 * error spelled out in the message.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Linq;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Core.Objects;
    using System.Linq;

    public class ImpactContext : DbContext
    {
        /// <summary>
        /// Uses the connection string named ImpactContext from configuration. This constructor
        /// leaves the command timeout at the provider default.
        /// </summary>
        public ImpactContext()
            : base("name=ImpactContext")
        {
        }

        /// <summary>
        /// Throwing here stops the model from being built by convention. The mapping must come from
        /// the model metadata named in the connection string, so a plain database connection string
        /// makes the context fail when it is first used.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }

        /// <summary>
        /// Each DbSet is a queryable table of the model. Queries run only when enumerated, and by
        /// default the entities they return are tracked by this context.
        /// </summary>
        public virtual DbSet<Building_System> Building_System { get; set; }
        public virtual DbSet<Component_Section> Component_Section { get; set; }
        public virtual DbSet<Cost_Activity> Cost_Activity { get; set; }
        public virtual DbSet<Cost_HSizeFactor> Cost_HSizeFactor { get; set; }
        public virtual DbSet<Cost_SizeFactor> Cost_SizeFactor { get; set; }
        public virtual DbSet<Cost_SpecificMultiplier> Cost_SpecificMultiplier { get; set; }
        public virtual DbSet<Facility> Facilities { get; set; }
        public virtual DbSet<FunctionalArea> FunctionalAreas { get; set; }
        public virtual DbSet<Functional_Assessment> Functional_Assessment { get; set; }
        public virtual DbSet<Inspection_Data> Inspection_Data { get; set; }
        public virtual DbSet<Interval> Intervals { get; set; }
        public virtual DbSet<IssueType> IssueTypes { get; set; }
        public virtual DbSet<ItemModel> ItemModels { get; set; }
        public virtual DbSet<MDIValue> MDIValues { get; set; }
        public virtual DbSet<MeasureDataType> MeasureDataTypes { get; set; }
        /// <summary>
        /// LookupDataManager copies several of these sets into hash sets; MeasureTypes is read with
        /// MeasureDataType included.
        /// </summary>
        public virtual DbSet<MeasureType> MeasureTypes { get; set; }
        public virtual DbSet<OrganizationHeirarchy> OrganizationHeirarchies { get; set; }
        public virtual DbSet<Organization_Building> Organization_Building { get; set; }
        public virtual DbSet<RSL_Model> RSL_Model { get; set; }
        public virtual DbSet<RSL_System> RSL_System { get; set; }
        public virtual DbSet<System_Component> System_Component { get; set; }
        public virtual DbSet<WorkItem> WorkItems { get; set; }
        public virtual DbSet<IssueModel> IssueModels { get; set; }
        public virtual DbSet<Building_House> Building_House { get; set; }
        public virtual DbSet<Configuration> Configurations { get; set; }
        public virtual DbSet<Cost_GeneralMultiplier> Cost_GeneralMultiplier { get; set; }
        public virtual DbSet<Cost_MOA> Cost_MOA { get; set; }
        public virtual DbSet<Cost_Record> Cost_Record { get; set; }
        public virtual DbSet<Funding> Fundings { get; set; }
        /// <summary>
        /// BuildFundingRestrictionSQL walks each FundingSource's Criteria through MeasureType,
        /// MeasureDataType and QueryLineCondition, so those must be reachable from the entities
        /// read here.
        /// </summary>
        public virtual DbSet<FundingSource> FundingSources { get; set; }
        public virtual DbSet<Inflation_Record> Inflation_Record { get; set; }
        public virtual DbSet<Inflation_Set> Inflation_Set { get; set; }
        public virtual DbSet<Issue> Issues { get; set; }
        public virtual DbSet<Policy> Policies { get; set; }
        public virtual DbSet<PolicySeqPolicy> PolicySeqPolicies { get; set; }
        public virtual DbSet<PolicySequence> PolicySequences { get; set; }
        /// <summary>
        /// The RO_ sets are reference lists. LookupDataManager caches RO_Building_Status,
        /// RO_Building_Type, RO_CMC, RO_Component and RO_Usetype from them.
        /// </summary>
        public virtual DbSet<RO_Branch> RO_Branch { get; set; }
        public virtual DbSet<RO_Building_Status> RO_Building_Status { get; set; }
        public virtual DbSet<RO_Building_Style> RO_Building_Style { get; set; }
        public virtual DbSet<RO_Building_Type> RO_Building_Type { get; set; }
        public virtual DbSet<RO_CIRating> RO_CIRating { get; set; }
        public virtual DbSet<RO_CMC> RO_CMC { get; set; }
        public virtual DbSet<RO_CMC_Conversions> RO_CMC_Conversions { get; set; }
        public virtual DbSet<RO_CMC_SubComp> RO_CMC_SubComp { get; set; }
        public virtual DbSet<RO_Component> RO_Component { get; set; }
        public virtual DbSet<RO_Component_Type> RO_Component_Type { get; set; }
        public virtual DbSet<RO_Construction_Type> RO_Construction_Type { get; set; }
        public virtual DbSet<RO_Deficiency> RO_Deficiency { get; set; }
        public virtual DbSet<RO_Distress> RO_Distress { get; set; }
        public virtual DbSet<RO_Distress_Density> RO_Distress_Density { get; set; }
        public virtual DbSet<RO_Distress_Density_Values> RO_Distress_Density_Values { get; set; }
        public virtual DbSet<RO_Distress_Severity> RO_Distress_Severity { get; set; }
        public virtual DbSet<RO_Distress_Severity_Values> RO_Distress_Severity_Values { get; set; }
        public virtual DbSet<RO_DODMap> RO_DODMap { get; set; }
        public virtual DbSet<RO_Functional_Usetype> RO_Functional_Usetype { get; set; }
        public virtual DbSet<RO_Functionality_Density_Values> RO_Functionality_Density_Values { get; set; }
        public virtual DbSet<RO_Functionality_Status> RO_Functionality_Status { get; set; }
        public virtual DbSet<RO_FunctionalityRating> RO_FunctionalityRating { get; set; }
        public virtual DbSet<RO_Group> RO_Group { get; set; }
        public virtual DbSet<RO_Historic_Significance> RO_Historic_Significance { get; set; }
        public virtual DbSet<RO_House_Appliance> RO_House_Appliance { get; set; }
        public virtual DbSet<RO_House_Classification> RO_House_Classification { get; set; }
        public virtual DbSet<RO_IFSXRef> RO_IFSXRef { get; set; }
        public virtual DbSet<RO_Inspection_Reason> RO_Inspection_Reason { get; set; }
        public virtual DbSet<RO_Inspection_Type> RO_Inspection_Type { get; set; }
        public virtual DbSet<RO_Issue> RO_Issue { get; set; }
        public virtual DbSet<RO_Location> RO_Location { get; set; }
        public virtual DbSet<RO_Material_Category> RO_Material_Category { get; set; }
        public virtual DbSet<RO_Organization_Type> RO_Organization_Type { get; set; }
        public virtual DbSet<RO_Paint_Type> RO_Paint_Type { get; set; }
        public virtual DbSet<RO_PaintSubstrate> RO_PaintSubstrate { get; set; }
        public virtual DbSet<RO_Role> RO_Role { get; set; }
        public virtual DbSet<RO_Seismic_BuildingType> RO_Seismic_BuildingType { get; set; }
        public virtual DbSet<RO_Seismic_BuildingUse> RO_Seismic_BuildingUse { get; set; }
        public virtual DbSet<RO_Seismic_Modifiers> RO_Seismic_Modifiers { get; set; }
        public virtual DbSet<RO_Seismic_ModifierType> RO_Seismic_ModifierType { get; set; }
        public virtual DbSet<RO_Seismic_Occupancy> RO_Seismic_Occupancy { get; set; }
        public virtual DbSet<RO_Seismic_Seismicity> RO_Seismic_Seismicity { get; set; }
        public virtual DbSet<RO_Seismic_SoilType> RO_Seismic_SoilType { get; set; }
        public virtual DbSet<RO_SeismicCode> RO_SeismicCode { get; set; }
        public virtual DbSet<RO_Status> RO_Status { get; set; }
        public virtual DbSet<RO_Sub_Component> RO_Sub_Component { get; set; }
        public virtual DbSet<RO_SubIssue> RO_SubIssue { get; set; }
        public virtual DbSet<RO_SubIssue_Model> RO_SubIssue_Model { get; set; }
        public virtual DbSet<RO_SubIssue_Wizard> RO_SubIssue_Wizard { get; set; }
        public virtual DbSet<RO_SubIssueDisallowed> RO_SubIssueDisallowed { get; set; }
        public virtual DbSet<RO_System> RO_System { get; set; }
        public virtual DbSet<RO_Units_Conversion> RO_Units_Conversion { get; set; }
        public virtual DbSet<RO_Usetype> RO_Usetype { get; set; }
        public virtual DbSet<CMC_Family> CMC_Family { get; set; }
        public virtual DbSet<RO_UseType_Conversion> RO_UseType_Conversion { get; set; }
        public virtual DbSet<RO_WorkCode> RO_WorkCode { get; set; }
        public virtual DbSet<RO_Section_Details> RO_Section_Details { get; set; }
        public virtual DbSet<RSL_Family> RSL_Family { get; set; }
        public virtual DbSet<RSL_Record> RSL_Record { get; set; }
        public virtual DbSet<RSL_Set> RSL_Set { get; set; }
        public virtual DbSet<Standard> Standards { get; set; }
        public virtual DbSet<StandardMeasure> StandardMeasures { get; set; }
        public virtual DbSet<StandardPolicy> StandardPolicies { get; set; }
        public virtual DbSet<Sample_Subcomponent> Sample_Subcomponent { get; set; }
        public virtual DbSet<Sample_Data> Sample_Data { get; set; }
        public virtual DbSet<Scenario> Scenarios { get; set; }
        public virtual DbSet<PrioritizationScheme> PrioritizationSchemes { get; set; }
        public virtual DbSet<ScenarioPerformance_Record> ScenarioPerformance_Record { get; set; }
        public virtual DbSet<ScenarioWorkItem> ScenarioWorkItems { get; set; }
        public virtual DbSet<PSAHPScore> PSAHPScores { get; set; }
        public virtual DbSet<PSMeasureLabel> PSMeasureLabels { get; set; }
        public virtual DbSet<PSObjective> PSObjectives { get; set; }
        public virtual DbSet<ISR_Tree> ISR_Tree { get; set; }
        public virtual DbSet<ScenarioFunding> ScenarioFundings { get; set; }
        public virtual DbSet<QueryLine> QueryLines { get; set; }
        public virtual DbSet<QueryLineCondition> QueryLineConditions { get; set; }
        public virtual DbSet<ScenarioWorkItemScore> ScenarioWorkItemScores { get; set; }
        public virtual DbSet<ScenarioQueuedLock> ScenarioQueuedLocks { get; set; }
        public virtual DbSet<ScenarioOrganization> ScenarioOrganizations { get; set; }
        public virtual DbSet<ScenarioSystem> ScenarioSystems { get; set; }
        public virtual DbSet<Sample_Subcomp_Distress> Sample_Subcomp_Distress { get; set; }
        /// <summary>
        /// Assessments and AssessmentTargetTypes are cached by LookupDataManager for generation.
        /// Instances, sets and results are the kinds of object IAmAssessibleExtensions creates in
        /// memory.
        /// </summary>
        public virtual DbSet<Assessment> Assessments { get; set; }
        public virtual DbSet<AssessmentInstance> AssessmentInstances { get; set; }
        public virtual DbSet<AssessmentQuestion> AssessmentQuestions { get; set; }
        public virtual DbSet<AssessmentResult> AssessmentResults { get; set; }
        public virtual DbSet<AssessmentSet> AssessmentSets { get; set; }
        public virtual DbSet<AssessmentTargetType> AssessmentTargetTypes { get; set; }
        public virtual DbSet<ScenarioStatus> ScenarioStatuses { get; set; }
        public virtual DbSet<Sample_Location> Sample_Location { get; set; }
        public virtual DbSet<SectionDetail> SectionDetails { get; set; }
        public virtual DbSet<FCI_Policy> FCI_Policy { get; set; }
        public virtual DbSet<StandardFCIPolicy> StandardFCIPolicies { get; set; }
        public virtual DbSet<ScenarioFciPolicy> ScenarioFciPolicies { get; set; }

        /// <summary>
        /// Calls the CleanImpact function import with no parameters and returns what
        /// ExecuteFunction reports, the number of rows affected.
        /// </summary>
        public virtual int CleanImpact()
        {
            var objectContext = ((IObjectContextAdapter)this).ObjectContext;
            return objectContext.ExecuteFunction("CleanImpact");
        }

        /// <summary>
        /// Same pattern as CleanImpact: no parameters, and the rows-affected count is returned.
        /// </summary>
        public virtual int CleanOrphanedScenarios()
        {
            var objectContext = ((IObjectContextAdapter)this).ObjectContext;
            return objectContext.ExecuteFunction("CleanOrphanedScenarios");
        }

        /// <summary>
        /// A null argument becomes a parameter with only a type, so the function receives a typed
        /// null instead of losing the parameter. The years go as int and DoCopyCurrentFiscalYear as
        /// bool. copyID is passed exactly as the caller built it. After the call, the caller can
        /// read from it any value the function writes back, as with an output parameter.
        /// </summary>
        public virtual int CopyOrgData(string orgID, Nullable<int> startYear, Nullable<int> endYear, string parentID, ObjectParameter copyID, Nullable<bool> doCopyCurrentFiscalYear)
        {
            var orgIDParameter = orgID != null ?
                new ObjectParameter("OrgID", orgID) :
                new ObjectParameter("OrgID", typeof(string));

            var startYearParameter = startYear.HasValue ?
                new ObjectParameter("StartYear", startYear) :
                new ObjectParameter("StartYear", typeof(int));

            var endYearParameter = endYear.HasValue ?
                new ObjectParameter("EndYear", endYear) :
                new ObjectParameter("EndYear", typeof(int));

            var parentIDParameter = parentID != null ?
                new ObjectParameter("ParentID", parentID) :
                new ObjectParameter("ParentID", typeof(string));

            var doCopyCurrentFiscalYearParameter = doCopyCurrentFiscalYear.HasValue ?
                new ObjectParameter("DoCopyCurrentFiscalYear", doCopyCurrentFiscalYear) :
                new ObjectParameter("DoCopyCurrentFiscalYear", typeof(bool));

            var objectContext = ((IObjectContextAdapter)this).ObjectContext;
            return objectContext.ExecuteFunction("CopyOrgData", orgIDParameter, startYearParameter, endYearParameter, parentIDParameter, copyID, doCopyCurrentFiscalYearParameter);
        }

        /// <summary>
        /// copyID is sent as a string; null becomes a typed string null.
        /// </summary>
        public virtual int DeleteOrgData(string copyID)
        {
            var copyIDParameter = copyID != null ?
                new ObjectParameter("CopyID", copyID) :
                new ObjectParameter("CopyID", typeof(string));

            var objectContext = ((IObjectContextAdapter)this).ObjectContext;
            return objectContext.ExecuteFunction("DeleteOrgData", copyIDParameter);
        }

        /// <summary>
        /// scenarioId is sent as a string; null becomes a typed string null.
        /// </summary>
        public virtual int DeleteScenarioWorkItemsAndPerfRecords(string scenarioId)
        {
            var scenarioIdParameter = scenarioId != null ?
                new ObjectParameter("ScenarioId", scenarioId) :
                new ObjectParameter("ScenarioId", typeof(string));

            var objectContext = ((IObjectContextAdapter)this).ObjectContext;
            return objectContext.ExecuteFunction("DeleteScenarioWorkItemsAndPerfRecords", scenarioIdParameter);
        }

        /// <summary>
        /// The DbFunction attribute maps this method to GetChildOrgs in the ImpactContext model
        /// namespace, so it can appear inside LINQ to Entities queries. Called directly, it builds
        /// a composable query that runs only when enumerated. A null orgID is sent as a typed Guid
        /// null.
        /// </summary>
        [DbFunction("ImpactContext", "GetChildOrgs")]
        public virtual IQueryable<GetChildOrgs_Result> GetChildOrgs(Nullable<Guid> orgID)
        {
            var orgIDParameter = orgID.HasValue ?
                new ObjectParameter("OrgID", orgID) :
                new ObjectParameter("OrgID", typeof(Guid));

            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<GetChildOrgs_Result>("[ImpactContext].[GetChildOrgs](@OrgID)", orgIDParameter);
        }

        /// <summary>
        /// Accepts either a full connection string or the name=... form.
        /// </summary>
        public ImpactContext(string connection) : base(connection)
        {
            // Reading SqlProviderServices.Instance gives this assembly a direct reference to
            // EntityFramework.SqlServer, so that assembly is copied along with it. The value
            // itself is not used.
            var ensureDLLIsCopied = System.Data.Entity.SqlServer.SqlProviderServices.Instance;
            // In seconds. It applies to every command this context runs, including the function
            // calls above.
            this.Database.CommandTimeout = 180;
        }

        /// <summary>
        /// Only DbEntityValidationException is caught; other exceptions propagate unchanged.
        /// </summary>
        public override int SaveChanges()
        {
            try
            {
                return base.SaveChanges();
            }
            catch (System.Data.Entity.Validation.DbEntityValidationException ex)
            {
                // Each message reads Entity.Property: error, e.g. Facility.Name: The Name field is
                // required. All messages are joined with "; ".
                var errorMessages = new List<string>();
                foreach (var result in ex.EntityValidationErrors)
                {
                    var entityName = result.Entry.Entity.GetType().Name;
                    foreach (var error in result.ValidationErrors)
                        errorMessages.Add(entityName + "." + error.PropertyName + ": " + error.ErrorMessage);
                }
                var errorLog = string.Join("; ", errorMessages);
                // The new exception keeps the original EntityValidationErrors, so callers can
                // still inspect each error.
                throw new System.Data.Entity.Validation.DbEntityValidationException(ex.Message + " The validation errors are: " + errorLog, ex.EntityValidationErrors);
            }
        }
    }
}
