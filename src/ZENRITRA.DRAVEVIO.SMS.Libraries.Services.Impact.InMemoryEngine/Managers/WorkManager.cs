/*
 * Simulates one fiscal year of work for an owner. SetStandards gives workable sections and
 * facilities standards from the site's policy sequence. GenerateWorkItems creates critical,
 * regular, sample and functional items wherever a section or building falls short of its standard.
 * CopyUsersIncompleteWorkItemsFromPreviousYear re-costs unfinished work from the year before.
 * FundWorkItems budgets the year's work against funding sources or FCI targets, and
 * CompleteWorkItems applies funded work to facilities, sections and inspections. The fixed year
 * m_FY and the cached activity ids tie these steps together.
 */
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine.Analyzers;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine.Entities;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine.Modules;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading.Tasks;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine.Managers
{
    public class WorkManager
    {
        #region Constants

        /// <summary>
        /// CI given to a section by a simulated repair in PerformComponentSectionWorkItem.
        /// </summary>
        private const int SCENARIO_REPAIR_CI = 95;
        
        #endregion
        
        #region Members

        private IWorkManageable _owner;
        /// <summary>
        /// Fiscal year of the construction date under the configuration. It is set once, so one
        /// manager serves one year, and every work item it creates, funds or completes uses it.
        /// </summary>
        private int m_FY;
        private DateTime _currentDate;
        /// <summary>
        /// Set only by the first constructor; the second leaves both flags false and _previousFY
        /// null.
        /// </summary>
        private bool _generateSampleWorkItems;
        private bool _trustPreviousFYCompletedItems;
        /// <summary>
        /// Comma-separated fiscal years whose committed work counts as already done. Empty entries,
        /// such as one after a trailing comma, are skipped.
        /// </summary>
        private string _previousFY;
        private LookupDataManager _lookupManager;
        /// <summary>
        /// Activity ids cached from the lookup manager. They are compared with ActivityLink to
        /// choose how an item is costed, generated and completed.
        /// </summary>
        private Guid _RepairActivityId;
        private Guid _ReplaceActivityId;
        private Guid _PaintActivityId;
        private Guid _ConstructActivityId;
        private Guid _DemolishActivityId;
        private Guid _ModernizeActivityId;
        /// <summary>
        /// Deferred query, re-evaluated against BuildingStatuses each time it is enumerated.
        /// </summary>
        private IEnumerable<short> buildingStatusIdsThatGenerateWork;
        private ConfigurationManager _configManager;
        private FCI_Policy _fciPolicy;
        private Guid _scenarioID;
        /// <summary>
        /// Set only by the second constructor. True makes SetBuildingStandards build FCI target
        /// records. In unconstrained funding, only an explicit false marks the year's work
        /// Budgeted; null or true leave it Identified.
        /// </summary>
        private bool? _fci_Funding;
        /// <summary>
        /// Passed in by the caller and shared with it. SetFciPolicy adds target records to it, and
        /// SetWorkItemFciFunding spends them down.
        /// </summary>
        private HashSet<ScenarioFciPolicy> _scenarioFciPolicy;
        /// <summary>
        /// When true, constrained funding spends per-building FCI targets instead of funding
        /// sources.
        /// </summary>
        public bool? FciGoal = null;

        #endregion

        #region Enums

        /// <summary>
        /// Stored as an int in WorkItem.WorkCode. CreateBuildingWorkItem picks Demolition,
        /// Modernization or NewFootprint, and regular section work gets Sustainment.
        /// </summary>
        public enum WorkCodeType
        {
            Sustainment = 1,
            Modernization = 2,
            Demolition = 3,
            NewFootprint = 4
        }

        public enum Level { Site, Complex, Building };
        public enum WIType { ComponentSectionWorkItem = 1, FacilityWorkItem = 2, Project = 3, RoofSectionWorkItem = 4 }
        #endregion

        #region EventHandlers

        public event StatusChangeEventHandler StatusChange;

        public delegate void StatusChangeEventHandler(string message, double percentage);

        #endregion

        #region Constructor

        /// <summary>
        /// Shared by both constructors. SetSectionActivityIDs reads the ID of each of the six
        /// activities, so all of them must exist in the lookup manager.
        /// </summary>
        private void Initialize(IWorkManageable oOwner, DateTime currentDate, LookupDataManager lookupManager, ConfigurationManager configManager)
        {
            _currentDate = currentDate;
            // m_FY follows the configuration's fiscal-year rule for currentDate and is not changed
            // afterwards.
            m_FY = configManager.FiscalYear(_currentDate);
            _owner = oOwner;
            _lookupManager = lookupManager;
            _configManager = configManager;
            buildingStatusIdsThatGenerateWork = _lookupManager.BuildingStatuses.Where(bs => bs.GeneratesWork).Select(s => s.Bldg_Status_ID);
            SetSectionActivityIDs();
        }
            
        /// <summary>
        /// The plain-simulation constructor. It leaves _scenarioFciPolicy null, so FciGoal must not
        /// be set true on such a manager, because SetWorkItemFciFunding reads that set.
        /// </summary>
        public WorkManager(
            IWorkManageable oOwner,
            DateTime currentDate,
            LookupDataManager lookupManager,
            ConfigurationManager configManager, 
            bool generateSampleWorkItems = false, 
            bool trustPreviousFYCompletedItems = false, 
            string previousFY = "")
        {
            Initialize(oOwner, currentDate, lookupManager, configManager);
            _generateSampleWorkItems = generateSampleWorkItems;
            _trustPreviousFYCompletedItems = trustPreviousFYCompletedItems;
            _previousFY = previousFY;
        }

        /// <summary>
        /// The FCI constructor. Sample generation and trust in previous-year completions stay off.
        /// </summary>
        public WorkManager(IWorkManageable oOwner, DateTime currentDate, LookupDataManager lookupManager, ConfigurationManager configManager, bool? fci_Funding, Guid scenarioID, HashSet<ScenarioFciPolicy> scenarioFciPolicy)
        {
            Initialize(oOwner, currentDate, lookupManager, configManager);
            _fci_Funding = fci_Funding;
            _scenarioID = scenarioID;
            _scenarioFciPolicy = scenarioFciPolicy;
        }

        #endregion
        
        #region Public Methods

        /// <summary>
        /// The first call on a manager walks the sites one at a time and only then sets
        /// firstYearRan. Every later call runs the sites in parallel with Parallel.ForEach.
        /// </summary>
        private void GenerateWorkItems(IWorkManageable asset, DateTime dateToBeCompleted, string entityConnectionString=null)
        {
            if (firstYearRan)
            {
                Parallel.ForEach(asset.AllSites, 
                    s => 
                    {
                        GenerateWorkItems(s, dateToBeCompleted, entityConnectionString); 
                    });
            }
            else
            {
                // ToList takes the list of sites once, before any work is generated.
                asset.AllSites.ToList().ForEach(s => GenerateWorkItems(s, dateToBeCompleted, entityConnectionString));
                firstYearRan = true;
            }
        }

        private bool firstYearRan = false;

        /// <summary>
        /// Section work is generated before functional work for each site.
        /// </summary>
        private void GenerateWorkItems(Site site, DateTime dateToBeCompleted, string entityConnectionString = null)
        {
            GenerateSectionWorkItems(site, dateToBeCompleted, entityConnectionString);
            GenerateFunctionalWorkItems(site);
        }

        /// <summary>
        /// Generates all work items for this building
        /// </summary>
        public void GenerateWorkItems(DateTime dateToBeCompleted, string entityConnectionString = null)
        {
            // Requires an owner that exposes AllSites. Each site's sections and facilities are
            // then filtered by that site's own data.
            GenerateWorkItems(_owner, dateToBeCompleted, entityConnectionString);
        }

        private void ClearWorkItems(Site site)
        {
            StatusChange?.Invoke("Deleting existing workorders", 0.0);

            var buildingStatusIdsThatGenerateWork = _lookupManager.BuildingStatuses
                                                        .Where(bs => bs.GeneratesWork).Select(s => s.Bldg_Status_ID);

            var facilitiesThatGenerateWork = site.AllFacilities.Where(f => buildingStatusIdsThatGenerateWork.Contains(f.Status_ID)); 
            var facilitiesIdsThatGenerateWork = facilitiesThatGenerateWork.Select(f => f.ID);

            var oldWorkItems = facilitiesThatGenerateWork.SelectMany(f => f.FacilityWorkItems)
                .Where(w => w.FundingFY == m_FY && w.ProjectLink == null && w.Source == "Simulated")
                .Where(wi => facilitiesIdsThatGenerateWork.Contains(wi.MILink));
        }

        /// <summary>
        /// Builds a Dynamic LINQ where clause by pairing Measures[i], a measure type id, with
        /// Values[i], joining the parts with and. With a QueryLookUp, the value is compared by data
        /// type: G through Guid.Parse, S and Y quoted, others bare. Without one, the value is an
        /// interval id: B compares to the interval minimum as a boolean, and other types to the
        /// closed range Minimum..Maximum. For example, an S measure A with value X and an interval
        /// measure B over 5..10 give ' A="X" and  B&gt;=5 and B&lt;=10'. No measures returns null.
        /// </summary>
        private string BuildMeasureValueDynamicLinqQuery(ArrayList Measures, ArrayList Values)
        {
            string linqWhereClause = null;
            MeasureType oMeasureType;

            for (int i = 0; i <= Measures.Count - 1; i++)
            {
                oMeasureType = GetMeasureTypeById((Guid)Measures[i]);
                if (i > 0 && !String.IsNullOrEmpty(linqWhereClause))
                {
                    linqWhereClause += " and ";
                }
                //if there is a lookup
                if (!string.IsNullOrEmpty(oMeasureType.QueryLookUp))
                {
                    switch (oMeasureType.MeasureDataType.DataTypeCode)
                    {
                        case "G":
                            linqWhereClause += $" {oMeasureType.KeyField}= Guid.Parse(\"{Values[i]}\")";
                            break;
                        case "S":
                            linqWhereClause += $" {oMeasureType.KeyField}=\"{Values[i]}\"";
                            break;
                        case "Y":
                            linqWhereClause += $" {oMeasureType.KeyField}=\"{Values[i]}\"";
                            break;
                        default:
                            linqWhereClause += $" {oMeasureType.KeyField}={Values[i]}";
                            break;
                    }
                }
                else if (oMeasureType.MeasureDataType != null)
                {
                    // First throws when no interval has this id, and Guid.Parse throws when the
                    // value is not a Guid string.
                    var interval = _lookupManager.Intervals.First(ival => ival.IntervalID == Guid.Parse(Values[i].ToString()));
                    if (oMeasureType.MeasureDataType.DataTypeCode == "B")
                    {
                        // The minimum is converted to a boolean and written as True or False.
                        linqWhereClause = linqWhereClause + " "
                                          + oMeasureType.KeyField + "="
                                          + Convert.ToBoolean(interval.Minimum);
                    }
                    else
                    {
                        linqWhereClause += $" {oMeasureType.KeyField}>={interval.Minimum} and {oMeasureType.KeyField}<={interval.Maximum}";
                    }
                }

            }

            return linqWhereClause;
        }

        public void SetStandards()
        {
            SetStandards(_owner);
        }

        /// <summary>
        /// Organizations recurse into their child hierarchies and sites get both passes. Any other
        /// owner type throws NotImplementedException.
        /// </summary>
        private void SetStandards(IWorkManageable asset)
        {
            if (asset is Organization)
            {
                var organizations = (Organization) asset;
                organizations.ChildOrganizationHierarchies.ToList()
                    .ForEach(co => SetStandards((IWorkManageable) co));
            }
            else if (asset is Site)
            {
                var site = (Site) asset;
                // One MasterBuilding3 snapshot as of _currentDate serves both passes, so they
                // filter the same rows.
                var masterBuildingsList = WorkQueryLists.GetMasterBuilding3(site, _currentDate).ToHashSet();

                SetSectionStandards(site, masterBuildingsList);
                SetBuildingStandards(site, masterBuildingsList);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Does nothing unless the organization has a policy sequence with a default condition
        /// standard. Every workable section is first reset to that default. Each Building-class
        /// policy, in PolicyOrder, then gives its StandardPolicy's standard to matching sections
        /// still on the default. A section matched by policies 1 and 2 keeps policy 1's standard,
        /// unless policy 1's standard is the default itself, in which case policy 2 can still
        /// change it.
        /// </summary>
        private void SetSectionStandards(Site site, HashSet<MasterBuilding3> masterBuildingsList)
        {
            var policySeq = site.Organization_Building.PolicySequence;
            var dfltStandard = policySeq?.DefaultCondStandard;
            if (policySeq == null || dfltStandard == null)
                return;

            // Set all Component_Sections to default standard
            var sectionsToUpdate = GetSectionsThatCanGenerateWork(site).Distinct().ToList();

            // Progress is reported before each step, so it runs from 0 to (n-1)/n. An empty list
            // never divides by zero because the lambda never runs.
            long lCount = 0;
            var totalSections = sectionsToUpdate.Count();
            sectionsToUpdate.ForEach(s =>
            {
                StatusChange?.Invoke("Setting default section standard.", (double)lCount / totalSections);
                s.Standard = dfltStandard;
                lCount++;
            });


            // Work through the ordered list of policies for the sections/building and set standards accordingly
            var policyOrders =
                site.Organization_Building.PolicySequence.PolicySeqPolicies.OrderBy(psp => psp.PolicyOrder)
                    .ToList(); //order by policy order so we set them in proper precedence: the first policy wins, later ones only change sections still on the default

            lCount = 0;
            foreach (var oPolSeqPol in policyOrders)
            {
                // Policies of other classes are skipped but still count toward progress.
                if (oPolSeqPol.Policy.PolicyClass == "Building")
                {
                    StatusChange?.Invoke("Assigning standards for policy: " + oPolSeqPol.Policy.PolicyName, ((double)lCount / policyOrders.Count));


                    var oPol = oPolSeqPol.Policy;
                    // A policy without Measure1 has nothing to match and is skipped. Measure i is
                    // paired with value i, and values are collected only down an unbroken chain of
                    // Measure2, Measure3 and Measure4. The set measures are therefore expected to
                    // fill the slots from Measure1 onward without gaps.
                    if (oPol.Measure1 != null)
                    {
                        //for standard measures, just the measure types, because these specified the columns in StandardPolicy
                        //then I can match those back up to the column values
                        var measures = new ArrayList();
                        measures.Add(oPol.Measure1);
                        if (oPol.Measure2 != null)
                            measures.Add(oPol.Measure2);
                        if (oPol.Measure3 != null)
                            measures.Add(oPol.Measure3);
                        if (oPol.Measure4 != null)
                            measures.Add(oPol.Measure4);

                        //then up in the linq query build the query itself
                        foreach (var standardPolicy in oPol.StandardPolicies)
                        {
                            var values = new ArrayList();
                            values.Add(standardPolicy.Field1Value);
                            if (oPol.Measure2 != null)
                            {
                                values.Add(standardPolicy.Field2Value);
                                if (oPol.Measure3 != null)
                                {
                                    values.Add(standardPolicy.Field3Value);
                                    if (oPol.Measure4 != null)
                                        values.Add(standardPolicy.Field4Value);
                                }
                            }

                            string whereClause = BuildMeasureValueDynamicLinqQuery(measures, values);


                            // Selecting only sections still on the default keeps an earlier match
                            // from being overwritten by later policies or later StandardPolicy
                            // rows.
                            var sectionsToChange = masterBuildingsList.AsQueryable()
                                    .Where(whereClause)
                                    .Where(m => m.Section != null && m.Section.Standard == dfltStandard)
                                    .Select(mb => mb.Section).Distinct().ToList();

                              //need the final select as I can't get the Section w/o loading the whole MasterBuilding entity, this way,
                              // I only get the bare bones I need

                            long sCount = 0;
                            long totalSectionsToUpdate = sectionsToChange.Count();

                            foreach (var oComponentSect in sectionsToChange)
                            {
                                StatusChange?.Invoke(
                                    "Setting selected section standards.",
                                    (double)sCount / totalSectionsToUpdate);
                                oComponentSect.Standard = standardPolicy.Standard;
                                sCount++;
                            }
                        }
                    }
                }
                lCount++;
            }
        }

        /// <summary>
        /// First throws InvalidOperationException for an id not in MeasureTypes.
        /// </summary>
        private MeasureType GetMeasureTypeById(Guid id)
        {
            return _lookupManager.MeasureTypes.First(m => m.MT_ID == id);
        }

        /// <summary>
        /// The facility counterpart of the section pass. It uses BuildingFunctionality policies and
        /// the same rule that only facilities still on the default are changed. It runs only when
        /// DefaultFunctionalityStandard is set, and the value it applies is DefaultFuncStandard.
        /// With FCI funding on, FCI target records are built before the policies run.
        /// </summary>
        public void SetBuildingStandards(Site site, HashSet<MasterBuilding3> masterBuildingsList)
        {
            if (site.Organization_Building.PolicySequence != null)
            {
                if (site.Organization_Building.PolicySequence.DefaultFunctionalityStandard != null)
                {
                    // Set all Facilities to default standard
                    var defStndrd = site.Organization_Building.PolicySequence.DefaultFuncStandard;
                    var facilitiesToUpdate = GetFacilitiesThatCanGenerateWork(site).ToList();
                    
                    long lCount = 0;
                    long totalCount = facilitiesToUpdate.Count();
                    facilitiesToUpdate.ForEach(f =>
                    {
                        StatusChange?.Invoke("Setting default building standard.", ((double)lCount / totalCount));
                        f.Standard = defStndrd;
                        lCount++;
                    });

                    
                    lCount = 0;
                    

                    // Work through ordered list of policies for the building and set standards accordingly

                    // if fci_Funding is true, then we should set up a policy based on the preset 
                    if (_fci_Funding == true)
                    {
                        //get the FCI policy
                        _fciPolicy = site.Organization_Building.FCIPolicy;
                        // FCI funding without an FCIPolicy on the organization stops the pass with
                        // an exception. By then, facilities have already been reset to the
                        // default.
                        if (_fciPolicy == null)
                        {
                            throw new Exception("FCI-based Funding is specified, but FCI Policy is not set.");
                        }
                        SetFciPolicy(site, masterBuildingsList);
                    }

                    // Policies are taken by ascending PolicyOrder, and those of other classes only
                    // advance progress.
                    var policyOrders = site.Organization_Building.PolicySequence.PolicySeqPolicies.OrderBy(psp => psp.PolicyOrder).ToList();

                    foreach (PolicySeqPolicy oPolSeqPol in policyOrders)
                    {
                        if (oPolSeqPol.Policy.PolicyClass == "BuildingFunctionality")
                        {
                            StatusChange?.Invoke("Assigning standards for policy: " + oPolSeqPol.Policy.PolicyName, ((double)lCount / policyOrders.Count));

                            var oPol = oPolSeqPol.Policy;

                            if (oPol.Measure1 != null)
                            {
                                var measures = new ArrayList();

                                measures.Add(oPol.Measure1);
                                if (oPol.Measure2 != null)
                                    measures.Add(oPol.Measure2);
                                if (oPol.Measure3 != null)
                                    measures.Add(oPol.Measure3);
                                if (oPol.Measure4 != null)
                                    measures.Add(oPol.Measure4);

                                foreach (StandardPolicy aStndrdPol in oPol.StandardPolicies)
                                {
                                    var values = new ArrayList();
                                    values.Add(aStndrdPol.Field1Value);
                                    if (oPol.Measure2 != null)
                                    {
                                        values.Add(aStndrdPol.Field2Value);
                                        if (oPol.Measure3 != null)
                                        {
                                            values.Add(aStndrdPol.Field3Value);
                                            if (oPol.Measure4 != null)
                                                values.Add(aStndrdPol.Field4Value);
                                        }
                                    }

                                    string whereClause = BuildMeasureValueDynamicLinqQuery(measures, values);

                                    // Example: a row with standard S matches two facilities still
                                    // on the default, and both get S. A later row matching one of
                                    // them leaves it on S.
                                    var selectedFacilities = masterBuildingsList.AsQueryable().Where(whereClause)
                                        .Where(m => m.Facility != null && m.Facility.Standard == defStndrd)
                                        .Select(mb => mb.Facility).Distinct().ToList();

                                    long lCount2 = 0;
                                    long totalfacilitiesToUpdate = selectedFacilities.Count();

                                    selectedFacilities.ForEach(f =>
                                    {
                                        StatusChange?.Invoke("Setting selected building standards.", ((double)lCount2 / totalfacilitiesToUpdate));
                                        f.Standard = aStndrdPol.Standard;
                                        lCount2++;
                                    });
                                }
                            }
                        }
                        lCount += 1;
                    }
                }
            }
        }

        /// <summary>
        /// For each StandardFCIPolicy row with a positive FCIStandard, adds one ScenarioFciPolicy
        /// per facility matching the row's measure values. Each record holds the facility's
        /// replacement cost and current FCI, the row's target, and this scenario and year. A
        /// facility matched by two rows gets two records, and nothing is added when Measure1 is
        /// null. Values pair with measures as in SetSectionStandards.
        /// </summary>
        private void SetFciPolicy(Site site, HashSet<MasterBuilding3> masterBuildingsList)
        {

            //if fci_Funding is true, we want to select all buildings
            ArrayList measures, values;

            if (_fciPolicy.Measure1 != null)
                {
                measures = new ArrayList();
                measures.Add(_fciPolicy.Measure1);
                if (_fciPolicy.Measure2 != null)
                    measures.Add(_fciPolicy.Measure2);
                if (_fciPolicy.Measure3 != null)
                    measures.Add(_fciPolicy.Measure3);
                if (_fciPolicy.Measure4 != null)
                    measures.Add(_fciPolicy.Measure4);


                foreach (StandardFCIPolicy aStndrdFciPol in _fciPolicy.StandardFCIPolicies)
                {
                    values = new ArrayList();
                    values.Add(aStndrdFciPol.Field1Value);
                    if (_fciPolicy.Measure2 != null)
                    {
                        values.Add(aStndrdFciPol.Field2Value);
                        if (_fciPolicy.Measure3 != null)
                        {
                            values.Add(aStndrdFciPol.Field3Value);
                            if (_fciPolicy.Measure4 != null)
                                values.Add(aStndrdFciPol.Field4Value);
                        }
                    }

                    string whereClause = BuildMeasureValueDynamicLinqQuery(measures, values);

                    var facilitiesToUpdate = masterBuildingsList.AsQueryable().Where(whereClause)
                                .Where(m => m.Facility != null && aStndrdFciPol.FCIStandard > 0)
                                .Select(mb => mb.Facility).Distinct().ToList();
                    long lCount2 = 0;
                    long totalfacilitiesToUpdate = facilitiesToUpdate.Count();

                    facilitiesToUpdate.ForEach(f =>
                    {
                        StatusChange?.Invoke("Setting selected building standards.", ((double)lCount2 / totalfacilitiesToUpdate));
                        // Each record carries _scenarioID and m_FY; SetWorkItemFciFunding uses the
                        // year to pick this year's records.
                        _scenarioFciPolicy.Add(new ScenarioFciPolicy()
                        {
                            ScenarioFciID = Guid.NewGuid(),
                            BldgID = f.ID,
                            PRV = f.Replacement_Cost,
                            TargetFCI = aStndrdFciPol.FCIStandard,
                            ScenarioLink = _scenarioID,
                            FiscalYear = Convert.ToInt16(m_FY),
                            CurrentFCI = f.FCI

                        });
                        lCount2++;
                    });
                }
            }
               

        }

        /// <summary>
        /// Works standard by standard, evaluating each workable building whose FI or PI is positive
        /// and below the standard's minimum. Example: MinimumFI 60 with FI 45 qualifies, while FI 0
        /// or null never does.
        /// </summary>
        private void GenerateFunctionalWorkItems(Site site)
        {
            StatusChange?.Invoke("Generating functional work items", 0.0);
            // Get all facilities that can generate work - then evaluate them on a per-standard basis
            var facilities = GetFacilitiesThatCanGenerateWork(site).Distinct();

            var distinctStandards = facilities.Select(s => s.Standard).Distinct().ToList();

            foreach (var standard in distinctStandards)
            {
                var STNDRD = standard;

                // The loop variable casts each facility to Building, so a facility of another type
                // in this list throws InvalidCastException.
                foreach (Building oBuilding in facilities.Where(f => f.Standard.StandardID == STNDRD.StandardID))
                {
                    if (oBuilding.FI != null && oBuilding.FI > 0 && oBuilding.FI < STNDRD.MinimumFI
                     || oBuilding.PI != null && oBuilding.PI > 0 && oBuilding.PI < STNDRD.MinimumPI)
                        EvaluateBuildingFunctionalityRequirements(oBuilding);
                }
            }
        }

        /// <summary>
        /// When AutoCreateCritical is on, critical sections are handled first and then left out of
        /// the regular pass, so a section gets one kind of evaluation. Regular candidates have
        /// ProjectedCI below RepairCI or RemainingServiceLife below MaximumRSL. Painted sections
        /// also qualify with ProjectedCCI below PaintCI or PaintRSL below MaximumRPL.
        /// </summary>
        private void GenerateSectionWorkItems(Site site, DateTime dateToBeCompleted, string entityConnectionString)
        {
            StatusChange?.Invoke("Generating condition work items", 0.0);

            // Year of dateToBeCompleted, used only by the sample pass; generated items use m_FY.
            int fiscalYear = _configManager.FiscalYear(dateToBeCompleted);
            SetSectionActivityIDs();
            
            if (_configManager.AutoCreateCritical)
            {
                GenerateCriticalWorkItems(site, dateToBeCompleted);
            }
            
            var componentSections = GetSectionsThatCanGenerateWork(site).Distinct();

            // Candidates are grouped by the Standard that SetStandards assigned, so that pass must
            // have run first.
            var listOfStandards = componentSections.Select(s => s.Standard).Distinct().ToList();
            var sectionList = componentSections.ToList();

            foreach (Standard standard in listOfStandards)
            {
                var STNDRD = standard;

                // The candidate filter uses strict comparisons. A section exactly at RepairCI is
                // not evaluated, even though EvaluateSectionWorkRequirements would repair at that
                // value.
                var sectionsWorkMightApplyTo = componentSections.Where(s => s.Standard.StandardID == STNDRD.StandardID && (s.ProjectedCI < standard.RepairCI || s.RemainingServiceLife < standard.MaximumRSL || s.Painted && (s.ProjectedCCI < standard.PaintCI || s.PaintRSL < standard.MaximumRPL)));

                if (_configManager.AutoCreateCritical)
                {
                    // A section counts as critical according to its latest inspection as of
                    // _currentDate.
                    sectionsWorkMightApplyTo = sectionsWorkMightApplyTo.Where(s => !s.LatestInspectionData(_currentDate).IsSectionCritical);
                }

                var sectionList2 = sectionsWorkMightApplyTo.ToList();

                // Committed work in the listed years is any item that is Budgeted, Offered,
                // Accepted, Closed, Awarded or Programmed. short.Parse throws on an entry that is
                // not a number.
                var sectionListForThisFY = new List<string>();
                if (_previousFY != null)
                    sectionListForThisFY = _previousFY.Split(',').Where(s => s != "").ToList();

                var completedWorkItems = new List<WorkItem>();
                foreach (var year in sectionListForThisFY)
                {
                    var year1 = year;
                    var temp = new List<WorkItem>();
                    temp =
                    _owner.AllWorkItems
                        .Where(w => w.FundingFY == short.Parse(year1) && (w.Status == (int)RO_Status.StatusType.Budgeted || w.Status == (int)RO_Status.StatusType.Offered || w.Status == (int)RO_Status.StatusType.Accepted || w.Status == (int)RO_Status.StatusType.Closed || w.Status == (int)RO_Status.StatusType.Awarded || w.Status == (int)RO_Status.StatusType.Programmed))
                        .ToList();

                    // Union merges each year's items without repeating one.
                    completedWorkItems = completedWorkItems.Union(temp).ToList();
                }

                foreach (var oSection in sectionList2)
                {
                    // Listed-year work only counts when trust is on and m_FY equals the current
                    // calendar year by DateTime.Now. A section with a committed component-section
                    // item in those years then gets no new work. In every other case, each
                    // candidate is evaluated.
                    if (_trustPreviousFYCompletedItems)
                    {
                        if (m_FY == DateTime.Now.Year)
                        {
                            //if use this year completions, skip
                            if (completedWorkItems.Count > 0)
                            {
                                var isThereAWorkItemForThisSection = false;
                                foreach (var workItem in completedWorkItems)
                                {
                                    // Items that are not component-section items give null and
                                    // never match.
                                    if ((workItem as ComponentSectionWorkItem)?.SectionLink == oSection.ID)
                                    {
                                        isThereAWorkItemForThisSection = true;
                                        break;
                                    }
                                }

                                if (isThereAWorkItemForThisSection)
                                    continue;

                                EvaluateSectionWorkRequirements(oSection, false, dateToBeCompleted,
                                    entityConnectionString);
                            }
                            else //there are no completedWorkItems
                            {
                                EvaluateSectionWorkRequirements(oSection, false, dateToBeCompleted, entityConnectionString);
                            }
                        }
                        else //you want to generate simulation for old year and need remainingneeds to be generated
                        {
                            EvaluateSectionWorkRequirements(oSection, false, dateToBeCompleted, entityConnectionString);
                        }
                        
                    }
                    else
                    {
                        EvaluateSectionWorkRequirements(oSection, false, dateToBeCompleted, entityConnectionString);
                    }
                }
            }
            
            // Sections with no component-section item in fiscalYear have each sample of their
            // latest inspection, as of dateToBeCompleted, checked. A sample below the section's
            // RepairCI, or below PaintCI for a painted section, is evaluated on its own.
            if (_generateSampleWorkItems)
            {
                var allSamples = componentSections.Where(sec => !sec.ComponentSectionWorkItems.Any(wi => wi.WorkFY == fiscalYear))
                    .SelectMany(sec => sec.LatestInspectionData(dateToBeCompleted).Samples);

                // The filter is strict: with RepairCI 70, a sample rated 65 qualifies and one
                // rated 70 does not.
                var samples = allSamples.Where(s => s.ComponentRating < s.Inspection_Data.Component_Section.Standard.RepairCI || (s.Inspection_Data.Component_Section.Painted && s.PaintRating < s.Inspection_Data.Component_Section.Standard.PaintCI));

                foreach (var oSample in samples)
                {
                    EvaluateSampleWorkRequirements(oSample, dateToBeCompleted); 
                }
            }
        }

        /// <summary>
        /// Returns facilities built no later than the current fiscal year whose status generates
        /// work. The asset must be an OrganizationHeirarchy or the cast throws
        /// InvalidCastException. The result is deferred and re-runs on each enumeration.
        /// </summary>
        public IEnumerable<Facility> GetFacilitiesThatCanGenerateWork(IWorkManageable asset)
        {
            var currentFiscalYear = _configManager.FiscalYear(_currentDate);
            return from f in ((OrganizationHeirarchy)asset).AllFacilities
                   where (f.YearConstructed <= currentFiscalYear &&
                          buildingStatusIdsThatGenerateWork.Contains(f.Status_ID))
                   select f;
        }

        /// <summary>
        /// A hierarchy yields the sections of its workable facilities. Any other asset is cast to
        /// Facility and yields its own sections only when its status generates work, without the
        /// construction year check. Sections with no inspection data as of _currentDate are left
        /// out either way.
        /// </summary>
        public IEnumerable<Component_Section> GetSectionsThatCanGenerateWork(IWorkManageable asset)
        {
            if (asset is OrganizationHeirarchy)
            {
                return from f in GetFacilitiesThatCanGenerateWork(asset)
                       from s in f.AllSections
                       where s.LatestInspectionData(_currentDate) != null
                       select s;
            }
            return buildingStatusIdsThatGenerateWork.Contains(((Facility)asset).Status_ID)
                        ? from s in ((Facility)asset).AllSections
                          where s.LatestInspectionData(_currentDate) != null
                          select s
                        : new List<Component_Section>();
        }

        /// <summary>
        /// Each lookup activity must exist, since its ID is read directly.
        /// </summary>
        private void SetSectionActivityIDs()
        {
            _RepairActivityId = _lookupManager.SectionRepairActivity.ID;
            _ReplaceActivityId = _lookupManager.SectionReplaceActivity.ID;
            _PaintActivityId = _lookupManager.SectionPaintActivity.ID;
            _ConstructActivityId = _lookupManager.BuildingConstructActivity.ID;
            _DemolishActivityId = _lookupManager.BuildingDemolishActivity.ID;
            _ModernizeActivityId = _lookupManager.BuildingModernizeActivity.ID;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Each workable section whose latest inspection marks it critical is evaluated in critical
        /// mode.
        /// </summary>
        private void GenerateCriticalWorkItems(Site site, DateTime dateToBeCompleted)
        {
            // Calc Sections that can generate work
            var sectionsWorkMightApplyTo = GetSectionsThatCanGenerateWork(site)
                .Distinct()
                .Where(s => s.LatestInspectionData(_currentDate).IsSectionCritical)
                .ToList();

            foreach (Component_Section oSection in sectionsWorkMightApplyTo)
            {
                EvaluateSectionWorkRequirements(oSection, true, dateToBeCompleted);
            }
        }

        /// <summary>
        /// A building that already has a non-section work item for m_FY is skipped, so this method
        /// adds at most one such item per year. PI below MinimumPI marks the building
        /// ToBeDemolished this year and adds a Construct item. Otherwise a Modernize item is added,
        /// with a description only when FI is below MinimumFI. Both items start with cost 0.
        /// </summary>
        private void EvaluateBuildingFunctionalityRequirements(Building Building)
        {
            string strCorrectionDesc = null;

            if (Building.FacilityWorkItems.Where(fwi => !(fwi is ComponentSectionWorkItem) && fwi.WorkFY == m_FY).FirstOrDefault() != null)
            {
                return;
            }

            // Example: MinimumPI 50 with PI 30 takes this branch even when FI is also low.
            if (Building.PI != null && Building.PI < Building.Standard.MinimumPI) // bldg has replacement requirement
            {
                Building.Status_ID = (short)RO_Building_Status.StatusType.ToBeDemolished;
                Building.Status_Year = (short)m_FY;
                CreateBuildingWorkItem(Building, GetCostActivityById(_ConstructActivityId), "Replace " + Building.DisplayLabel, 0);
            }
            else
            {
                if (Building.FI != null && Building.FI < Building.Standard.MinimumFI)
                {
                    strCorrectionDesc = "Address functionality issues in " + Building.DisplayLabel;
                }

                CreateBuildingWorkItem(Building, GetCostActivityById(_ModernizeActivityId), strCorrectionDesc, 0);
            }
        }

        /// <summary>
        /// The new item is funded and worked in m_FY, starts Identified, is sourced from
        /// Functionality and is linked to the site organization's Cost_MOA. Left(500) caps the
        /// description length.
        /// </summary>
        private void CreateBuildingWorkItem(Building oBldg, Cost_Activity oActivity, string sDesc, double dCost)
        {
            FacilityWorkItem oWorkItem = oBldg.AddWorkItem("", m_FY);
            oWorkItem.FundingFY = (short)m_FY;
            oWorkItem.WorkFY = (short)m_FY;
            oWorkItem.Description = sDesc.Left(500);
            oWorkItem.Quantity = oBldg.Quantity;
            oWorkItem.Status = (int)(RO_Status.StatusType.Identified);
            oWorkItem.SourceAsEnum = WorkItem.Sources.Functionality;
            oWorkItem.ActivityLink = oActivity.ID;
            // Demolition is matched by activity name and Modernization by id. Anything else, such
            // as the Construct activity, becomes NewFootprint.
            if (oActivity.Name == "Demolish")
            {
                oWorkItem.WorkCode = (int)WorkCodeType.Demolition;
            }
            else if (oActivity.ID == _ModernizeActivityId)
            {
                oWorkItem.WorkCode = (int)WorkCodeType.Modernization;
            }
            else
            {
                oWorkItem.WorkCode = (int)WorkCodeType.NewFootprint;
            }
            oWorkItem.ActualCost = dCost;
            oWorkItem.EstimatedCost = dCost;
            oWorkItem.Score = 0;
            oWorkItem.MustDo = false;
            oWorkItem.CostLink = oBldg.Site.Organization_Building.Cost_MOA.MOA_ID;
        }

        /// <summary>
        /// Chooses replace, repair or paint for a section and creates that work item.
        /// RemainingServiceLife below MaximumRSL means replace outright. Otherwise, ProjectedCI
        /// from 0 up to and including RepairCI means repair. Outside critical mode, a painted
        /// section with a short CCI or paint life and more than 2 years of service life means
        /// paint. Repair candidates and critical sections are then costed both ways and switch to
        /// replace when its ROI is higher. Paint is created only when nothing else was chosen.
        /// </summary>
        private void EvaluateSectionWorkRequirements(Component_Section oSection, bool bCheckCritical, DateTime dateToBeCompleted, string entityConnectionString = null)
        {
            Standard oStandard = oSection.Standard;

            string strCorrectionDesc = null;
            bool bPaintResult = false;
            bool bRepairResult = false;
            bool bReplaceResult = false;
            Component_Section_WorkItem_Analyzer oAnalyzer;

            if (oSection.RemainingServiceLife < oStandard.MaximumRSL)
            {
                bReplaceResult = true;
            }
            if (!bReplaceResult)
            {
                // Example: with RepairCI 70, ProjectedCI 70 and 40 both repair, but -1 does not,
                // since negative values are excluded.
                if ((oSection.ProjectedCI >= 0 && oSection.ProjectedCI <= oStandard.RepairCI))
                {
                    bRepairResult = true;
                }
                if (!bCheckCritical)
                {
                    // A section with 2 or fewer years of RemainingServiceLife is not painted.
                    if (oSection.Painted && oSection.ProjectedCCI >= 0 && (oSection.ProjectedCCI < oStandard.PaintCI || oSection.PaintRSL < oStandard.MaximumRPL) && oSection.RemainingServiceLife > 2)
                    {
                        bPaintResult = true;
                    }
                }
            }

            // One analyzer per section supplies, for m_FY, the replace, repair and paint figures
            // for whichever item is created.
            oAnalyzer = new Component_Section_WorkItem_Analyzer(_lookupManager, oSection, dateToBeCompleted, m_FY, true);

            if (bReplaceResult)
            {
                // Replacement is costed for the whole section quantity, or 0 when Quantity is
                // null.
                oAnalyzer.CalculateReplaceValues(m_FY, oSection.Quantity ?? 0, 0, -1, -1);
            }
            else if (bRepairResult || bCheckCritical) // Calculate both replace and repair ROI if we have to choose
            {
                oAnalyzer.CalculateReplaceValues(m_FY, oSection.Quantity ?? 0, 0, -1, -1);
                oAnalyzer.CalculateRepairValues(dateToBeCompleted, 0, -1, true, entityConnectionString);
                // Example: replace ROI 1.4 against repair ROI 1.1 switches to replace, while a tie
                // keeps repair.
                if (oAnalyzer.ReplaceData.ROI > oAnalyzer.RepairData.ROI)
                {
                    bRepairResult = false;
                    bReplaceResult = true;
                }
            }

            if (bReplaceResult)
            {
                // Descriptions combine the component label and the section label, and the section
                // label follows the UseUniformat setting.
                strCorrectionDesc = "Replace " + oSection.System_Component.DisplayLabel + " " + oSection.DisplayLabel(_configManager.UseUniformat);

                if (bCheckCritical)
                {
                    strCorrectionDesc += ", including critical distresses";
                }

                // Replace work item
                CreateSectionWorkItem(oSection, _ReplaceActivityId, strCorrectionDesc, oAnalyzer.ReplaceData.WorkCost, 0, oAnalyzer.ReplaceData.FundsGenerated, oAnalyzer.ReplaceData.RRRatio, oAnalyzer.ReplaceData.ROI, bCheckCritical, oAnalyzer.SectionData.RSLRecord, oSection.Quantity ?? 0);
            }
            else if (bRepairResult || bCheckCritical) // Create repair wi
            {
                // In critical mode a repair item is created even when the section missed the
                // repair threshold, and it is described as critical repair work.
                if (bRepairResult & !bCheckCritical)
                {
                    strCorrectionDesc = "Repair " + oSection.System_Component.DisplayLabel + " " + oSection.DisplayLabel(_configManager.UseUniformat);
                }
                else if (bRepairResult & bCheckCritical)
                {
                    strCorrectionDesc = "Repair " + oSection.System_Component.DisplayLabel + " " + oSection.DisplayLabel(_configManager.UseUniformat) + ", including critical distresses";
                }
                else if (bCheckCritical)
                {
                    strCorrectionDesc = "Critical repair work for " + oSection.System_Component.DisplayLabel + " " + oSection.DisplayLabel(_configManager.UseUniformat);
                }

                CreateSectionWorkItem(oSection, _RepairActivityId, strCorrectionDesc, oAnalyzer.RepairData.WorkCost, oAnalyzer.RepairPenaltyCost, oAnalyzer.RepairData.FundsGenerated, oAnalyzer.RepairData.RRRatio, oAnalyzer.RepairData.ROI, bCheckCritical, oAnalyzer.SectionData.RSLRecord, oSection.Quantity ?? 0);
            }

            // Paint figures are calculated only when paint is actually chosen.
            if (bPaintResult && !bCheckCritical && !bReplaceResult && !bRepairResult)
            {
                oAnalyzer.CalculatePaintValues(m_FY, -1, entityConnectionString);
                strCorrectionDesc = "Paint " + oSection.System_Component.DisplayLabel + " " + oSection.DisplayLabel(_configManager.UseUniformat);
                CreateSectionWorkItem(oSection, _PaintActivityId, strCorrectionDesc, oAnalyzer.PaintData.WorkCost, 0, 0, 0, 0, bCheckCritical, oAnalyzer.SectionData.RSLRecord, oSection.Quantity ?? 0);
            }

            
        }

        /// <summary>
        /// Tests one sample's ratings instead of the section's projections. It creates work on the
        /// section for the sample's quantity, naming the sample location in the description. A
        /// repairable sample is costed both ways and becomes a replace when replace ROI is higher.
        /// Paint is created only when no repair or replace was chosen.
        /// </summary>
        private void EvaluateSampleWorkRequirements(Sample_Data oSample, DateTime dateToBeCompleted)
        {
            Standard oStandard = oSample.Inspection_Data.Component_Section.Standard;
            Component_Section oSection = oSample.Inspection_Data.Component_Section;

            string strCorrectionDesc = null;
            bool bPaintResult = false;
            bool bRepairResult = false;
            bool bReplaceResult = false;
            Component_Section_WorkItem_Analyzer oAnalyzer;

            // Unlike the strict filter in GenerateSectionWorkItems, a rating equal to RepairCI
            // counts here.
            if (oSample.ComponentRating != null && oSample.ComponentRating >= 0 && oSample.ComponentRating <= oStandard.RepairCI)
            {
                bRepairResult = true;
            }
            if (oSection.Painted && oSample.PaintRating != null && oSample.PaintRating >= 0 && oSample.PaintRating >= 0 && oSample.PaintRating < oStandard.PaintCI)
            {
                bPaintResult = true;
            }

            oAnalyzer = new Component_Section_WorkItem_Analyzer(_lookupManager, oSection, dateToBeCompleted, m_FY, true);

            if (bReplaceResult)
            {
                oAnalyzer.CalculateReplaceValues(m_FY, oSample.Quantity ?? 0, 0, -1, -1);
            }
            else if (bRepairResult)
            {
                // Both figures are for the sample's quantity, not the section's.
                oAnalyzer.CalculateReplaceValues(m_FY, oSample.Quantity ?? 0, 0, -1, -1);
                oAnalyzer.CalculateRepairValues(dateToBeCompleted, 0, -1, true, null);
                if (oAnalyzer.ReplaceData.ROI > oAnalyzer.RepairData.ROI)
                {
                    bRepairResult = false;
                    bReplaceResult = true;
                }
            }

            if (bReplaceResult)
            {
                strCorrectionDesc = "Replace " + oSample.Sample_Location.Name + " " + oSection.System_Component.DisplayLabel + " " + oSection.DisplayLabel(_configManager.UseUniformat) + " - Sample Work Items";
                CreateSectionWorkItem(oSection,
                    _ReplaceActivityId,
                    strCorrectionDesc,
                    oAnalyzer.ReplaceData.WorkCost,
                    0,
                    oAnalyzer.ReplaceData.FundsGenerated,
                    oAnalyzer.ReplaceData.RRRatio,
                    oAnalyzer.ReplaceData.ROI,
                    false,
                    oAnalyzer.SectionData.RSLRecord,
                    oSample.Quantity ?? 0);
            }
            else if (bRepairResult || bPaintResult) // Create repair wi
            {
                if (bRepairResult)
                {
                    strCorrectionDesc = "Repair " + oSample.Sample_Location.Name + " " + oSection.System_Component.DisplayLabel + " " + oSection.DisplayLabel(_configManager.UseUniformat) + " - Sample Work Items";
                    CreateSectionWorkItem(oSection,
                        _RepairActivityId,
                        strCorrectionDesc,
                        oAnalyzer.RepairData.WorkCost,
                        oAnalyzer.RepairPenaltyCost,
                        oAnalyzer.RepairData.FundsGenerated,
                        oAnalyzer.RepairData.RRRatio,
                        oAnalyzer.RepairData.ROI,
                        false,
                        oAnalyzer.SectionData.RSLRecord,
                        oSample.Quantity ?? 0);
                }
            }

            if (bPaintResult && !bReplaceResult && !bRepairResult)
            {
                oAnalyzer.CalculatePaintValues(m_FY, -1, null);
                strCorrectionDesc = "Paint " + oSample.Sample_Location.Name + " " + oSection.System_Component.DisplayLabel + " " + oSection.DisplayLabel(_configManager.UseUniformat) + " - Sample Work Items";
                CreateSectionWorkItem(oSection,
                    _PaintActivityId,
                    strCorrectionDesc,
                    oAnalyzer.PaintData.WorkCost,
                    0,
                    0,
                    0,
                    0,
                    false,
                    oAnalyzer.SectionData.RSLRecord,
                    oSample.Quantity ?? 0);
            }
        }

        /// <summary>
        /// Returns the existing items of m_FY that clash with a new one. When the new activity is
        /// Replace, all of them clash; otherwise only those of the same activity or Replace do. A
        /// new Paint item clashes with this year's Paint and Replace items but not with Repair.
        /// </summary>
        private List<ComponentSectionWorkItem> GetWorkItemsFromSection(Component_Section oSect, Cost_Activity oActivity)
        {
            if (oActivity.ID == _ReplaceActivityId)
            {
                return oSect.ComponentSectionWorkItems.Where(w => w.FundingFY == m_FY).ToList();
            }

            return oSect.ComponentSectionWorkItems.Where(w => w.FundingFY == m_FY && (w.ActivityLink == _ReplaceActivityId || w.ActivityLink == oActivity.ID)).ToList();
        }

        /// <summary>
        /// A critical item clashes with any Replace or Repair item of m_FY.
        /// </summary>
        private List<ComponentSectionWorkItem> GetWorkItemsFromCriticalSection(Component_Section oSect)
        {
            return oSect.ComponentSectionWorkItems.Where(w => w.FundingFY == m_FY && (w.ActivityLink == _ReplaceActivityId || w.ActivityLink == _RepairActivityId)).ToList();
        }

        /// <summary>
        /// Nothing is created for a cost of 0 or less. A critical item is added only when the
        /// section has no Replace or Repair item this year, and it is MustDo. A regular item may
        /// displace clashing items only when every one of them is an Input item outside any
        /// project; otherwise the new item is not added. MustDo carries over from last year's
        /// matching item when that item was MustDo and not Completed.
        /// </summary>
        private void CreateSectionWorkItem(Component_Section oSection, Guid oActivityId, string sDesc, double dCost, double dPenaltyCost, double dFundsGen, double dRRRatio, double dROI, bool bCheckCritical, RSL_Record oDesignLife, double dQuantity)
        {
            if (dCost <= 0)
                return;

            ComponentSectionWorkItem oWorkItem;
            bool bMustDo = false;
            var oActivity = GetCostActivityById(oActivityId);

            if (bCheckCritical)
            {
                // Critical work item
                if (GetWorkItemsFromCriticalSection(oSection).Count == 0)
                {
                    // Critical items take their source through SourceAsEnum and do not set
                    // WorkCode.
                    oWorkItem = oSection.AddWorkItem(m_FY, oActivity.ID);
                    oWorkItem.Quantity = dQuantity;
                    oWorkItem.NewType = oSection.RO_CMC;
                    oWorkItem.OriginalType = oSection.RO_CMC;
                    oWorkItem.Status = (int)(RO_Status.StatusType.Identified);
                    oWorkItem.SourceAsEnum = WorkItem.Sources.Sim_Critical_Defect;
                    oWorkItem.WorkFY = (short)m_FY;
                    oWorkItem.Description = sDesc;
                    oWorkItem.ActualCost = dCost;
                    oWorkItem.EstimatedCost = dCost;
                    oWorkItem.PenaltyDelta = dPenaltyCost;
                    oWorkItem.RRRatio = dRRRatio;
                    oWorkItem.FundsGenerated = dFundsGen;
                    oWorkItem.MILink = oSection.Component.Building_System.Building.ID;
                    oWorkItem.ROI = dROI;
                    oWorkItem.Score = 0;
                    oWorkItem.ProjectedCI = oSection.ProjectedCI;
                    oWorkItem.ProjectedRSL = oSection.RemainingServiceLife;
                    // CostLink walks from the new item's section up to the site organization's
                    // Cost_MOA, so every link on that path must be set.
                    oWorkItem.CostLink = oWorkItem.Component_Section.System_Component.Building_System.Facility.Site.Organization_Building.Cost_MOA.MOA_ID;

                    if (oSection.Painted && oSection.Painted)
                    {
                        oWorkItem.ProjectedCCI = oSection.ProjectedCCI;
                        oWorkItem.ProjectedRPL = oSection.PaintRSL;
                    }

                    foreach (SectionDetail oDetail in oSection.SectionDetails)
                    {
                        // Warranty_Exists is set when either warranty date of any section detail
                        // is later than the machine clock, not later than _currentDate.
                        if (oDetail.Warranty_Date > DateTime.Now || oDetail.Warranty_Date2 > DateTime.Now)
                        {
                            oWorkItem.Warranty_Exists = true;
                        }
                    }
                    oWorkItem.MustDo = true;
                }
            }
            else
            {
                // Regular component_section parent work item
                var bOkToAdd = true;
                List<ComponentSectionWorkItem> oWorkItemList = GetWorkItemsFromSection(oSection, oActivity);
                if (oWorkItemList.Count > 0)
                {
                    // Only replace existing work items that were created by the user and are not part of a project
                    foreach (ComponentSectionWorkItem oWIFromDB in oWorkItemList)
                    {
                        // Example: three clashing items, all Input and none in a project, are
                        // removed and replaced by the new one. If one of them is Simulated,
                        // nothing is removed or added.
                        if (oWIFromDB.SourceAsEnum != WorkItem.Sources.Input || oWIFromDB.Project != null)
                        {
                            bOkToAdd = false;
                            break;
                        }
                    }
                    if (bOkToAdd)
                    {
                        // You have to remove this work item from the section object
                        foreach (ComponentSectionWorkItem oWIFromDB in oWorkItemList)
                        {
                            // Removing the item from the owning section's collection takes it out
                            // of the in-memory model.
                            oWIFromDB.Component_Section.ComponentSectionWorkItems.Remove(oWIFromDB);
                        }
                    }
                }

                if (bOkToAdd)
                {
                    //Default to the one that's not M based
                    IEnumerable<ComponentSectionWorkItem> oWISection = oSection.ComponentSectionWorkItems.Where(w => w.FundingFY == m_FY - 1);

                    // For a Replace, last year's match is a Replace or Repair item; for other
                    // activities, it is an item of the same activity.
                    if (oActivity.Name == "Replace")
                        oWISection = oWISection.Where(w => w.ActivityLink == oActivity.ID || w.ActivityLink == _RepairActivityId);
                    else
                        oWISection = oWISection.Where(w => w.ActivityLink == oActivity.ID);

                    // Only the first match is used.
                    var oPrevWI = oWISection.FirstOrDefault(); //There should be only 1
                    if (oPrevWI != null)
                        bMustDo = (oPrevWI.MustDo && oPrevWI.Status != (int)(RO_Status.StatusType.Completed));
                    else
                        bMustDo = false;

                    // Create work items
                    oWorkItem = oSection.AddWorkItem(m_FY, oActivity.ID);
                    // The new item is funded and worked in m_FY and starts Identified with a score
                    // of 0.
                    oWorkItem.ActivityLink = oActivity.ID;
                    oWorkItem.Description = sDesc;
                    oWorkItem.FundingFY = (short)m_FY;
                    oWorkItem.WorkFY = (short)m_FY;
                    oWorkItem.ActualCost = dCost;
                    oWorkItem.EstimatedCost = dCost;
                    oWorkItem.PenaltyDelta = dPenaltyCost;
                    oWorkItem.RRRatio = dRRRatio;
                    oWorkItem.FundsGenerated = dFundsGen;
                    oWorkItem.ROI = dROI;
                    oWorkItem.Quantity = dQuantity;
                    oWorkItem.NewType = oSection.RO_CMC;
                    oWorkItem.OriginalType = oSection.RO_CMC;
                    oWorkItem.Status = (int)(RO_Status.StatusType.Identified);
                    // Stored as the enum name Simulated, the same string
                    // CopyUsersIncompleteWorkItemsFromPreviousYear uses to leave simulated items
                    // behind.
                    oWorkItem.Source = WorkItem.Sources.Simulated.ToString();
                    oWorkItem.Score = 0;
                    oWorkItem.ProjectedCI = oSection.ProjectedCI;
                    oWorkItem.ProjectedRSL = oSection.RemainingServiceLife;
                    // MILink holds the id of the section's building.
                    oWorkItem.MILink = oSection.Component.Building_System.Building.ID;
                    oWorkItem.CostLink = oWorkItem.Component_Section.System_Component.Building_System.Facility.Site.Organization_Building.Cost_MOA.MOA_ID;

                    if (oSection.Painted)
                    {
                        oWorkItem.ProjectedCCI = oSection.ProjectedCCI;
                        oWorkItem.ProjectedRPL = oSection.PaintRSL;
                    }

                    foreach (SectionDetail oDetail in oSection.SectionDetails)
                    {
                        if (oDetail.Warranty_Date > DateTime.Now || oDetail.Warranty_Date2 > DateTime.Now)
                        {
                            oWorkItem.Warranty_Exists = true;
                        }
                    }

                    oWorkItem.WorkCode = (int)(WorkCodeType.Sustainment);
                    oWorkItem.MustDo = bMustDo;
                }
            }

        }

        /// <summary>
        /// First throws InvalidOperationException when the id is not in CostActivities.
        /// </summary>
        private Cost_Activity GetCostActivityById(Guid id)
        {
            return _lookupManager.CostActivities.First(c => c.ID == id);
        }
 
        /// <summary>
        /// Projects are carried over first. Then come facility-level items of m_FY - 1,
        /// component-section items included, whose Source is not Simulated, that sit outside
        /// projects and are not Completed. With trust on and m_FY equal to the current calendar
        /// year, Offered, Accepted, Closed, Awarded, Programmed or Budgeted items are also left
        /// behind. Each copy is added for m_FY and re-costed by UpdateCarryOverWorkItem.
        /// </summary>
        public void CopyUsersIncompleteWorkItemsFromPreviousYear()
        {
            SetSectionActivityIDs();
            CopyUsersIncompleteProjectsFromPreviousYear();

            //Carry over any units that were funded last year that have not yet completed - but just if generated by user
            var workItemsToCopy = new List<WorkItem>();

            if (_trustPreviousFYCompletedItems)
            {
                if (m_FY == DateTime.Now.Year)
                {
                    //if this is the 1st year, check for completed items in the year prior to that
                    //if there are WL in that years, then skip these wi
                    workItemsToCopy =
                        _owner.AllWorkItems.OfType<FacilityWorkItem>()
                            .Where(w => w.FundingFY == (short) (m_FY - 1) && w.ProjectLink == null
                                        && w.Source != "Simulated" && w.Status != (int) RO_Status.StatusType.Completed && w.Status != (int) RO_Status.StatusType.Offered && w.Status != (int) RO_Status.StatusType.Accepted && w.Status != (int) RO_Status.StatusType.Closed && w.Status != (int) RO_Status.StatusType.Awarded && w.Status != (int) RO_Status.StatusType.Programmed && w.Status != (int) RO_Status.StatusType.Budgeted)
                            .Select(fwi => (WorkItem) fwi).ToList();
                }
                else
                {
                    workItemsToCopy =
                        _owner.AllWorkItems.OfType<FacilityWorkItem>()
                            .Where(w => w.FundingFY == (short)(m_FY - 1) && w.ProjectLink == null
                                    && w.Source != "Simulated" && w.Status != (int)RO_Status.StatusType.Completed).Select(fwi => (WorkItem)fwi)
                            .ToList();
                }
            }
            else
            {
                workItemsToCopy =
                            _owner.AllWorkItems.OfType<FacilityWorkItem>()
                                .Where(w => w.FundingFY == (short) (m_FY - 1) && w.ProjectLink == null
                                            && w.Source != "Simulated" && w.Status != (int) RO_Status.StatusType.Completed).Select(fwi => (WorkItem) fwi)
                                .ToList();
            }
            
            foreach (var oWIFromPrevFY in workItemsToCopy)
            {
                WorkItem oNewWI = null;

                // Component-section items are recreated on their section with the same activity,
                // and other facility items on their facility with the same work request number.
                // Copy carries the rest of the data across.
                if (oWIFromPrevFY is ComponentSectionWorkItem)
                {
                    var workItem = (ComponentSectionWorkItem) oWIFromPrevFY;
                    oNewWI = workItem.Component_Section.AddWorkItem(m_FY, (Guid)oWIFromPrevFY.ActivityLink);
                    workItem.Copy(oNewWI);
                }
                else if (oWIFromPrevFY is FacilityWorkItem)
                {
                    var workItem = (FacilityWorkItem) oWIFromPrevFY;
                    oNewWI = workItem.Facility.AddWorkItem(oWIFromPrevFY.WorkRequestNumber, m_FY);
                    workItem.Copy(oNewWI);
                }

                // Set status to "Identified" and update the costs for the new year (FY)
                UpdateCarryOverWorkItem(oNewWI, _owner.Organization_Building.Inflation_Set);
            }
        }

        /// <summary>
        /// Each project of m_FY - 1 that is not Completed is recreated on its organization
        /// hierarchy, or else on its facility. It is then copied, re-costed, and given a new
        /// cost-weighted score and funds total from its members.
        /// </summary>
        private void CopyUsersIncompleteProjectsFromPreviousYear()
        {
            var projects = _owner.AllWorkItems.OfType<ProjectWorkItem>()
                .Where(p => p.FundingFY == (short)(m_FY - 1) && p.Status != (int)RO_Status.StatusType.Completed).ToList();

            foreach (ProjectWorkItem oProject in projects)
            {
                OrganizationHeirarchy oOrgOriginal = oProject.OrganizationHeirarchy;
                Facility oFac = oProject.Facility;
                ProjectWorkItem oNewProject = null;

                if (oOrgOriginal != null)
                {
                    // A project tied to a hierarchy stays on the hierarchy even if it also has a
                    // facility.
                    oNewProject = oProject.OrganizationHeirarchy.AddProject(oProject.Name, m_FY);
                }
                else if (oFac != null)
                {
                    oNewProject = oFac.AddProject(oProject.Name, m_FY);
                }
                oProject.Copy(oNewProject);
                UpdateCarryOverWorkItem(oNewProject, _owner.Organization_Building.Inflation_Set);
                UpdateProjectScore(oNewProject);
                UpdateProjectFundsGenerated(oNewProject);
            }
        }

        /// <summary>
        /// Re-costs a carried-over item for m_FY. An item whose estimate was overwritten keeps it,
        /// scaled by inflation from m_FY - 1 to m_FY and rounded by RoundToNearest. Otherwise the
        /// cost is recomputed for its activity from its section or facility. Projects recurse into
        /// their members first. Example: an overwritten estimate of 1000 with an adjustment of 1.03
        /// becomes RoundToNearest(1030).
        /// </summary>
        private void UpdateCarryOverWorkItem(WorkItem oWI, Inflation_Set oInflSet)
        {
            double dRepairCost = 0;
            double dReplaceCost = 0;
            double dNewCost = 0;
            double nInflationAdjustment = Cost_Manager.InflationAdjustment(oInflSet, m_FY - 1, m_FY);

            if (oWI is ComponentSectionWorkItem)
            {
                if (oWI.EstimatedCostOverwrite)
                {
                    // A null estimate counts as 0.
                    dNewCost = Cost_Manager.RoundToNearest((double)(oWI.EstimatedCost == null ? 0 : oWI.EstimatedCost) * nInflationAdjustment);
                }
                else
                {
                    var oCSectWI = (ComponentSectionWorkItem)oWI;
                    Component_Section oSection = oCSectWI.Component_Section;

                    //always resetting the component work item's paint, repair, and replace values ==
                    //that is what we SHOULD want
                    if (oWI.ActivityLink == _PaintActivityId)
                    {
                        // An activity other than Paint, Replace or Repair leaves the new cost at
                        // 0.
                        dNewCost = Cost_Manager.ComputeSectCosts(_lookupManager, oSection, Cost_Manager.SectCostActivity.Paint, m_FY, _owner.Organization_Building.Cost_MOA);
                    }
                    else if (oWI.ActivityLink == _ReplaceActivityId)
                    {
                        dReplaceCost = Cost_Manager.ComputeSectCosts(_lookupManager, oSection, Cost_Manager.SectCostActivity.Replace, m_FY, _owner.Organization_Building.Cost_MOA);
                        dNewCost = dReplaceCost;
                    }
                    else if (oWI.ActivityLink == _RepairActivityId)
                    {
                        dRepairCost = Cost_Manager.ComputeSectCosts(_lookupManager, oSection, Cost_Manager.SectCostActivity.Repair, m_FY, _owner.Organization_Building.Cost_MOA);
                        dNewCost = dRepairCost;
                    }
                    // Projections are refreshed from the section's current state.
                    oCSectWI.ProjectedCI = oSection.ProjectedCI;
                    oCSectWI.ProjectedCCI = oSection.ProjectedCCI;
                    oCSectWI.ProjectedRPL = oSection.PaintRSL;
                    oCSectWI.ProjectedRSL = oSection.RemainingServiceLife;

                    // Only replace items reach this point with a replace cost. PenaltyDelta is the
                    // new cost minus the old estimate, so an old estimate of 800 and a new cost of
                    // 1000 give 200.
                    if (dReplaceCost > 0)
                    {
                        oCSectWI.RRRatio = dRepairCost / dReplaceCost;
                        oCSectWI.PenaltyDelta = dNewCost - oWI.EstimatedCost;
                    }
                }
            }
            else if (oWI is FacilityWorkItem)
            {
                if (oWI.EstimatedCostOverwrite)
                {
                    dNewCost = Cost_Manager.RoundToNearest((double)(oWI.EstimatedCost == null ? 0 : oWI.EstimatedCost) * nInflationAdjustment);
                }
                else
                {
                    var oTWI = (FacilityWorkItem)oWI;
                    Facility oFac = oTWI.Facility;
                    // Facility items are re-costed for a quantity of 1, and unmatched activities
                    // leave the cost at 0.
                    oTWI.Quantity = 1;

                    if (oWI.ActivityLink == _DemolishActivityId)
                    {
                        dNewCost = Cost_Manager.ComputeBldgCosts(_lookupManager, oFac, Cost_Manager.BldgCostActivity.Demolish, m_FY, _owner.Organization_Building.Cost_MOA);
                    }
                    else if (oWI.ActivityLink == _ModernizeActivityId)
                    {
                        dNewCost = Cost_Manager.ComputeBldgCosts(_lookupManager, oFac, Cost_Manager.BldgCostActivity.Modernize, m_FY, _owner.Organization_Building.Cost_MOA);
                    }
                    else if (oWI.ActivityLink == _ConstructActivityId)
                    {
                        dNewCost = Cost_Manager.ComputeBldgCosts(_lookupManager, oFac, Cost_Manager.BldgCostActivity.Replace, m_FY, _owner.Organization_Building.Cost_MOA);
                    }
                }
            }
            else if (oWI is ProjectWorkItem)
            {
                // Recurse into work items
                var pWI = (ProjectWorkItem)oWI;
                foreach (WorkItem oTWI in pWI.WorkItems)
                {
                    UpdateCarryOverWorkItem(oTWI, oInflSet);
                }

                // An overwritten project estimate is inflated like any other item's. Otherwise it
                // becomes the sum of the members' new estimates.
                if (oWI.EstimatedCostOverwrite)
                {
                    // Update project estimated cost
                    dNewCost = Cost_Manager.RoundToNearest((double)(oWI.EstimatedCost == null ? 0 : oWI.EstimatedCost) * nInflationAdjustment);
                }
                else
                {
                    // Member estimates are summed after the recursion, so the project reflects
                    // their updated costs. Null estimates are skipped by Sum.
                    oWI.EstimatedCost = pWI.WorkItems.Sum(w => w.EstimatedCost);
                    dNewCost = (double)(oWI.EstimatedCost ?? 0);
                }
            }

            // Status = "Identified"
            oWI.Status = (int)(RO_Status.StatusType.Identified);
            // Both actual and estimated cost take the new figure, so any earlier actual cost is
            // dropped.
            oWI.FundingFY = (short)m_FY;
            oWI.WorkFY = (short)m_FY;
            oWI.EstimatedCost = dNewCost;
            oWI.ActualCost = dNewCost;
            oWI.ChangeSourceToSimulationCounterpart();
        }

        /// <summary>
        /// A member with a null FundsGenerated makes .Value throw InvalidOperationException.
        /// </summary>
        public void UpdateProjectFundsGenerated(ProjectWorkItem oProject)
        {
            double dFundsGenerated = 0;

            foreach (WorkItem oWI in oProject.WorkItems)
            {
                dFundsGenerated += oWI.FundsGenerated.Value;
            }

            oProject.FundsGenerated = dFundsGenerated;
        }

        /// <summary>
        /// Cost-weighted average of member scores: members (score 10, cost 100) and (score 4, cost
        /// 300) give (1000 + 1200) / 400 = 5.5. A zero total cost gives 0, and a null estimate
        /// throws on .Value.
        /// </summary>
        public void UpdateProjectScore(ProjectWorkItem oProject)
        {
            double dTotalCost = 0;
            double dTotalScore = 0;
            foreach (WorkItem oWI in oProject.WorkItems)
            {
                dTotalCost += oWI.EstimatedCost.Value;
                dTotalScore += (oWI.Score * oWI.EstimatedCost).Value;
            }
            if (dTotalCost == 0)
            {
                oProject.Score = 0;
            }
            else
            {
                oProject.Score = (dTotalScore / dTotalCost);
            }
        }

        /// <summary>
        /// Constrained runs rank this year's Identified, Deferred or Budgeted component-section and
        /// project items and budget them in that order. They use FCI targets when FciGoal is true
        /// and the owner's scenario funding sources otherwise. Unconstrained runs set every item of
        /// m_FY that is not Completed or Terminated to Identified, or to Budgeted only when
        /// _fci_Funding is false.
        /// </summary>
        public void FundWorkItems(bool bConstrained)
        {
            if (bConstrained)
            {
                if (FciGoal == true)
                {
                    // Ranking is MustDo first, then Score, then ActualCost, all descending. A
                    // MustDo item with score 2 comes before a non-MustDo item with score 9, and
                    // equal scores put the more expensive item first.
                    var workItemsToFund = _owner.AllWorkItems.Where(w => w.FundingFY == m_FY
                                                     && (w is ComponentSectionWorkItem || w is ProjectWorkItem)
                                                     && (w.Status == (int) RO_Status.StatusType.Identified || w.Status == (int) RO_Status.StatusType.Deferred 
                                                     || w.Status == (int) RO_Status.StatusType.Budgeted))
                            .OrderByDescending(w => w.MustDo).ThenByDescending(w2 => w2.Score).ThenByDescending(w3 => w3.ActualCost).ToList();

                    // No earlier funding is cleared on this path, so items the targets cannot
                    // cover keep their current status and link.
                    SetWorkItemFciFunding(workItemsToFund);
                }
                else
                {
                    var workItemsToFund = _owner.AllWorkItems.Where(w => w.FundingFY == m_FY
                                                         && (w is ComponentSectionWorkItem || w is ProjectWorkItem)
                                                         && (w.Status == (int) RO_Status.StatusType.Identified || w.Status == (int) RO_Status.StatusType.Deferred 
                                                         || w.Status == (int) RO_Status.StatusType.Budgeted))
                                .OrderByDescending(w => w.MustDo).ThenByDescending(w2 => w2.Score).ThenByDescending(w3 => w3.ActualCost).ToList();

                    ClearWorkItemFunding(workItemsToFund);
                    // The owner must implement IHaveScenarios, otherwise the cast throws
                    // InvalidCastException.
                    SetWorkItemFunding(workItemsToFund, ((IHaveScenarios)_owner).ScenarioFundingSources);
                }
            }
            else if (_fci_Funding != false)
            {
                // AsParallel only filters; the status writes run on the calling thread in
                // List.ForEach.
                _owner.AllWorkItems.AsParallel().Where(w => w.FundingFY == (short)(m_FY) && (w.Status != (int)RO_Status.StatusType.Completed && w.Status != (int)RO_Status.StatusType.Terminated))
                    .ToList().ForEach(w => w.Status = (int)RO_Status.StatusType.Identified);

            }
            else
            {
                _owner.AllWorkItems.AsParallel().Where(w => w.FundingFY == (short)(m_FY) && (w.Status != (int)RO_Status.StatusType.Completed && w.Status != (int)RO_Status.StatusType.Terminated))
                    .ToList().ForEach(w => w.Status = (int)RO_Status.StatusType.Budgeted);
            }

        }

        //Set the work item Fci Funding 
        public void SetWorkItemFciFunding(List<WorkItem> workItems)
        {
            double? nextFunding = 0;

            // For each of this year's records, FundingRequired is spent on that building's items
            // in ranking order. An item that does not fit is skipped, so a cheaper later item can
            // still be budgeted. Example: 500 with items of 300, 400 and 150 budgets 300 and 150
            // and leaves 50. A null FundingRequired budgets nothing.
            foreach (ScenarioFciPolicy sfp in _scenarioFciPolicy.Where(fp => fp.FiscalYear == m_FY))
            {
                nextFunding = sfp.FundingRequired;

                foreach (WorkItem oWI in workItems.Where(w => w.MILink == sfp.BldgID))
                {
                    if (nextFunding >= oWI.ActualCost)
                    {
                        nextFunding -= oWI.ActualCost;
                        // FCI-budgeted items and their project members are left without a funding
                        // source link.
                        oWI.FSLink = null;
                        oWI.Status = Convert.ToInt32(RO_Status.StatusType.Budgeted);

                        if (oWI is ProjectWorkItem)
                        {
                            foreach (WorkItem oChildWI in ((ProjectWorkItem) oWI).WorkItems)
                            {
                                oChildWI.FSLink = null;
                                oChildWI.Status = Convert.ToInt32(RO_Status.StatusType.Budgeted);
                            }
                        }
                    }
                }
                // The remainder is written back to the record, so a second call for the same year
                // starts from what is left.
                sfp.FundingRequired = nextFunding;

            }
        }

        // Group together all workitems that are in given funding source, sort by score
        // For each funding sources take scenariofunding for this year
        // Iterate over funding sources work items, assigning them, subtracting from funding source
        private void SetWorkItemFunding(List<WorkItem> workItems, List<ScenarioFundingSource> fundSources)
        {

            // List.Sort uses the sources' own comparison to set the order in which they are tried,
            // and throws InvalidOperationException if they have none. Committed spending is
            // deducted before any new item is placed.
            fundSources.Sort();
            SubtractCommittedFunds(fundSources);

            ScenarioFunding oSrcFund = null;
            var count = 0;
            StatusChange?.Invoke("Setting the funding for work items.", count);
            foreach (WorkItem oWI in workItems)
            {
                foreach (ScenarioFundingSource oFundSrc in fundSources)
                {
                    oSrcFund = oFundSrc.GetScenarioFundingForFY(m_FY);
                    // Each source must have a funding row for m_FY. An item goes to the first
                    // source with enough left. With 1000 and 200 available, an item of 300 takes
                    // the first source; a later item of 800 then fits neither and stays
                    // Identified. An item with a null ActualCost is never funded.
                    if (oSrcFund.AvailableFunds >= oWI.ActualCost)
                    {
                        oSrcFund.SubtractFunds((double)oWI.ActualCost);
                        oWI.FSLink = oFundSrc.ID;
                        oWI.Status = Convert.ToInt32(RO_Status.StatusType.Budgeted);

                        if (oWI is ProjectWorkItem)
                        {
                            foreach (WorkItem oChildWI in ((ProjectWorkItem)oWI).WorkItems)
                            {
                                oChildWI.FSLink = oFundSrc.ID;
                                oChildWI.Status = Convert.ToInt32(RO_Status.StatusType.Budgeted);
                            }
                        }
                        // Only the first source that can pay is charged.
                        break;
                    }
                }
                count++;
                StatusChange?.Invoke("Setting the funding for work items.", ((double)count / workItems.Count));
            }
        }

        /// <summary>
        /// Deducts from each source's year the cost of this year's items already linked to it whose
        /// status is none of Identified, Deferred, Budgeted, Terminated, Rejected or Reserved.
        /// ActualCost is used when positive; otherwise EstimatedCost, or 0.
        /// </summary>
        private void SubtractCommittedFunds(List<ScenarioFundingSource> oFundSources)
        {
            var workItems = _owner.AllWorkItems.Where(w => w.FundingFY == m_FY && w.FSLink != null && w.Status != (int)(RO_Status.StatusType.Identified) && w.Status != (int)(RO_Status.StatusType.Deferred) && w.Status != (int)(RO_Status.StatusType.Budgeted) && w.Status != (int)(RO_Status.StatusType.Terminated) && w.Status != (int)(RO_Status.StatusType.Rejected) && w.Status != (int)(RO_Status.StatusType.Reserved)).ToList();

            var count = 0;
            StatusChange?.Invoke("Subtracting committed funds from funding sources.", count);
            ScenarioFunding oSrcFund = null;
            foreach (WorkItem oWI in workItems)
            {
                foreach (ScenarioFundingSource oFundSrc in oFundSources)
                {
                    if (oFundSrc.ID == oWI.FSLink)
                    {
                        oSrcFund = oFundSrc.GetScenarioFundingForFY(m_FY);
                        if (oWI.ActualCost > 0)
                        {
                            oSrcFund.SubtractFunds((double)oWI.ActualCost);
                        }
                        else
                        {
                            oSrcFund.SubtractFunds(oWI.EstimatedCost ?? 0);
                        }
                        break;
                    }
                }
                count++;
                StatusChange?.Invoke("Subtracting committed funds from funding sources.", ((double)count / workItems.Count));
            }

        }

        private List<MasterBuilding3> GetFundingRestrictions(List<ScenarioFundingSource> oFundSources)
        {
            var oArr = new List<MasterBuilding3>();
            foreach (ScenarioFundingSource oFundSrc in oFundSources)
            {
                if (oFundSrc.Criteria.Count > 0)
                {
                    oFundSrc.BuildFundingRestrictionSQL(m_FY);
                }
            }
            return oArr;
        }

        /// <summary>
        /// Every ranked item goes back to Identified with no source, so items budgeted by an
        /// earlier pass compete again from scratch.
        /// </summary>
        private void ClearWorkItemFunding(List<WorkItem> workItems)
        {
            foreach (WorkItem oWI in workItems)
            {
                oWI.FSLink = null; 
                oWI.Status = (int)RO_Status.StatusType.Identified;
            }
        }

        /// <summary>
        /// Building-level work runs first through PerformBuildingWorkItems, then each selected
        /// section or project item is completed. Normally the selection is this year's Budgeted,
        /// Offered, Accepted or Closed items. With trust on and m_FY equal to the current calendar
        /// year, it is instead the items of the years in _previousFY, with Awarded and Programmed
        /// included.
        /// </summary>
        public void CompleteWorkItems()
        {
            RO_Status.StatusType oStatusComplete = RO_Status.StatusType.Completed;
            PerformBuildingWorkItems();

            var oOwner = _owner;

            List<WorkItem> oTWIHash = new HashSet<WorkItem>().ToList();

            if (_trustPreviousFYCompletedItems)
            {
                if (m_FY == DateTime.Now.Year)
                {
                    // Split leaves an empty entry after a trailing comma, and that entry is
                    // dropped. Int16.Parse throws on any other entry that is not a number.
                    foreach (string year in _previousFY.Split(',').Where(s => s != "").ToList()) //will have trailing comma
                    {
                        var year1 = year;
                        var completedWorkItems = new List<WorkItem>();
                        completedWorkItems = oOwner.AllWorkItems.Where(w => w.FundingFY == Int16.Parse(year1) &&
                                                                            (w.Status == (int)RO_Status.StatusType.Budgeted ||
                                                                             w.Status == (int)RO_Status.StatusType.Offered ||
                                                                             w.Status == (int) RO_Status.StatusType.Accepted ||
                                                                             w.Status ==
                                                                             (int) RO_Status.StatusType.Closed ||
                                                                             w.Status ==
                                                                             (int) RO_Status.StatusType.Awarded ||
                                                                             w.Status ==
                                                                             (int)RO_Status.StatusType.Programmed))
                                .ToList();

                        oTWIHash = oTWIHash.Union(completedWorkItems).ToList();
                    }
                }
                else
                {
                    oTWIHash = oOwner.AllWorkItems.Where(w => w.FundingFY == m_FY &&
                                (w.Status == (int)RO_Status.StatusType.Budgeted ||
                                 w.Status == (int) RO_Status.StatusType.Offered ||
                                 w.Status == (int) RO_Status.StatusType.Accepted ||
                                 w.Status == (int) RO_Status.StatusType.Closed)).ToList();
                }                
            }
            else
            {
                //Complete any work items
                oTWIHash = oOwner.AllWorkItems.Where(w => w.FundingFY == m_FY &&
                                        (w.Status == (int)RO_Status.StatusType.Budgeted ||
                                            w.Status == (int)RO_Status.StatusType.Offered ||
                                            w.Status == (int) RO_Status.StatusType.Accepted ||
                                            w.Status == (int) RO_Status.StatusType.Closed)).ToList();
            }

            int count = 0;
            // Facility-level items in the selection were already handled by
            // PerformBuildingWorkItems and only report progress here.
            foreach (WorkItem oWI in oTWIHash)
            {
                if (oWI is ComponentSectionWorkItem)
                {
                    PerformComponentSectionWorkItem((ComponentSectionWorkItem)oWI, oStatusComplete);
                }
                else if (oWI is ProjectWorkItem)
                {
                    PerformProjects((ProjectWorkItem)oWI, oStatusComplete);
                }

                count += 1;
                if(oWI is FacilityWorkItem)
                {
                    StatusChange?.Invoke("Completing the work items for building: " + ((FacilityWorkItem)oWI).Facility.DisplayLabel, ((double)count / oTWIHash.Count));
                }
                else
                {
                    StatusChange?.Invoke("Completing the work items for building: " + (((ProjectWorkItem)oWI).OrganizationHeirarchy?.DisplayLabel ?? ((ProjectWorkItem)oWI).Facility.DisplayLabel), ((double)count / oTWIHash.Count));
                }
            }

        }

        /*Perform any projects*/
        public void PerformProjects(ProjectWorkItem oProject, RO_Status.StatusType oStatComplete, bool bSimulation = true)
        {
            // Members are performed as section work items, and each one's actual cost is its
            // estimate times a multiplier. The multiplier is the overwritten project estimate
            // divided by the members' own total, or 1 otherwise. Members totaling 800 under an
            // overwritten estimate of 1000 give 1.25, so a member estimated at 200 costs 250.
            // Every member must be a ComponentSectionWorkItem, or the loop cast throws.
            double dTotalEst = 0;
            double dCostMultiplier = 1;
            
            // if the estimated cost overridden
            if (oProject.EstimatedCostOverwrite)
            {
                dTotalEst = oProject.ProjectCostFromWorkItems();
                if (dTotalEst > 0)
                {
                    dCostMultiplier = (double)oProject.EstimatedCost / dTotalEst;
                }
            }

            foreach (ComponentSectionWorkItem oTWI in oProject.WorkItems)
            {
                PerformComponentSectionWorkItem(oTWI, oStatComplete, bSimulation);
                oTWI.ActualCost = (oTWI.EstimatedCost * dCostMultiplier);
                // Members take the project's funding source and years and are dated _currentDate,
                // even when PerformComponentSectionWorkItem returned without changes.
                oTWI.FSLink = oProject.FSLink;
                oTWI.DateCompleted = _currentDate;
                oTWI.FundingFY = oProject.FundingFY;
                oTWI.WorkFY = oProject.WorkFY;
            }

            // In simulation the project's actual cost is its estimate, whatever its members'
            // scaled costs add up to.
            if (bSimulation)
            { oProject.ActualCost = oProject.EstimatedCost; }

            // Check if all of the work items are completed, if so update
            if (bSimulation)
            {
                // The project is completed only when every member is Completed or Terminated.
                bool allCompleted = true;
                foreach (WorkItem oTWI in oProject.WorkItems)
                {
                    if (oTWI.Status != (int)RO_Status.StatusType.Completed && oTWI.Status != (int)RO_Status.StatusType.Terminated)
                    {
                        allCompleted = false;
                        break;
                    }
                }
                if (allCompleted)
                {
                    oProject.Status = Convert.ToInt32(oStatComplete);
                    oProject.WorkFY = (short)m_FY;
                    oProject.DateCompleted = _currentDate;
                }
            }

            return;
        }

        /// <summary>
        /// Go through and perform any building work items for this year and set the 
        /// building status as appropriate
        /// </summary>
        /// <remarks></remarks>
        public void PerformBuildingWorkItems(bool bSimulation = true)
        {
            // Load the status of each building work item and go through and complete
            SetSectionActivityIDs();            

            // Deferred query over this year's facility-level items, with component-section items
            // excluded. In simulation, items already Completed are skipped and the rest are marked
            // Completed with actual cost equal to estimate. Otherwise only the facility changes
            // are made.
            var allWorkItemsInFiscalYear = _owner.AllWorkItems.OfType<FacilityWorkItem>().Where(fwi => fwi.FundingFY == m_FY && !(fwi is ComponentSectionWorkItem));

            var buildingWorkItems = allWorkItemsInFiscalYear.ToList();
            if (bSimulation)
                buildingWorkItems = buildingWorkItems.Where(w => w.Status != (int)(RO_Status.StatusType.Completed)).ToList();

            foreach (var BWI in buildingWorkItems)
            {
                if (BWI.Facility != null)
                {
                    // Set the status and LYear, we don't save to the database at this point
                    if (BWI.ActivityLink == _DemolishActivityId || BWI.ActivityLink == _ConstructActivityId)
                    {
                        // Demolish and Construct both leave the facility Demolished.
                        BWI.Facility.Status_ID = (short)RO_Building_Status.StatusType.Demolished;

                        foreach (WorkItem workItem in BWI.Facility.AllWorkItems.ToList())
                        {
                            if (workItem is ComponentSectionWorkItem)
                            {
                                // Only section items funded after m_FY are terminated; this year's
                                // and earlier ones keep their status.
                                if (workItem.FundingFY > m_FY)
                                {
                                    workItem.Status = (int)RO_Status.StatusType.Terminated;
                                }
                            }
                        }
                    }
                    else if (BWI.ActivityLink == _ModernizeActivityId)
                    {
                        // In simulation, a modernized facility and each of its functional areas
                        // get a new scenario assessment set dated _currentDate, and the facility
                        // is cast to Building to reach the areas. Facility assessments need a
                        // Sequence, and functional-area ones a Result_Type of 0.
                        if (bSimulation)
                        {
                            var assessments = _lookupManager.Assessments.Where(
                                a => a.TargetType == (int)(AssessmentTargetTypeEnum.Facility) && a.Sequence != null);

                            BWI.Facility.CreateNewScenarioAssessmentSet(_currentDate, assessments);
                            foreach (FunctionalArea fa in ((Building)BWI.Facility).FunctionalAreas)
                            {
                                var assessments2 = _lookupManager.Assessments.Where(
                                    a => a.TargetType == (int)(AssessmentTargetTypeEnum.FunctionalArea) && a.Result_Type == 0);
                                fa.CreateNewScenarioAssessmentSet(_currentDate, assessments2);
                            }
                        }
                    }

                    // Status_Year moves to m_FY for every item with a facility, whatever its
                    // activity.
                    BWI.Facility.Status_Year = (short) m_FY;
                }
                // Update all simulated work items
                if (bSimulation)
                { 
                    BWI.Status = (int)RO_Status.StatusType.Completed;
                    BWI.ActualCost = BWI.EstimatedCost;
                    BWI.WorkFY = (short)m_FY;
                    BWI.DateCompleted = _currentDate;
                }

            }

            return;
        }

        /// <summary>
        /// This will perform the steps to complete the inputted treatment(s).
        /// </summary>
        /// <param name="oCSWI">The item to be acted upon.</param>
        /// <param name="oStatComplete">The completion status to apply to the item.</param>
        /// <param name="bSimulation">Flags whether the item should be counted against the budged or not (Simulation vs. Realized/Pending).</param>
        public void PerformComponentSectionWorkItem(ComponentSectionWorkItem oCSWI, RO_Status.StatusType oStatComplete, bool bSimulation = true)
        {
            // If the current WI has been either terminated, rejected or reserved, then we shouldn't continue
            if (oCSWI.Status == (int)(RO_Status.StatusType.Terminated) || oCSWI.Status == (int)(RO_Status.StatusType.Rejected) || oCSWI.Status == (int)(RO_Status.StatusType.Reserved))
            { return; }
            // If we are simulating, and the current WI has been completed, then we shouldn't continue
            if (bSimulation && oCSWI.Status == (int)(RO_Status.StatusType.Completed))
            { return; }

            Inspection_Data oComponentInspData = null;
            var oSection = oCSWI.Component_Section;
            
            // An item without a section is marked Terminated rather than performed.
            if (oSection == null) { oCSWI.Status = (int)(RO_Status.StatusType.Terminated); return; }
            
            // Make sure the section has inspection data
            if (oSection.LatestInspectionData(_currentDate) == null) { oSection.CreateInitialInspectionData(false, false); }

            // ActivityLink must be set and must name a cost activity; .Value and First throw
            // otherwise. The switch then works on the lowercased activity name.
            var actv = oCSWI.ActivityLink.Value;
            var oCAct = _lookupManager.CostActivities.First(o => o.ID == actv);

            switch (oCAct.Name.ToLower())
            {
                case "remove":
                case "add/install":
                case "alter":
                    // Remove, Add/Install and Alter change nothing, not even the status or
                    // completion date.
                    return;

                case "replace":

                    // Replace may return a new split-off section, and no simulated inspection is
                    // added on this path.
                    oSection = UpdateSectionForReplacement(oCSWI);
                    break;

                default:
                    //We need to add some point to this component section
                    oComponentInspData = AddSimulatedInspectionData(oSection);

                    // Every other activity first gets a simulated inspection on the first free day
                    // from _currentDate. Activities not named below only get that inspection and
                    // its source.
                    switch (oCAct.Name.ToLower())
                    {
                        case "repair":
                            // Repair sets CI to SCENARIO_REPAIR_CI rather than 100, and painted
                            // sections are repainted this year with CCI 100.
                            oComponentInspData.SetCI(SCENARIO_REPAIR_CI, _currentDate);
                            oSection.CI = SCENARIO_REPAIR_CI;
                            oSection.ProjectedCI = SCENARIO_REPAIR_CI;
                            
                            if (oSection.Painted)
                            {
                                oComponentInspData.SetCCI(100, null);
                                oSection.ProjectedCCI = 100;
                                oSection.YearPainted = _currentDate.Year;
                            }
                            break;

                        case "stop gap":
                            // Stop gap sets CI only to the item's ProjectedCI, whose .Value throws
                            // when it is null.
                            oComponentInspData.SetCI((short)oCSWI.ProjectedCI.Value, _currentDate);
                            oSection.CI = oCSWI.ProjectedCI;
                            oSection.ProjectedCI = oCSWI.ProjectedCI;
                            if (oSection.Painted)
                            {
                                oComponentInspData.SetCCI(100, null);
                                oSection.ProjectedCCI = 100;
                                oSection.YearPainted = _currentDate.Year;
                            }
                            break;

                        case "paint":
                            // Paint recalculates the section's curves as of the day before the new
                            // inspection, records the resulting ProjectedCI on that inspection,
                            // and resets only CCI to 100.
                            CI_Manager.RecalculateSectionCurvesRSLAndConditionIndexes(oSection, oComponentInspData.InspectionDate.Value.AddDays(-1), _configManager.BetaShiftFactor);

                            oComponentInspData.SetCI((short?) oSection.ProjectedCI, _currentDate);
                            oComponentInspData.SetCCI(100, null);

                            oSection.ProjectedCCI = 100;
                            oSection.YearPainted = _currentDate.Year;
                            break;
                    }

                    oComponentInspData.InspectionSource = Inspection_Data.Sources.WorkComp;				//"WorkCompleted"
                    break;
            }

            if (bSimulation)
            {
                // In simulation an actual cost of 0 is filled from the estimate.
                if (oCSWI.ActualCost == 0)
                {
                    oCSWI.ActualCost = oCSWI.EstimatedCost;
                }
                oCSWI.DateCompleted = _currentDate;
            }

            oCSWI.Status = Convert.ToInt32(oStatComplete);
            return;
        }

        /// <summary>
        /// Applies a replacement to a section according to the share it covers. The threshold is
        /// 10% when the new type differs from RO_CMC and 20% when it is the same. A share within
        /// the threshold of the whole renews this section. A share within the threshold of zero
        /// leaves it unchanged apart from its initial inspection date. Anything between splits the
        /// replaced quantity off into a new section. A Quantity of 0 or less skips all this, and a
        /// null Quantity throws on .Value.
        /// </summary>
        private Component_Section UpdateSectionForReplacement(ComponentSectionWorkItem oCSWI)
        {
            double dThreshold = 0;
            double dMaxQuantity = 0;
            string sCSName = null;
            System_Component oComponent = null;
            var newSection = false;

            // Update the section with the replacement stuff
            //If the plan replaces (nearly) the whole section, we just update this section
            //Otherwise we split the replaced part off into a new section, reducing the count of the existing one
            
            var oSection = oCSWI.Component_Section;
            dMaxQuantity = oSection.Quantity.Value;
            oComponent = oSection.Component;
            sCSName = oSection.Name;
            
            if (dMaxQuantity > 0)
            {
                if (oSection.RO_CMC.ID != oCSWI.NewType.ID) {
                    dThreshold = .10;
                } else {
                    dThreshold = .20;
                }
                
                // With the same type and 100 units, replacing 85 renews the section (0.85 >= 0.8),
                // replacing 15 leaves it (0.15 <= 0.2), and replacing 50 splits it. With a type
                // change, 85 splits, since 0.85 is below 0.9.
                if ((oCSWI.Quantity / dMaxQuantity) <= dThreshold || (oCSWI.Quantity / dMaxQuantity) >= 1 - dThreshold)
                {
                    if ((oCSWI.Quantity / dMaxQuantity) >= 1 - dThreshold)
                    {
                        //if the plan calls for replacing nearly all of the section, update the whole section
                        if (oSection.RO_CMC.ID != oCSWI.NewType.ID)
                        {
                            //Ensure the understanding that this section is being built in its place
                            newSection = true;
                            //If it's a different replacement type, clear out the existing curve
                            oSection.InspectionDatas.Clear();
                        }
                        
                        // A renewed section takes the new type and the replaced quantity, is built
                        // this year, and starts at CI 100, plus CCI 100 if painted. With a type
                        // change, its inspection history was cleared just above.
                        oSection.RO_CMC = oCSWI.NewType;
                        oSection.YearBuilt = _currentDate.Year;
                        oSection.Quantity = oCSWI.Quantity;
                        oSection.CI = 100;
                        oSection.ProjectedCI = 100;
                        
                        if (oSection.Painted)
                        {
                            oSection.YearPainted = _currentDate.Year;
                            oSection.CCI = 100;
                            oSection.ProjectedCCI = 100;
                        }
                    }

                    // A replacement larger than the section grows it to the replaced quantity and
                    // takes the item's estimate as its replacement cost.
                    if (oCSWI.Quantity > dMaxQuantity)
                    {
                        oSection.Quantity = oCSWI.Quantity;
                        oSection.ReplacementCost = oCSWI.EstimatedCost;
                    }
                }
                else
                {
                    //set the new quantity and cost of the existing section
                    oSection.Quantity = dMaxQuantity - oCSWI.Quantity;
                    // Example: a 100-unit section costing 10000 with 50 units replaced at 6000
                    // keeps 50 units costing 4000, and a new 50-unit section costing 6000 is
                    // added.
                    oSection.ReplacementCost = oSection.ReplacementCost - oCSWI.EstimatedCost;

                    // The new section is named after the old one with a 2 suffix, so Roof becomes
                    // Roof2, while N/A becomes just 2.
                    if (sCSName != "N/A")
                    {
                        sCSName = sCSName + "2";
                    }
                    else
                    {
                        sCSName = "2";
                    }
                    
                    newSection = true;

                    //Create a new section
                    oSection = oComponent.AddSection(sCSName, oCSWI.NewType, oCSWI.Quantity.Value);
                    // The split-off section is built this year and starts at CI 100, plus CCI 100
                    // if painted.
                    oSection.YearBuilt = _currentDate.Year;
                     
                    // An estimate that is null, zero or negative gives the new section a
                    // replacement cost of 0.
                    if (oCSWI.EstimatedCost > 0)
                    {
                        oSection.ReplacementCost = oCSWI.EstimatedCost;
                    }
                    else
                    {
                        oSection.ReplacementCost = 0;
                    }

                    oSection.CI = 100;
                    oSection.ProjectedCI = 100;
                    
                    if (oSection.Painted){
                        oSection.CCI = 100;
                        oSection.ProjectedCCI = 100;
                        oSection.YearPainted = _currentDate.Year;
                    }
                    
                    // The split-off section's date, quantity and type are recorded as
                    // Input-sourced.
                    oSection.DateSource = "Input";
                    oSection.QuantitySource = "Input";
                    oSection.TypeSource = "Input";
                }
            }

            // New or type-changed sections, and those without initial inspection data, get fresh
            // initial inspection data. Otherwise the existing initial inspection is re-dated to
            // _currentDate.
            if (newSection || oSection.InitialInspectionData == null)
            {
                oSection.CreateInitialInspectionData(false, false);
            }
            else
            {
                oSection.InitialInspectionData.InspectionDate = _currentDate;
            }

            return oSection;
        }

        private Inspection_Data AddSimulatedInspectionData(Component_Section oSection)
        {
            //We're not allowing for multiple inspections in the same day
            //In this case, our user applies same defect twice in the same day
            var validTime = false;
            // The date steps forward one day at a time from _currentDate until no inspection
            // shares its short date string. For example, inspections already on the current day
            // and the next give a new one two days later.
            var oDate = _currentDate;

            while (!validTime)
            {
                validTime = true;
                foreach (Inspection_Data insp in oSection.InspectionDatas)
                {
                    var oldDate = (DateTime) insp.InspectionDate;
                    if (oldDate.ToShortDateString() == oDate.ToShortDateString())
                    {
                        validTime = false;
                        break;
                    }
                }
                if (!validTime)
                {
                    oDate = oDate.AddDays(1);
                }
            }

            return oSection.AddInspectionData(oDate, false);
        }

        #endregion
    }
}
