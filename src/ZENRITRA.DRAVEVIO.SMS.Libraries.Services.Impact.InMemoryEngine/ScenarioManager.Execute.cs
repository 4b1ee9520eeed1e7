/*
 * Loads one scenario's data into memory and runs its first simulated year. Execute stores the
 * scenario settings, reads the Sextant source and loads eleven record sets in parallel. It then
 * links those records into a parent and child object graph and loads organizations, lookups and
 * costs from the database and from Sextant. Historical costs and decision data are written onto
 * the assets, and finally the organization simulates one year. Each stage is a task continuation
 * of the previous one, and Execute waits for the whole chain, so it returns only after the
 * simulation has finished or a stage has thrown.
 */
using ZENRITRA.DRAVEVIO.SMS.Libaries.Data;
using ZENRITRA.DRAVEVIO.SMS.Libaries.Data.DataAccess;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine.Modules;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    public partial class ScenarioManager : IDisposable
    {
        /// <summary>
        /// Runs synchronously on the caller's thread and blocks until the whole continuation chain
        /// ends. The fields set at the top must be assigned before any task starts, because the
        /// continuations below read _scenario, _managerUtility, moaInflations and the funding
        /// restrictions. A failure in any stage reaches the caller wrapped in an AggregateException
        /// from the final Wait.
        /// </summary>
        public void Execute(IEnumerable<Asset_Hierarchy> assetHierarchies, Tuple<Scenario, Tuple<decimal, decimal, Scenario_Type, List<Funding_Organization>>, List<Component_Section>> scenarioSetup, ManagerUtility managerUtility)
        {
            // Scenario settings are copied into fields first so that later stages read one shared
            // set of values instead of the tuple. Item2.Item1 and Item2.Item2 are the initial and
            // variable funding limits.
            FundingBasis = new FundingBasis(scenarioSetup.Item1);
            _scenario = scenarioSetup.Item1;
            MaintainAllFacilitiesForInspections = scenarioSetup.Item2.Item3;
            MaintainAllFacilitiesForAssessments = scenarioSetup.Item2.Item4;;
            _managerUtility = managerUtility;
            // The MOA inflation table is read once here and later indexed by MOA link and by MOA
            // year when cost amounts are computed.
            moaInflations = _managerUtility.GetMoas();
            InitialFundingLevelRestriction = scenarioSetup.Item2.Item1;
            VariableFundingLevelRestriction = scenarioSetup.Item2.Item2;
            // The current funding restriction starts equal to the initial one.
            CurrentFundingLevelRestriction = InitialFundingLevelRestriction;

            // Cost record generation runs through ParallelExceptionWrapper, so each bad record is
            // added to the shared exception queue rather than stopping the others. The string is
            // the summary message that goes with those collected errors.
            ParallelExceptionWrapper(EnqueueCostRecordGeneration(assetHierarchies), "One or more Cost Record entries are invalid.");

            var sw = System.Diagnostics.Stopwatch.StartNew();
            // The Sextant reader is fetched synchronously before the loader tasks start. The
            // Sextant cost step further down reads per-year costs from it.
            _sextantReader = _managerUtility.GetScenarioDataForSextant(scenarioSetup.Item1.ID);
            _scenarioLogger.Info("Got Sextant Data");
            sw.Restart();

            // Eleven loader tasks run in parallel, and the continuation runs once all of them have
            // completed. Inside it, a[n] is the task at position n of this array, so each cast
            // further down depends on this order. Reordering the array without updating the
            // indexes makes a cast fail at run time.
            HierarchyObjectContext = Task.Factory.ContinueWhenAll(
                new Task[]
                {
                    Task.Factory.StartNew(GetFacilitiesFromSextantFunc),
                    Task.Factory.StartNew(GetAssessmentInstancesFromSextantFunc),
                    Task.Factory.StartNew(GetAssessmentResultsFromSextantFunc),
                    Task.Factory.StartNew(GetSectionsFromSextantFunc),
                    Task.Factory.StartNew(GetInspectionsFromSextantFunc),
                    Task.Factory.StartNew(GetFunctionalAreasFromSextantFunc),
                    Task.Factory.StartNew(GetSitesFromSextantFunc),
                    Task.Factory.StartNew(GetHousesFromSextantFunc),
                    Task.Factory.StartNew(GetComponentsFromSextantFunc),
                    Task.Factory.StartNew(GetSystemsFromSextantFunc),
                    Task.Factory.StartNew(GetSamplesFromSextantFunc),
                },
                (a) =>
                {
                    _scenarioLogger.Info("All Sextant Data collated");
                    // Each Result is read from a task that has already completed, so none of these
                    // reads blocks. If a loader faulted, reading its Result throws.
                    var facilities = ((Task<HashSet<Facility>>)a[0]).Result;
                    var systems = ((Task<ISet<Building_System>>)a[9]).Result;
                    var houses = ((Task<ISet<Building_House>>)a[7]).Result;
                    var functionalAreas = ((Task<ISet<FunctionalArea>>)a[5]).Result;
                    var assessmentInstances = ((Task<ISet<AssessmentInstance>>)a[1]).Result;
                    var assessmentResults = ((Task<ISet<AssessmentResult>>)a[2]).Result;
                    var components = ((Task<ISet<System_Component>>)a[8]).Result;
                    var sections = ((Task<ISet<Component_Section>>)a[3]).Result;
                    var inspections = ((Task<ISet<Inspection_Data>>)a[4]).Result;
                    var samples = ((Task<ISet<Sample_Data>>)a[10]).Result;

                    // Every linking block below is a merge walk over two ordered sequences. The
                    // children are sorted by their parent key, and the parents are dequeued in ID
                    // order. For each child, parents are skipped until the IDs match. The sort
                    // used for children and the OrderBy used for parents must order Guids the same
                    // way, or matching parents get skipped.
                    assessmentInstances = assessmentInstances.ToSortedSet(x => x.Object_ID, x => x.ID);
                    // Facilities and functional areas are merged into one queue of assessable
                    // assets ordered by ID, so one pass attaches every assessment instance to
                    // whichever kind of asset it names.
                    var assets = new Queue<IAmAssessible>(facilities.Union<IAmAssessible>(functionalAreas).OrderBy(i => i.ID));
                    if (assets.Count != 0)
                    {
                        // Worked case: the assets are A, B and C, and the instances reference A, A
                        // and C. The first two attach to A. The third dequeues B and then C, and
                        // attaches to C. If an instance references D, which does not exist, the
                        // walk empties the queue, Dequeue throws, and the catch below rethrows
                        // that as a single message.
                        var currentAsset = assets.Dequeue();
                        try
                        {
                            foreach (var ai in assessmentInstances)
                            {
                                while (currentAsset.ID != ai.Object_ID)
                                {
                                    currentAsset = assets.Dequeue();
                                }
                                currentAsset.AssessmentInstances.Add(ai);
                            }
                        }
                        catch (Exception)
                        {
                            throw new Exception("One or more Assessment Instances have an invalid asset reference");
                        }
                    }

                    // Results are sorted by their instance ID and walked against instances in ID
                    // order. Each result gets a back reference to its instance and is added to
                    // that instance's list.
                    assessmentResults = assessmentResults.ToSortedSet(x => x.Assessment_Instance_ID, x => x.ID);
                    var queueOfAssessmentInstances = new Queue<AssessmentInstance>(assessmentInstances.OrderBy(i => i.ID));
                    if (queueOfAssessmentInstances.Count > 0)
                    {
                        var currentAsmtInstance2 = queueOfAssessmentInstances.Dequeue();
                        try
                        {
                            foreach (var ar in assessmentResults)
                            {
                                while (currentAsmtInstance2.ID != ar.Assessment_Instance_ID)
                                {
                                    currentAsmtInstance2 = queueOfAssessmentInstances.Dequeue();
                                }
                                ar.Assessment_Instance = currentAsmtInstance2;
                                currentAsmtInstance2.AssessmentResults.Add(ar);
                            }
                        }
                        catch (Exception)
                        {
                            throw new Exception("One or more Assessment Results have an invalid Asssessment Instance reference");
                        }
                    }

                    // A section with no functional area gets Guid.Empty as its sort key. Those
                    // sections are then skipped by the Where below, so only sections that have a
                    // functional area take part in this walk.
                    sections = sections.ToSortedSet(x => (x.SEC_FunctionalArea_ID == null ? Guid.Empty : x.SEC_FunctionalArea_ID.Value), x => x.ID);
                    var queueOfFunctionalAreas = new Queue<FunctionalArea>(functionalAreas.OrderBy(f => f.ID));
                    if (queueOfFunctionalAreas.Count != 0)
                    {
                        var currentFunctionalArea = queueOfFunctionalAreas.Dequeue();
                        try
                        {
                            // A section whose functional area ID is missing from the loaded set
                            // drains the queue. The resulting throw is reported as an invalid
                            // Functional Area reference.
                            foreach (var s in sections.Where(x => x.SEC_FunctionalArea_ID != null))
                            {
                                while (currentFunctionalArea.ID != s.SEC_FunctionalArea_ID)
                                {
                                    currentFunctionalArea = queueOfFunctionalAreas.Dequeue();
                                }
                                s.Functional_Area = currentFunctionalArea;
                                currentFunctionalArea.Component_Sections.Add(s);
                            }
                        }
                        catch (Exception)
                        {
                            throw new Exception("One or more Sections have an invalid Functional Area reference");
                        }
                    }

                    // Houses are ordered by their building ID and linked both ways to facilities
                    // taken in ID order.
                    houses = houses.ToSortedSet(x => x.BLDG_HOUSE_BLDG_ID, x => x.BLDG_HOUSE_ID);
                    var queueOfFacilities = new Queue<Facility>(facilities.OrderBy(f => f.ID));
                    if (queueOfFacilities.Count > 0)
                    {
                        var currentFacility = queueOfFacilities.Dequeue();
                        try
                        {
                            foreach (var house in houses)
                            {
                                while (currentFacility.ID != house.BLDG_HOUSE_BLDG_ID)
                                {
                                    currentFacility = queueOfFacilities.Dequeue();
                                }
                                currentFacility.BuildingHouses.Add(house);
                                house.Facility = currentFacility;
                            }
                        }
                        catch (Exception)
                        {
                            throw new Exception("One or more Building Houses have an invalid Building reference");
                        }
                    }

                    // Components are ordered by system ID. Each component is added to its system
                    // and given a back reference to it.
                    components = components.ToSortedSet(x => x.SYS_COMP_BLDG_SYS_ID, x => x.ID);
                    var queueOfSystems = new Queue<Building_System>(systems.OrderBy(x => x.ID));
                    if (queueOfSystems.Count > 0)
                    {
                        var currentSystem = queueOfSystems.Dequeue();
                        try
                        {
                            foreach (var component in components)
                            {
                                while (currentSystem.ID != component.SYS_COMP_BLDG_SYS_ID) { currentSystem = queueOfSystems.Dequeue(); }
                                if (currentSystem.ID != component.SYS_COMP_BLDG_SYS_ID) { throw new Exception(); }
                                currentSystem.System_Component.Add(component);
                                component.Building_System = currentSystem;
                            }
                        }
                        catch (Exception)
                        {
                            throw new Exception("One or more Components have an invalid System reference");
                        }
                    }

                    // Sections are sorted again, this time by component ID. The earlier
                    // functional-area ordering is no longer needed because that pass has already
                    // finished.
                    sections = sections.ToSortedSet(x => x.SEC_SYS_COMP_ID, x => x.ID);
                    var queueOfComponents = new Queue<System_Component>(components.OrderBy(x => x.ID));
                    if (queueOfComponents.Count > 0)
                    {
                        var currentComponent = queueOfComponents.Dequeue();
                        try
                        {
                            foreach (var section in sections)
                            {
                                while (currentComponent.ID != section.SEC_SYS_COMP_ID)
                                    currentComponent = queueOfComponents.Dequeue();
                                if (currentComponent.ID != section.SEC_SYS_COMP_ID)
                                    throw new Exception();
                                currentComponent.Component_Section.Add(section);
                                section.System_Component = currentComponent;
                            }
                        }
                        catch (Exception)
                        {
                            throw new Exception("One or more Sections have an invalid Component reference");
                        }
                    }

                    // Inspections are ordered by section ID and attached to sections taken in ID
                    // order. The empty-queue check is inside the try, so an empty section set
                    // simply skips the walk.
                    inspections = inspections.ToSortedSet(x => x.INSP_DATA_SEC_ID, x => x.INSP_DATA_ID);
                    var queueOfSections = new Queue<Component_Section>(sections.OrderBy(x => x.ID));
                    try
                    {
                        if (queueOfSections.Count > 0)
                        {
                            var currentSection = queueOfSections.Dequeue();
                            foreach (var inspection in inspections)
                            {
                                while (currentSection.ID != inspection.INSP_DATA_SEC_ID)
                                {
                                    currentSection = queueOfSections.Dequeue();
                                }
                                currentSection.InspectionDatas.Add(inspection);
                                inspection.Component_Section = currentSection;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        throw new Exception("One or more Inspections have an invalid Section reference");
                    }

                    // Samples whose inspection ID is not among the loaded inspections are dropped
                    // before linking. An orphan sample is therefore discarded silently instead of
                    // draining the queue and throwing.
                    var inspectionIds = new SortedSet<Guid>(inspections.Select(insp => insp.INSP_DATA_ID));
                    samples = samples.Where(samp => inspectionIds.Contains(samp.SAMP_DATA_INSP_DATA_ID)).ToHashSet();
                    samples = samples.ToSortedSet(x => x.SAMP_DATA_INSP_DATA_ID, x => x.ID);
                    // The inspection queue is ordered by INSP_DATA_ID, which is the same key the
                    // samples were sorted on.
                    var queueOfInspections = new Queue<Inspection_Data>(inspections.OrderBy(x => x.INSP_DATA_ID));
                    try
                    {
                        if (queueOfInspections.Count > 0)
                        {
                            var currentInsp = queueOfInspections.Dequeue();
                            foreach (var sample in samples)
                            {
                                while (currentInsp.INSP_DATA_ID != sample.SAMP_DATA_INSP_DATA_ID)
                                {
                                    currentInsp = queueOfInspections.Dequeue();
                                }
                                currentInsp.Samples.Add(sample);
                                sample.Inspection_Data = currentInsp;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        throw new Exception("One or more Inspections have an invalid Section reference");
                    }

                    // Instances are sorted a third time, now by template ID, and matched against
                    // the assessment templates from the lookup manager. This walk has no try
                    // block, so an unmatched Assessment_ID lets the Dequeue exception propagate as
                    // it is.
                    assessmentInstances = assessmentInstances.ToSortedSet(x => x.Assessment_ID, x => x.ID);
                    var templates = _lookupManager.Assessments;
                    // ToHashSet removes duplicate template entries before ordering, so the walk
                    // never stops on two copies of the same template.
                    var queueOfAssessments = new Queue<Assessment>(templates.ToHashSet().OrderBy(t => t.ID));
                    if (queueOfAssessments.Count != 0)
                    {
                        var currentTemplate = queueOfAssessments.Dequeue();
                        foreach (var instance in assessmentInstances)
                        {
                            while (currentTemplate.ID != instance.Assessment_ID)
                            {
                                currentTemplate = queueOfAssessments.Dequeue();
                            }
                            instance.Assessment = currentTemplate;
                        }
                    }
                    _scenarioLogger.Info("Sextant Data assigned");
                }
            );

            // The main organizations are loaded on the calling thread while the hierarchy
            // continuation may still be running.
            var mainOrgs = _managerUtility.GetMainOrganizations().ToList();
            _scenarioLogger.Info("Got organizations");
            sw.Restart();

            // Everything after this point runs once the hierarchy linking has finished. a.Wait()
            // rethrows any linking failure, so a continuation does not go on using a half-built
            // graph.
            HierarchyObjectContext.ContinueWith(a =>
            {
                a.Wait();
                foreach (var mainOrg in mainOrgs)
                {
                    // Each cost record of the building MOA gets its activity from the lookup list.
                    // First throws if no activity has a matching ID.
                    mainOrg.Organization_Building.Cost_MOA.Cost_Records.ToList().ForEach(cr =>
                    {
                        cr.Cost_Activity = _lookupManager.CostActivities.First(ca => cr.Activity_Link == ca.ID);
                    });

                    ParallelExceptionWrapper((exceptions) =>
                    {
                        // Only facilities that have a building type link are resolved. A lookup
                        // miss is queued as a per-facility error, and that facility's type is left
                        // unassigned.
                        Parallel.ForEach(mainOrg.AllFacilities.Where(f => f.BuildingType_Link != null), f =>
                        {
                            try
                            {
                                f.RO_Building_Type = _lookupManager.ROBuildingTypes.First(bt => bt.BLDG_TYPE_ID == f.BuildingType_Link);
                            }
                            catch (Exception)
                            {
                                exceptions.Enqueue(new Exception(string.Format("Invalid Building Type {0}.", f.BuildingType_Link)));
                            }
                        });
                    }, "One or more Building Type records are invalid.");

                    // Facilities are grouped by category so that the lookup runs once per group
                    // instead of once per facility. If the lookup fails, useType stays null and
                    // every facility in that group is assigned null.
                    var setsOfFacilitiesByUseType = mainOrg.AllFacilities.GroupBy(f => f.CategoryCode_Link).Select(g => g.ToHashSet()).ToHashSet();
                    ParallelExceptionWrapper((exceptions) =>
                    {
                        Parallel.ForEach(setsOfFacilitiesByUseType, (facilitiesByUseType) =>
                        {
                            RO_Usetype useType = null;
                            try
                            {
                                useType = _lookupManager.ROUsetypes.First(r => r.USETYPE_ID == facilitiesByUseType.First().CategoryCode_Link);
                            }
                            catch (Exception)
                            {
                                exceptions.Enqueue(new Exception(string.Format("Invalid Building Category {0}.", facilitiesByUseType.First().CategoryCode_Link)));
                            }
                            Parallel.ForEach(facilitiesByUseType, (f) =>
                            {
                                f.RO_Usetype = useType;
                            });
                        });
                    }, "One or more Building UseType/Category are invalid.");

                    // CMC resolution follows the same per-group pattern. One lookup is made per
                    // distinct SEC_CMC_LINK, and a failed lookup leaves RO_CMC null for the whole
                    // group.
                    var setsOfSectionsByCMC = mainOrg.AllSections.GroupBy(s => s.SEC_CMC_LINK).Select(g => g.ToHashSet()).ToHashSet();
                    ParallelExceptionWrapper((exceptions) =>
                    {
                        Parallel.ForEach(setsOfSectionsByCMC, (sectionsByCMC) =>
                        {
                            RO_CMC cmc = null;
                            try
                            {
                                cmc = _lookupManager.ROCMCs.First(r => r.ID == sectionsByCMC.First().SEC_CMC_LINK);
                            }
                            catch (Exception)
                            {
                                exceptions.Enqueue(new Exception(string.Format("Invalid CMC {0}", sectionsByCMC.First().SEC_CMC_LINK)));
                            }
                            Parallel.ForEach(sectionsByCMC, (s) => { s.RO_CMC = cmc; });
                        });
                    }, "One or more CMC records are invalid");
                }

                _scenarioLogger.Info("Organizations loaded");
                sw.Restart();

                _managerUtility.ComputeCommand(0, "Loading Contingency Costs", "Analyzing Scenario");
                // Contingency costs are loaded only into the first main organization, which later
                // becomes MainOrganization.
                mainOrgs.First().ContingencyCost = _managerUtility.GetContingency();

                var contingencyRecords = CostDataHelpers.GetContingencyRecords(mainOrgs.First().ContingencyCost);
                int numContingencyRecords = contingencyRecords.Count;
                var assets = mainOrgs.First().AliveAssets;
                // This builds the cross product of contingency records and alive assets, with
                // quantity fixed at 100. For example, 3 records and 50 assets give 150 Cost
                // entries. Assigning the result replaces any earlier Costs list, and the activity
                // and Sextant steps below append to it.
                mainOrgs.First().Costs = (from cr in contingencyRecords
                                          from fa in assets
                                          select
                                              new Cost
                                              {
                                                  Cost_FK = cr.COST_CON_ID,
                                                  Cost_Type = CostType.Contingency,
                                                  Fiscal_Year = cr.YEAR,
                                                  Quantity = 100,
                                                  Asset = fa,
                                                  Alt_ID = fa.ID,
                                                  Amount = cr.COST_CON_COST_MOD_FACTOR
                                              }).ToList();

                // Every main organization gets its own priority vector, initialized with a
                // reference to that organization.
                mainOrgs.ForEach(o =>
                {
                    o.PriorityDataVector = new PriorityDataVector(1, 7, (short)3);
                    o.PriorityDataVector.Init(ref o);
                });
                MainOrganization = mainOrgs.First();
                _managerUtility.ComputeCommand((numContingencyRecords + 2) / (float)numContingencyRecords, "Loading CostModels", "Analyzing Scenario");

                // SetIncluded is repeated until UpdateFacilityCountForOrgs reports no more
                // changes, so inclusion settles at a fixed point before IDs are collected.
                do
                {
                    MainOrganization.SetIncluded(_scenario.ID);
                } while (MainOrganization.UpdateFacilityCountForOrgs() > 0);

                // These queries are deferred. They are evaluated again each time they are
                // enumerated: for every cost block, for the Init calls and for the work-item
                // query. They therefore always reflect the inclusion state in effect at that
                // moment.
                var includedChildOrganizationsIds = from o in MainOrganization.IncludedChildOrganizations select o.ID;
                // Complex IDs come only from non-mobilization facilities whose parent organization
                // is included. A complex appears once for each such facility it contains.
                var complexids = from complex in MainOrganization.Complexes
                                 from f in complex.Facilities
                                 join i in includedChildOrganizationsIds on f.ParentOrganization.ID equals i
                                 where f.IsMobilization == false
                                 select complex.ID;
                var facilityIds = from f in MainOrganization.AllFacilities
                                  join i in includedChildOrganizationsIds on f.ParentOrganization.ID equals i
                                  where f.IsMobilization == false
                                  select f.ID;

                //gets all the setions (components) for this scenario orgs,facilities,inspection
                var compare = DateTime.Now.AddYears(-2);
                // Sections are kept only when their facility is among the included
                // non-mobilization facilities, belongs to an included organization and has a last
                // inspection date later than two years before now.
                var sectionIds = (from s in MainOrganization.AllSections
                                  let facility = s.GetFacility()
                                  join fid in facilityIds on facility.ID equals fid
                                  join orgid in includedChildOrganizationsIds on facility.ParentOrganization.ID equals orgid
                                  where facility.LastInspectionDate.HasValue == true
                                  where facility.LastInspectionDate > compare
                                  select s.ID);

                // Inspection work items are restricted to the selected sections and to completion
                // dates inside the same two-year window. Like the queries above, this one runs
                // only when it is enumerated.
                var qryInspectionWorkItemsIds = (from wi in GSFClient.InspectionWorkItems
                                                 join s in sectionIds on wi.SectionID equals s
                                                 where wi.CompletedDate > compare
                                                 select wi.InspectionWorkItemID);
                // beginTime is the current calendar year. It drives the Sextant loop, which reads
                // the previous year and the current one.
                var beginTime = System.DateTime.Now.Year;
                var beginYear = (short)_scenario.Start_Date.Year;

                //get the cost records from db in blocks of 10 years so that they are agragated in smaller chunks
                Action<Cost_Record> crAction = cr => cr.Cost_Activity = _lookupManager.CostActivities.First(ca => cr.Activity_Link == ca.ID);
                // Funding links and the MOA table are captured as locals, and the lambdas below
                // read these references.
                var fundingLinks = mainOrgs.First().Organization_Building.Cost_MOA.FundingLinks.ToList();
                var moaInflations1 = moaInflations;
                ParallelExceptionWrapper((exceptions) =>
                {
                    var timer = new System.Diagnostics.Stopwatch();
                    // Cost records are read in four ten-year blocks starting at the scenario start
                    // year S: S to S+9, S+10 to S+19, S+20 to S+29 and S+30 to S+39. Only the last
                    // block passes true as the sixth argument.
                    for (int year = beginYear; year <= beginYear + 30; year += 10)
                    {
                        timer.Restart();
                        // The progress value grows with each block. At the first block it is 2
                        // divided by the number of contingency records.
                        _managerUtility.ComputeCommand((year - beginYear + 2) / (float)numContingencyRecords, "Loading Cost Models (" + year + " - " + (year + 9) + ")", "Analyzing Scenario");
                        List<Cost_Record> ms;
                        if (year == beginYear + 30)
                            ms = ApplicationState.GSFClient.GetCostRecordsForYearsAssociatedWithIds(
                                year, sectionIds,
                                facilityIds,
                                includedChildOrganizationsIds.Concat(complexids), year + 9, true,  _managerUtility).ToList();
                        else
                            ms = ApplicationState.GSFClient.GetCostRecordsForYearsAssociatedWithIds(
                                year, sectionIds,
                                facilityIds,
                                includedChildOrganizationsIds.Concat(complexids), year + 9, false, _managerUtility).ToList();

                        //now in memory we filter down to the funding link selected for this scenario
                        var msfunding = ms.Where(m => fundingLinks.Contains(m.FUNDING_LINK)).ToList();
                        // Activities are resolved only for records that survived the funding
                        // filter, so the lookup runs on fewer rows.
                        msfunding.ForEach(crAction);
                        _scenarioLogger.Info("Loaded cost records {0}: {1}", year, timer.ElapsedMilliseconds);

                        try
                        {
                            // Records are paired with facilities by building ID, and only those
                            // whose activity year falls inside the current block are kept, so no
                            // cost is added twice across blocks. Amount is (estimated plus
                            // modified, with null as 0) times (1 + inflation rate times the years
                            // between the activity year and the record's fiscal year). For
                            // example, 1000 + 200 at a rate of 0.03 over 3 years gives 1200 × 1.09
                            // = 1308.
                            var costModels = (from m in msfunding
                                              from f in mainOrgs.First().AllFacilities
                                              where m.COST_RECORD_BLDG_ID == f.ID
                                              where year <= m.Cost_Activity.YEAR && m.Cost_Activity.YEAR <= year + 9
                                              select
                                                  new Cost
                                                  {
                                                      Alt_ID = m.Activity_Link,
                                                      Cost_FK = m.COST_RECORD_ID,
                                                      Fiscal_Year = m.Cost_Activity.YEAR,
                                                      Cost_Type = CostType.Activity,
                                                      Quantity = m.Quantity,
                                                      Asset = f,
                                                      Amount = (m.ESTIMATED_COST + (m.MODIFIED_COST ?? 0)) * (1 + moaInflations1[m.MOA_LINK].InflationRate * (m.Cost_Activity.YEAR - m.FISCAL_YEAR))
                                                  }).ToList();
                            mainOrgs.First().Costs.AddRange(costModels);
                        }
                        catch (System.Exception ex)
                        {
                            // Any failure here, such as a MOA link missing from the inflation
                            // table, drops this whole block's cost models and queues the error.
                            // The remaining blocks still load.
                            exceptions.Enqueue(ex);
                        }
                    }
                #region Sextant

                    timer.Restart();
                    _managerUtility.ComputeCommand((numContingencyRecords + 34) / (float)numContingencyRecords, "Loading Sextant Cost Models", "Analyzing Scenario");

                    try
                    {

                        var inspectionIDs = IEnumerableExt.ToSortedSet(qryInspectionWorkItemsIds);
                        

                        // Enumerable.Range(beginTime - 1, 2) yields the previous year and the
                        // current year.
                        foreach (var y in Enumerable.Range(beginTime - 1, 2))
                        {
                            _managerUtility.ComputeCommand(0, "Loading Sextant Cost Models(" + y + ")", "Analyzing Scenario");
                            foreach (var model in _sextantReader.GetCostsForScenario(MainOrganization.Name, y))
                            {
                                Cost costModelSextant = new Cost();
                                costModelSextant.Cost_FK = model.ID;
                                costModelSextant.Cost_Type = CostType.Activity;
                                costModelSextant.Fiscal_Year = model.Fiscal_Year;
                                costModelSextant.Quantity = model.Quantity;
                                // The cost is attached to the asset named by its section ID. A
                                // missing key throws, and the catch below aborts the whole step
                                // with the scenario ID instead of queuing the error.
                                costModelSextant.Asset = MainOrganization.AssetDictionary[model.SectionID];
                                costModelSextant.Asset_DPV_ID = model.DPV_ID;
                                costModelSextant.Location_ID = model.SectionID;
                                costModelSextant.Activity_Map_ID = model.Activity_Map_ID;
                                // The multiplier comes from the MOA year that the building
                                // organization maps to y.
                                var moaTuple = moaInflations[MainOrganization.Organization_Building.GetMOAYear(y)];
                                // A non-zero estimated cost is used as it is. Otherwise the amount
                                // is in-house cost times multiplier times quantity, plus contract
                                // cost times multiplier, so contract cost is not scaled by
                                // quantity. For example, in-house 50, multiplier 1.1, quantity 4
                                // and contract 100 give 220 + 110 = 330.
                                costModelSextant.Amount = model.Estimated_Cost != 0 ? model.Estimated_Cost : model.In_House_Cost * moaTuple.Multiplier * model.Quantity + model.Contract_Cost * moaTuple.Multiplier;
                                MainOrganization.Costs.Add(costModelSextant);
                            }
                            _scenarioLogger.Info("Sextant Costs Loaded {0}(took {1} ms)", y, timer.ElapsedMilliseconds);
                            timer.Restart();
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Error loading Sextant cost models for Scenario " + _scenario.ID, ex);
                    }
                    _scenarioLogger.Info("Cost records from scratch");

                #endregion
                });

                _scenarioLogger.Info("Cost Records Loaded");
                sw.Restart();

                _managerUtility.ComputeCommand(0, "Loading Inspections and child objects", "Analyzing Scenario");
                // Complexes, facilities, sections and inspection data are initialized in this
                // order, using the deferred facility and section ID queries from above.
                MainOrganization.InitComplexes();
                MainOrganization.InitFacilities(facilityIds);
                MainOrganization.InitSections(sectionIds);
                MainOrganization.InitInspectionDatas();

                _scenarioLogger.Info("Loaded Inspections and children");
                sw.Restart();

                _managerUtility.ComputeCommand(0, "Loading Cost Data", "Analyzing Scenario");
                List<HistoricalFacilityCost> historicalFacilityCosts = null;
                // A baseline scenario takes historical costs as of its run date, and any other
                // scenario as of its start date.
                var dt = !Scenario.IsBaseline ? Scenario.Start_Date : Scenario.Run_Date;
                historicalFacilityCosts = _managerUtility.GetHistoricalCostsForComponents(MainOrganization.AllSections.Select(s => s.ID).ToList(), dt);

                // Each historical row with DATA_TYPE 0 is matched to its facility and then paired
                // with every inspection of that facility. All inspections of one facility
                // therefore receive the same facility-level cost values.
                var dictSectionHistoricalFacilityCosts = (from h in historicalFacilityCosts
                                                          from f in MainOrganization.AllFacilities
                                                          where h.ASSET_ID == f.ID
                                                          where h.DATA_TYPE == 0
                                                          from i in f.InspectionDatas
                                                          select new { i, h }).ToList();
                ParallelExceptionWrapper(exceptions =>
                    Parallel.ForEach(dictSectionHistoricalFacilityCosts, t =>
                    {
                        try
                        {
                            t.i.CurrentMaintenanceCost = t.h.MAINTENANCE_COST;
                            t.i.CurrentReplacementCost = t.h.REPLACEMENT_COST;
                            t.i.CurrentSustainmentCost = t.h.SUSTAINMENT_COST;
                            t.i.CurrentPlantReplacementValue = t.h.PLANT_REPLACEMENT_VALUE;
                            t.i.InitialReplacementCost = t.h.INITIAL_REPLACEMENT_COST;
                        }
                        catch (Exception ex)
                        {
                            exceptions.Enqueue(ex);
                        }
                    }), "Error applying Historical Cost Data" + _scenario.ID);
                // Inspection filtering, event generation and parameter initialization run after
                // the historical cost values above have been written to the inspections.
                MainOrganization.FilterInspectionsByPredictors();

                MainOrganization.GenerateReplacementEvents();
                MainOrganization.GenerateSustainmentEvents();
                MainOrganization.GenerateMaintenanceEvents();
                MainOrganization.InitParameterObjectValues();
                _scenarioLogger.Info("Decision Data");
                sw.Restart();
                _managerUtility.ComputeCommand(0, "Loading Decision Data", "Analyzing Scenario");
                // The continuation reads d[0] as facility decision data keyed by asset ID, d[1] as
                // a flat array of section rows and d[2] as per-asset event data. The casts below
                // depend on DecisionDataTasks keeping that order.
                ROObjectContext = Task.Factory.ContinueWhenAll(DecisionDataTasks.ToArray(), d =>
                {
                    var facDecData = d[0];
                    var secDecData = d[1];
                    var instDecData = d[2];

                    _scenarioLogger.Info("Getting decision data {0}ms", sw.ElapsedMilliseconds);
                    sw.Restart();
                    ParallelExceptionWrapper(exceptions =>
                        Parallel.ForEach(((Task<IDictionary<Guid, Decision_Data[]>>)facDecData).Result, t =>
                        {
                            Facility ops;
                            // Decision data for an ID that is not in AssetDictionary is skipped
                            // without an error.
                            if (!MainOrganization.AssetDictionary.TryGetValue(t.Key, out ops))
                                return;
                            var decDatas = t.Value;
                            try
                            {
                                // Element 0 supplies the value, readiness and KRP figures, and
                                // element 1 supplies the tasking values. An array with fewer than
                                // two entries throws partway through, which is queued, and the
                                // fields already assigned keep their new values.
                                ops.PlantReplacementValue = decDatas[0].ASSET_PRV_AMT;
                                ops.CurrentReadinessPercentage = decDatas[0].CRV;
                                ops.CurrentKRPPercentage = decDatas[0].CURR_KRP_PCNT;
                                ops.TaskingCasualRevitalization = decDatas[1].TG_CR;
                                ops.TaskingCasualRestoration = decDatas[1].TG_CS;
                                ops.TaskingCasualSustainment = decDatas[1].TG_CV;
                                ops.TaskingAnnualRevitalization = decDatas[1].TG_R;
                                ops.TaskingAnnualSustainment = decDatas[1].TG_V;
                                ops.TaskingAnnualRestoration = decDatas[1].TG_S;
                            }
                            catch (Exception ex)
                            {
                                exceptions.Enqueue(ex);
                            }
                        }), "Error in Decision Data");


                    _scenarioLogger.Info("decision data for facilities done {0}", sw.ElapsedMilliseconds);
                    sw.Restart();
                    ParallelExceptionWrapper(exceptions =>
                    {
                        Parallel.ForEach(((Task<Decision_Data[]>)secDecData).Result, sddSec =>
                        {
                            // When individual time constants are enabled, the asset's
                            // probabilities are reset from its replacement and sustainment times.
                            // This lookup is outside the per-section try, so an unknown ASSET_ID
                            // is not queued like the errors below.
                            if (ConstantsAndDefaults.ShouldUseIndividualDularTimeConstants)
                                MainOrganization.AssetDictionary[sddSec.ASSET_ID].ReSetProbabilities(sddSec.REPL_TIME, sddSec.SUST_TIME);

                            // Every section under the asset receives the same readiness value and
                            // condition index from one row.
                            var sections = MainOrganization.AssetDictionary[sddSec.ASSET_ID].Component_Sections;
                            foreach (var sec in sections)
                            {
                                try
                                {
                                    sec.CurrentCapitalReadinessValue = sddSec.CRV;
                                    sec.CurrentConditionIndex = sddSec.CI;
                                }
                                catch (Exception ex)
                                {
                                    exceptions.Enqueue(ex);
                                }
                            }
                        });
                    }, "Error in Decision Data");

                    _scenarioLogger.Info("Decision data for sections done {0}", sw.ElapsedMilliseconds);
                    sw.Restart();

                    ParallelExceptionWrapper(exceptions =>
                    {
                        Parallel.ForEach(((Task<IDictionary<Guid, Decision_Data[]>>)instDecData).Result, t =>
                        {
                            try
                            {
                                var ops1 = MainOrganization.AssetDictionary[t.Key];
                                int i = 0;

                                // A single entry also sets the asset's own condition index.
                                if (t.Value.Length == 1)
                                    ops1.CurrentConditionIndex = t.Value[0].CI;

                                // Inspections that are incomplete or flagged as legacy, and whose
                                // section belongs to this functional area, take successive CI
                                // values in enumeration order. For example, values [x, y, z] and
                                // two matching inspections give x and y. More matching inspections
                                // than values throws, which is queued, and the earlier assignments
                                // stay.
                                mainOrgs.First().AllInspections
                                    .Where(c => (!c.IsComplete || c.LEGACY_RECORD_IND == 1) && c.Component_Section.SEC_FunctionalArea_ID == ops1.ID)
                                    .ForEach(ic => ic.CurrentConditionIndex = t.Value[i++].CI);

                            }
                            catch (Exception ex)
                            {
                                exceptions.Enqueue(ex);
                            }

                        });
                    }, "Error in Decision Data");
                    _scenarioLogger.Info("Decision data for event instances done {0}", sw.ElapsedMilliseconds);
                    sw.Restart();

                });
                // a.Wait() inside each later continuation rethrows the previous stage's fault, so
                // an error stops the chain rather than letting the next stage run on incomplete
                // data.
                var finished = ROObjectContext.ContinueWith(line2 =>
                {
                    line2.Wait();
                    _managerUtility.ComputeCommand(0, "Process Portfolio Objectives", "Analyzing Scenario");
                    // Portfolio objectives are split by type and ordered from the highest target
                    // value to the lowest.
                    MainOrganization.PortfolioConditionIndexes =
                        _lookupManager.ROObjectives.Where(ro => ro.OBJECTIVE_TYPE == ObjectiveType.CI).OrderByDescending(ro => ro.OBJECTIVE_VALUE).ToList();
                    MainOrganization.PortfolioReadinessPercentages =
                        _lookupManager.ROObjectives.Where(ro => ro.OBJECTIVE_TYPE == ObjectiveType.KRP).OrderByDescending(ro => ro.OBJECTIVE_VALUE).ToList();
                    mainOrgs.First().SetWorstFacilityCi();

                });
                var checkCost = finished.ContinueWith((a) =>
                {
                    a.Wait();
                    // Costs are sorted by fiscal year so that every cost before the scenario start
                    // year sits at the front. The loop then removes them one at a time. For
                    // example, with start year S and costs dated S-1, S-1 and S, the two S-1
                    // entries are removed.
                    MainOrganization.Costs = MainOrganization.Costs.OrderBy(c => c.Fiscal_Year).ToList();
                    MainOrganization.ScenarioStart = _scenario.Start_Date;
                    MainOrganization.EventStart = _scenario.Start_Date;
                    var year = _scenario.Start_Date.Year;
                    while (MainOrganization.Costs[0].Fiscal_Year < year)
                    {
                        MainOrganization.Costs.RemoveAt(0);

                    }

                    _scenarioLogger.Info("Costs Sorted");
                    sw.Restart();

                    _managerUtility.ComputeCommand((numContingencyRecords + 35) / (float)numContingencyRecords, "Model Expenditures", "");
                    MainOrganization.SimulateOneYear_S2(true);
                    _scenarioLogger.Info("Scenario 2 Completed");
                });

                // Waiting here keeps the outer continuation running until the simulation ends.
                // Together with the Wait on the outer task, this makes Execute return only after
                // the last stage has completed.
                Task.WaitAll(checkCost);
            }).Wait();
            System.Diagnostics.Debug.WriteLine("Humpty Dumpty" + System.Threading.Thread.CurrentThread.ManagedThreadId);
        }
    }
}
