/*
 * Loads the scenario's raw rows from the database and wires them into an object graph.
 * InitializeSystems runs one task per table, each with its own context, and stores the results in
 * shared fields; every task writes a different field, so they never race on the same one.
 * BuildSystemHierarchies then links systems, functional areas and assessment sets to the already
 * populated facilities by walking two sorted sequences in step. The project helpers attach
 * projects to an organization or facility and work items to their project. InitializeComponents
 * fills missing CMC links on section work items and resolves them to lookup CMC records.
 */
using System;
using System.Collections.Generic;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine.Modules;
using System.Data.Entity;
using System.Linq.Expressions;
using System.Linq;
using System.Collections;
using System.Xml.Serialization;
using System.Collections.Concurrent;
using System.Data.Entity.Validation;
using System.Threading.Tasks;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    public partial class ScenarioManager : IDisposable
    {
        private void InitializeSystems()
        {
            // This is an equality test on a flags value, so only the exact value Fund skips
            // loading; a combination such as Fund | Prioritize still loads everything.
            if (_usage != ScenarioManagerUsage.Fund)
            {
                // All loads start at once and are joined at the end. Each one opens and disposes
                // its own context, so no context instance is shared across threads.
                var tasks = new[]
                {
                    Task.Run(() =>
                    {
                        using (var proxyDisabled = GetNewDisabledProxyCreationImpactContext())
                        {
                            var systemIds = GetIncludedSystemIds(proxyDisabled);
                            // Only systems that reach at least one section through their
                            // components are kept; systems without sections are dropped here and
                            // never linked to a facility.
                            systems =
                                proxyDisabled.Building_System.Where(
                                    bs =>
                                        systemIds.Contains(bs.ID) &&
                                        bs.System_Component.SelectMany(sc => sc.Component_Section).FirstOrDefault() !=
                                        null).ToHashSet();
                        }
                    }),
                    Task.Run(() =>
                    {
                        using (var proxyDisabled = GetNewDisabledProxyCreationImpactContext())
                        {
                            var facilityIds = GetIncludedFacilityIds(proxyDisabled);
                            // The facility id list is computed again in each task because each
                            // task has its own context and cannot share another task's query.
                            houses =
                                proxyDisabled.Building_House.Where(bh=>facilityIds.Contains(bh.BLDG_HOUSE_BLDG_ID)).
                                    ToHashSet();
                        }
                    }),
                    Task.Run(() =>
                    {
                        using (var proxyDisabled = GetNewDisabledProxyCreationImpactContext())
                        {
                            var facilityIds = GetIncludedFacilityIds(proxyDisabled);
                            functionalAreas =
                                proxyDisabled.FunctionalAreas.Where(fa => facilityIds.Contains(fa.BLDG_ID))
                                    .ToHashSet();
                        }
                    }),
                    Task.Run(() =>
                    {
                        using (var proxyDisabled = GetNewDisabledProxyCreationImpactContext())
                        {
                            var instances = GetIncludedAssessmentInstanceIds(proxyDisabled);
                            assessmentInstances =
                                proxyDisabled.AssessmentInstances.Include(ai => ai.AssessmentSets)
                                    .Where(ai => instances.Contains(ai.ID)).ToHashSet();
                            }
                    }),
                    Task.Run(() =>
                    {
                        using (var proxyDisabled = GetNewDisabledProxyCreationImpactContext())
                        {
                            var assessmentResultIds = GetIncludedAssessmentResultIds(proxyDisabled).ToList();
                            // The id list is materialized with ToList before the Contains query.
                            // Results attached to a question are excluded, so only results with a
                            // null Assessment_Question are kept.
                            assessmentResults =
                                proxyDisabled.AssessmentResults
                                    .Where(ar => assessmentResultIds.Contains(ar.ID) && ar.Assessment_Question == null)
                                    .ToHashSet();
                        }
                    }),
                    Task.Run(() =>
                    {
                        using (var proxyDisabled = GetNewDisabledProxyCreationImpactContext())
                        {
                            var componentIds = GetIncludedComponentIds(proxyDisabled);
                            // A component is kept only if it has at least one section, which
                            // matches the filter used for systems above.
                            components =
                                proxyDisabled.System_Component.Where(sc =>componentIds.Contains(sc.ID) && sc.Component_Section.FirstOrDefault() != null)
                                    .ToHashSet();
                        }
                    }),
                    Task.Run(() =>
                    {
                        using (var proxyDisabled = GetNewDisabledProxyCreationImpactContext())
                        {
                            var sectionIds = GetIncludedSectionIds(proxyDisabled);
                            // SectionDetails is eagerly included because the context is disposed
                            // right after, so the details must already be loaded.
                            sections =
                                proxyDisabled.Component_Section.Where(cs => sectionIds.Contains(cs.ID))
                                    .Include(cs => cs.SectionDetails)
                                    .ToHashSet();
                        }
                    }),
                    Task.Run(() =>
                    {
                        // Two inner loads run in parallel, one by the included inspection ids and
                        // one by the functional area inspection ids. They must both finish before
                        // their results are merged.
                        var inspectionsTasks = new[]
                        {
                            Task.Run(() =>
                            {
                                using (var proxyDisabled = GetNewDisabledProxyCreationImpactContext())
                                {
                                    var inspectionIds = GetIncludedInspectionDataIds(proxyDisabled);
                                    inspections2 =
                                        proxyDisabled.Inspection_Data.Where(insp => inspectionIds.Contains(insp.INSP_DATA_ID)).ToHashSet();
                                }
                            })
                            ,
                            Task.Run(() =>
                            {
                                using (var proxyDisabled = GetNewDisabledProxyCreationImpactContext())
                                {
                                    var inspectionIds = GetIncludedFunctionalAreaInspectionDataIds(proxyDisabled);
                                    inspections1 =
                                        proxyDisabled.Inspection_Data.Where(insp => inspectionIds.Contains(insp.INSP_DATA_ID)).ToHashSet();
                                }
                            })
                        };
                        Task.WaitAll(inspectionsTasks);
                        var hashSet = new HashSet<Inspection_Data>();
                        hashSet.UnionWith(inspections1);
                        hashSet.UnionWith(inspections2);
                        // The merged set is ordered by section id and then by inspection data id,
                        // which gives later code a stable per-section order.
                        inspections =hashSet.ToSortedSet(insp => insp.INSP_DATA_SEC_ID, f=>f.INSP_DATA_ID);
                    }),
                    Task.Run(() =>
                    {
                        using (var proxyDisabled = GetNewDisabledProxyCreationImpactContext())
                        {
                            var inspectionIds = GetIncludedInspectionDataIds(proxyDisabled);
                            samples =
                                proxyDisabled.Sample_Data.Where(
                                    samp => inspectionIds.Contains(samp.SAMP_DATA_INSP_DATA_ID)).ToHashSet();
                            // The lookup groups samples by inspection data id, so the samples of
                            // one inspection can be fetched without scanning every sample.
                            samplesSortedByInspectionDataId = samples.ToLookup(samp => samp.SAMP_DATA_INSP_DATA_ID);
                            // This is left as a query and never materialized, so the
                            // Sample_Location filter below sends it to the database as a subquery
                            // inside a single round trip.
                            var sampleIds =
                                proxyDisabled.Sample_Data.Where(
                                    samp => inspectionIds.Contains(samp.SAMP_DATA_INSP_DATA_ID))
                                    .Select(samp => samp.SAMP_DATA_LOC);
                            sampleLocations =
                                proxyDisabled.Sample_Location.Where(sl => sampleIds.Contains(sl.Location_ID)).ToHashSet();
                        }
                    })
                };
                // If any task fails, WaitAll rethrows the failures wrapped in an
                // AggregateException. Every field assigned above is complete only after this call
                // returns.
                Task.WaitAll(tasks);
            }
        }
        private void BuildSystemHierarchies()
        {
            // The three links run in parallel; each touches a different collection on Facility or
            // on the assessable items.
            var tasks = new[]
            {
                Task.Run(() =>
                {
                    // The merge walk below needs the systems in ascending building id order,
                    // matching the facility queue ordered by ID. For example, with facilities 1,
                    // 3, 5 and systems on buildings 3, 3, 5, facility 1 is skipped, both systems
                    // on 3 attach to 3, and the walk then advances to 5.
                    systems = systems.ToSortedSet(s=>s.BLDG_SYS_BLDG_ID, s=>s.ID);
                    var facilitiesCopy = new Queue<Facility>(facilities.OrderBy(f => f.ID));
                    // With no facilities there is nothing to attach to, and Dequeue on an empty
                    // queue would throw.
                    if(facilitiesCopy.Count == 0) { return; }
                    var currentFacility = facilitiesCopy.Dequeue();
                    try
                    {
                        foreach (var s in systems)
                        {
                            // If a building id matches no facility, for example 4 in the sequence
                            // above, the loop dequeues past 5 and empties the queue. Dequeue then
                            // throws, and the catch turns that into the invalid building reference
                            // error.
                            while (currentFacility.ID != s.BLDG_SYS_BLDG_ID)
                            {
                                currentFacility = facilitiesCopy.Dequeue();
                            }
                            // The link is set both ways, so the facility lists its system and the
                            // system points back to its facility.
                            currentFacility.Building_System.Add(s);
                            s.Facility = currentFacility;
                        }
                    }
                    catch (Exception)
                    {
                        throw new Exception("One or more Systems have an invalid building reference");
                    }
                }),
                Task.Run(() =>
                {
                    // The same sorted merge as for systems, here keyed on BLDG_ID, so every
                    // functional area's building must exist among the facilities.
                    functionalAreas = functionalAreas.ToSortedSet(x=>x.BLDG_ID, x=> x.ID);
                    var facilitiesCopy = new Queue<Facility>(facilities.OrderBy(f => f.ID));
                    if(facilitiesCopy.Count == 0) { return; }
                    var currentFacility = facilitiesCopy.Dequeue();
                    try
                    {
                        foreach (var fa in functionalAreas)
                        {
                            while (currentFacility.ID != fa.BLDG_ID)
                            {
                                currentFacility = facilitiesCopy.Dequeue();
                            }
                            currentFacility.FunctionalAreas.Add(fa);
                            fa.Facility = currentFacility;
                        }
                    }
                    catch (Exception)
                    {

                        throw new Exception("One or more Functional Areas have an invalid building reference");
                    }
                }),
                Task.Run(() =>
                {
                    // Instances can share assessment sets, so Distinct keeps each set from being
                    // attached twice. Sorting by Object_ID lets the walk advance through the
                    // assets in one pass.
                    var assessmentSets = assessmentInstances.SelectMany(ai => ai.AssessmentSets).Distinct()  
                            .ToSortedSet(set=>set.Object_ID, set=>set.ID);
                    // Facilities and functional areas are merged into one queue ordered by ID, so
                    // one walk can attach sets to either kind of asset.
                    var facilitiesAndFunctionalAreasCopy =
                        new Queue<IAmAssessible>(
                            facilities.Union<IAmAssessible>(functionalAreas).OrderBy(i => i.ID));
                    if(facilitiesAndFunctionalAreasCopy.Count == 0) { return; }
                    var current = facilitiesAndFunctionalAreasCopy.Dequeue();
                    try
                    {     
                        foreach (var assessmentSet in assessmentSets)
                        {
                            while (current.ID != assessmentSet.Object_ID)
                            {
                                current = facilitiesAndFunctionalAreasCopy.Dequeue();
                            }
                            current.AssessmentSets.Add(assessmentSet);
                        }
                    }
                    catch (Exception)
                    {
                        throw new Exception("One or more Assessment Sets have an invalid asset reference");
                    }
                })
            };
            Task.WaitAll(tasks);
        }
        private void AssociateProjectsToMIHierarchy(ProjectWorkItem p)
        {
            // MILink is first matched against organization ids. Only if no organization matches is
            // it looked up among facilities, and First throws when neither matches.
            var orgHeir = orgs.FirstOrDefault(o=>o.ID == p.MILink);
            Facility parentFacility = null;
            if (orgHeir == null)
            {
                parentFacility = facilities.First(f => f.ID == p.MILink);
                parentFacility.Projects.Add(p);
            }
            else
            {
                orgHeir.Projects.Add(p);
            }
            // Exactly one of these two references ends up non-null: Facility when the project
            // hangs off a facility, OrganizationHeirarchy otherwise.
            p.Facility = parentFacility;
            p.OrganizationHeirarchy = orgHeir;
        }
        private void AssociateProjectWorkItems(ProjectWorkItem p)
        {
            // This scans every work item for each project, so the cost grows with projects times
            // work items. It also replaces any WorkItems set assigned before.
            p.WorkItems = allWorkItems.Where(w => w.ProjectLink == p.WorkItemID).ToHashSet();
            foreach (var w in p.WorkItems)
            {
                w.Project = p;
            }
        }
        private void InitializeComponents()
        {
            // The new and original CMC resolutions run in parallel on the same work items. This is
            // possible because each writes different properties: NewCMCLink and NewType versus
            // OldCMCLink and OriginalType.
            var _new = Task.Run(() =>
            {
                // A work item with no new CMC link falls back to its section's CMC. This must
                // happen before grouping so those items join the group of that CMC.
                Parallel.ForEach(allWorkItems.OfType<ComponentSectionWorkItem>().Where(c=>c.NewCMCLink == null), w =>
                {
                    w.NewCMCLink = w.Component_Section.SEC_CMC_LINK;
                });

                // Grouping by link means each distinct CMC id is looked up once, and the result is
                // then shared by every work item in the group.
                var setsOfComponentSectionWorkItemsByNewCMCLink =
                    allWorkItems.OfType<ComponentSectionWorkItem>().GroupBy(w => w.NewCMCLink).
                        Select(g => g.ToHashSet()).ToHashSet();
                ParallelExceptionWrapper(exceptions =>
                {
                    Parallel.ForEach(setsOfComponentSectionWorkItemsByNewCMCLink, workItemsByNewCMC =>
                    {
                        RO_CMC cmc = null;
                        try
                        {
                            // First throws when no CMC has this id. The error is queued, cmc stays
                            // null, and the group's items still get assigned that null, so
                            // processing continues for the other groups.
                            cmc = _lookupManager.ROCMCs.First(r => r.ID == workItemsByNewCMC.First().NewCMCLink);
                        }
                        catch (Exception)
                        {

                            exceptions.Enqueue(new Exception(String.Format("Invalid CMC id: {0}.", workItemsByNewCMC.First().NewCMCLink)));
                        }
                        Parallel.ForEach(workItemsByNewCMC, w =>
                         {
                             w.NewType = cmc;
                         });
                    });
                }, "One or more work item new CMC are invalid.");

            });
            var orig = Task.Run(() =>
            {
                // As with the new type, a missing original link defaults to the section's current
                // CMC.
                Parallel.ForEach(allWorkItems.OfType<ComponentSectionWorkItem>().Where(c => c.OldCMCLink == null), w =>
                {
                    w.OldCMCLink = w.Component_Section.SEC_CMC_LINK;
                });
                var setsOfComponentSectionWorkItemsByOldCMCLink =
                    allWorkItems.OfType<ComponentSectionWorkItem>().GroupBy(w => w.OldCMCLink).
                        Select(g => g.ToHashSet()).ToHashSet();
                ParallelExceptionWrapper(exceptions =>
                {
                    Parallel.ForEach(setsOfComponentSectionWorkItemsByOldCMCLink, workItemsByOriginalCMC =>
                    {
                        RO_CMC cmc = null;
                        try
                        {
                            cmc =
                                _lookupManager.ROCMCs.First(
                                    r => r.ID == workItemsByOriginalCMC.First().OldCMCLink);
                        }
                        catch (Exception)
                        {
                            exceptions.Enqueue(new Exception(String.Format("Invalid CMC id: {0}.",
                                workItemsByOriginalCMC.First().OldCMCLink)));
                        }
                        Parallel.ForEach(workItemsByOriginalCMC, w =>
                        {
                            w.OriginalType = cmc;
                        });
                    });
                },"One or more work item original CMC are invalid.");
            });
            var tasks = new Task[] {_new,orig};
            // The method returns only after both resolutions finish, so NewType and OriginalType
            // are set on every section work item once it returns.
            Task.WaitAll(tasks);
        }
    }
}
