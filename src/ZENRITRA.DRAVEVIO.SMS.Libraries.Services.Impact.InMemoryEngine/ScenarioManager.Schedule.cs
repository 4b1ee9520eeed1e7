/*
 * Builds a scenario's in-memory model and drives its fiscal-year scheduling. The constructor loads
 * the scenario rows and derives the plan's year range. It then calls FillScenarioManager,
 * FindPrevFYWorkItems, FillWorkItems and CreateSchedules in that order, because each step reads
 * sets filled by the one before. FillScenarioManager loads the asset tree in three parallel phases
 * separated by Task.WaitAll, wiring navigation collections by hand. Schedule then loops over the
 * plan years, builds a stack of campaigns for each year and lets ScheduleProcess pop and schedule
 * them, while IsCancelled re-reads the run's cancel flag from the database between steps.
 */
using ZENRITRA.DRAVEVIO.SMS.ImpactSolutionAlgorithms.Extensions;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine.Modules;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    public partial class ScenarioManager : IDisposable
    {
        #region initialization

        /// <summary>
        /// These contexts have proxy creation disabled, so loaded children are added to their
        /// parents' collections by hand after each context closes. The phases must run in order:
        /// phase two filters on the systems, houses and functional areas from phase one, and phase
        /// three filters on the inspections from phase two.
        /// </summary>
        private void FillScenarioManager()
        {
            Task[] taskArray = new Task[]{
                Task.Run(() => 
                {
                    using (var context = GetNewDisabledProxyCreationImpactContext())
                    {       
                        functionalAreas = context.FunctionalAreas.Where(f => facilities.Contains(f.Building)).ToHashSet();
                        systems = context.BuildingSystems.Where(s => functionalAreas.Contains(s.FunctionalArea)).ToHashSet();
                        houses = context.BuildingHouses.Where(h => functionalAreas.Contains(h.FunctionalArea)).ToHashSet();
                        // Child houses take their parent's functional area, so later filters on
                        // FunctionalArea treat them as part of the same area.
                        houses.ForEach(h => h.ChildHouses.ForEach(ch => ch.FunctionalArea = h.FunctionalArea));
                    }

                    foreach (Building_System system in systems)
                    {
                        system.FunctionalArea.Building_Systems.Add(system);
                    }
                    // Only root houses are attached to a functional area; child houses stay
                    // reachable through their parents.
                    foreach (Building_House house in houses.Where(h => !h.ParentHouse_Link.HasValue))
                    {
                        house.FunctionalArea.Building_Houses.Add(house);
                    }
                }),
                Task.Run(() => 
                {
                    using (var context = GetNewDisabledProxyCreationImpactContext())
                    {
                        assessmentInstances = context.AssessmentInstances.Where(a => facilities.Contains(a.Building)).ToHashSet();
                        assessmentResults = context.AssessmentResults.Where(a => assessmentInstances.Contains(a.AssessmentInstance)).ToHashSet();
                    }

                    foreach(var result in assessmentResults)
                    {
                        result.AssessmentInstance.AssessmentResults.Add(result);
                    }
                })
            };

            Task.WaitAll(taskArray);

            taskArray = new Task[]{
                    Task.Run(() => 
                    {
                        using (var context = GetNewDisabledProxyCreationImpactContext())
                        {
                            // A component is kept if it hangs off any loaded level of the tree:
                            // system, house, functional area or facility.
                            components = context.SystemComponents.Where(c => systems.Contains(c.System)
                                || houses.Contains(c.House)
                                || functionalAreas.Contains(c.FunctionalArea)
                                || facilities.Contains(c.Facility)).ToHashSet();
                            sections = context.ComponentSections.Where(s => components.Contains(s.Component)).ToHashSet();
                        }

                        foreach (System_Component component in components)
                        {
                            // Each component is attached to exactly one parent, the most specific
                            // one that is set: its system, else a root house, else its functional
                            // area, else its facility. A component on a child house with no system
                            // falls through to the functional area.
                            if (component.System != null)
                                component.System.System_Components.Add(component);
                            else if (component.House != null && component.House.ParentHouse_Link == null)
                                component.House.System_Components.Add(component);
                            else if (component.FunctionalArea != null)
                                component.FunctionalArea.System_Components.Add(component);
                            else if (component.Facility != null)
                                component.Facility.System_Components.Add(component);
                        }
                        foreach (Component_Section section in sections)
                        {
                            section.Component.Component_Sections.Add(section);
                        }
                    }).ContinueWith(t => 
                    {
                        // Waiting on the antecedent rethrows a failure of the component load, so
                        // the inspection load never runs on half-filled sets. The WaitAll below
                        // waits on this continuation, which covers both steps.
                        t.Wait();
                        using (var context = GetNewDisabledProxyCreationImpactContext())
                        {
                            inspections2 = context.InspectionDatas.Where(s => sections.Contains(s.Section))
                                .Include(s => s.Section.Component.FunctionalArea)
                                .Include(s => s.Section.Component.System)
                                .Include(s => s.Section.Component.House)
                                .ToHashSet();

                            var inspections2Guids = inspections2.Select(i => i.ID).ToHashSet();

                            // Every inspection row is loaded and tagged IsSectionCritical when a
                            // loaded section names it as CriticalSample_Link or
                            // CriticalSamples2_Link. Only rows whose ID is among the section
                            // inspections are kept.
                            inspections1 = new HashSet<Inspection_Data>(context.InspectionDatas.Select(x => new
                            {
                                inspection = x,
                                isCritical = sections.Any(s => s.CriticalSample_Link == x.ID || s.CriticalSamples2_Link == x.ID)
                            }).ToList().Select(x => {
                                x.inspection.IsSectionCritical = x.isCritical;
                                return x.inspection;
                            }).ToHashSet().Where(i => inspections2Guids.Contains(i.ID)).ToHashSet());
                            

                            // The section inspections get the same critical flag, so both sets
                            // agree before they are merged.
                            inspections2 = new HashSet<Inspection_Data>(inspections2.Select(x => new
                            {
                                inspection = x,
                                isCritical = sections.Any(s => s.CriticalSample_Link == x.ID || s.CriticalSamples2_Link == x.ID)
                            }).ToList().Select(x =>
                            {
                                x.inspection.IsSectionCritical = x.isCritical;
                                return x.inspection;
                            }).ToHashSet());

                            // inspections refers to the same set object as inspections1, so
                            // UnionWith also grows inspections1.
                            inspections = inspections1;
                            inspections.UnionWith(inspections2);

                            samples = context.SampleDatas.Where(s => inspections.Select(i => i.ID).Contains(s.SAMP_DATA_INSP_DATA_ID)).ToHashSet();
                            // The lookup groups samples by inspection id, so each inspection's
                            // samples are found without scanning the whole set.
                            samplesSortedByInspectionDataId = samples.ToArray().ToLookup(samp => samp.SAMP_DATA_INSP_DATA_ID);

                            sampleLocations = context.SampleLocations.Where(s => samples.Contains(s.SampleData)).ToHashSet();
                        }
                    })
                };
            Task.WaitAll(taskArray);

            taskArray = new Task[]{
                Task.Run(() => 
                {
                    using (var context = GetNewDisabledProxyCreationImpactContext())
                    {
                        assessmentSets = context.AssessmentSets.Where(a => assessmentInstances.Select(ai => ai.ID).Contains(a.AssessmentInstance_Link)).ToHashSet();

                        // An assessment is kept when it belongs to a loaded instance and either of
                        // its questions points at a loaded inspection.
                        assessments = context.Assessments.Where(a => assessmentInstances.Select(ai => ai.ID).Contains(a.AssessmentInstance_Link) 
                            && (inspections.Select(i => i.ID).Contains(a.Question.InspData_Link) || inspections.Select(i => i.ID).Contains(a.Question2.InspData_Link))).ToHashSet();
                    }
                })
            };

            Task.WaitAll(taskArray);
            
            // floors holds the groups later passed to CampaignModule. With threshold 0 the groups
            // are flat: under HVACGroup, facilities are grouped by CategoryCode_Link; otherwise,
            // sections are grouped by SEC_CMC_LINK. Null keys are skipped in both cases. A
            // threshold other than 0 or 1 leaves floors unchanged.
            if (_scenario.MinCIThreshold == 0)
            {
                if (_scenario.HVACGroup)
                {
                    floors = facilities
                        .Where(f => f.CategoryCode_Link != null)
                        .ToLookup(f => f.CategoryCode_Link)
                        .Select(g => g.ToHashSet())
                        .ToHashSet();
                }
                else 
                {
                    floors = sections
                        .Where(s => s.SEC_CMC_LINK != null)
                        .ToLookup(s => s.SEC_CMC_LINK)
                        .Select(g => g.ToHashSet())
                        .ToHashSet();
                }
            }
            else if (_scenario.MinCIThreshold == 1)
            {
                if(_scenario.HVACGroup)
                {
                    // With threshold 1, sections are grouped by RSL_Set, then HVAC_Zone, then
                    // SEC_CMC_LINK. HVACGroup keeps all three levels, while the other branch
                    // flattens them into one set of floor groups. Every section must reach a
                    // system, facility, site and complex here, or a NullReferenceException is
                    // thrown.
                    floors = sections.ToLookup(s0 => s0.Component.System.Facility.Site.Organization_Building.RSL_Set)
                        .Select(g => 
                            g.ToLookup(s1 => s1.Component.System.Facility.Complex.Organization_Building.HVAC_Zone)
                                .Select(gCat => gCat.ToLookup(s2 => s2.SEC_CMC_LINK).Select(gFloor => gFloor.ToHashSet()).ToHashSet()).ToHashSet()
                        ).ToHashSet();
                }
                else
                {
                    floors = sections.ToLookup(s0 => s0.Component.System.Facility.Site.Organization_Building.RSL_Set)
                        .Select(g =>
                            g.ToLookup(s1 => s1.Component.System.Facility.Complex.Organization_Building.HVAC_Zone)
                                .Select(gCat => gCat.ToLookup(s2 => s2.SEC_CMC_LINK).Select(gFloor => gFloor.ToHashSet()).ToHashSet()).ToHashSet()
                        ).SelectMany(a => a.SelectMany(a1 => a1)).ToHashSet();
                }
            }            

            // Keeps one exception per distinct message, the first one seen, so a failure repeated
            // across parallel loads is reported once.
            ExceptionList = new ConcurrentQueue<Exception>(ExceptionList.GroupBy(e => e.Message).Select(g => g.First()));
        }

        private void FindPrevFYWorkItems()
        {
                // Uses the calendar year of the current clock, not a fiscal year: a project counts
                // if it was created or approved this year. Items whose GroupBy is Project must be
                // ProjectWorkItem, or the cast throws.
                prevFYWorkItems = allWorkItems.Where(w => w.GroupBy == "Project" 
                    && (((ProjectWorkItem)w).ProjectCreated_Date.Year == DateTime.Now.Year
                        || ((ProjectWorkItem)w).ProjectApproved_Date.Year == DateTime.Now.Year))
                    .ToHashSet();
        }

        private void FillWorkItems()
        {
            // Each association is built from the work item and the facility reached through its
            // section's component and system. A project item gets one only when its
            // ImpactCategoryCode is RPMA; other projects are skipped.
            foreach (var facility in allWorkItems.Where(w => w is FacilityWorkItem)
                .Select(w => new { w, w.Component_Section.Component.System.Facility }))
            {
                WorkItemAssoc item;
                if (facility.w is ComponentSectionWorkItem)
                    item = new ComponentSectionWorkItemAssoc(facility.w, facility.Facility, true);
                else if (facility.w is ProjectWorkItem)
                {
                    if (((ProjectWorkItem)facility.w).ImpactCategoryCode == "RPMA")
                        item = new WorkItemAssoc(facility.w, facility.Facility, false);
                    else continue;
                }
                else item = new WorkItemAssoc(facility.w, facility.Facility, false);
            }
            foreach (var facility in allWorkItems.Where(w => w is ComponentSectionWorkItem))
            {
                ComponentSectionWorkItemAssoc item = new ComponentSectionWorkItemAssoc(facility, facility.Component_Section.Component.System.Facility, true);
            }
            // Previous-year projects are associated through their own Facility, and only when the
            // manager was built with prevFY set.
            if (_prevFY)
            {
                foreach (var facility in prevFYWorkItems.Where(w => w is ProjectWorkItem))
                {
                    WorkItemAssoc item = new WorkItemAssoc(facility, ((ProjectWorkItem)facility).Facility, false);
                }
            }
        }

        private void CreateSchedules()
        {
            // In AMP mode no schedule runs are queued. Each component-section item is only flagged
            // FilteredForAmp when its system's utility type is not Static and its facility
            // category code is 33 or 44, both read from the context's Local cache.
            if (_scenario.ScheduleModeID == "AMP")
            {
                allWorkItems.Where(w => w is ComponentSectionWorkItem).ToList().ForEach(w => 
                {
                    var component_Section = ((ComponentSectionWorkItem)w).Component_Section;

                    var notConstrainedDynamicComponents = component_Section.Component.ImpactContext.SystemUtilityTypes.Local
                        .Where(s => s.Code != "Static").Select(s => s.ID).ToHashSet();

                    var notConstrainedFacilities = component_Section.Component.System.Facility.ImpactContext.FacilityCategories.Local
                        .Where(c => c.Code == "33" || c.Code == "44").Select(c => c.ID).ToHashSet();

                    // The Guid cast runs only when the first test passes, and it throws if that
                    // facility has no CategoryCode_Link.
                    w.FilteredForAmp = (notConstrainedDynamicComponents.Contains(component_Section.Component.System.SystemUtilityType_Link) || notConstrainedDynamicComponents.Contains(component_Section.Component.System.SystemUtilityType_Link))
                        && notConstrainedFacilities.Contains((Guid)component_Section.Component.System.Facility.CategoryCode_Link);
                });
            }
            else
            {
                // Every item starts at the plan's first year. The loop runs while any future item
                // is due no later than the year after the plan end.
                allWorkItems.ForEach(w => { w.SetSchedulingYear(_planStart); });
                
                while (allWorkItems.Any(w => w.Future && w.SchedulingYear <= _planEnd + 1))
                {
                    if (IsCancelled())
                        break;

                    switch (_scenario.ScheduleModeID)
                    {
                        case "AMP":
                            allWorkItems.ForEach(w =>
                                {
                                    w.PlannedCost = null;
                                    w.PlannedFunding = null;
                                    w.SetSchedulingYear(_planStart);
                                });
                            CreateFY(_planStart);
                            break;
                        case "LCC":
                            // LCC mode builds fiscal years in the order of the first pending
                            // item's year until no pending item is left. CreateFY must therefore
                            // move items past _planEnd + 1 or clear Future, or this loop never
                            // ends. Once the items are drained, the outer loop exits after this
                            // run is queued.
                            List<WorkItem> workItems = allWorkItems.Where(w => w.Future && w.SchedulingYear <= _planEnd + 1).ToList();
                            while(workItems.Count() > 0)
                            {
                                CreateFY(workItems[0].SchedulingYear);
                                workItems = allWorkItems.Where(w => w.Future && w.SchedulingYear <= _planEnd + 1).ToList();
                            } 
                            break;
                        default:
                            throw new ImpactException("Invalid ScenarioManager.ScheduleModeID");
                    }
                    // The run gets a copy of the work item set, so later additions to or removals
                    // from allWorkItems do not change it.
                    ScheduleRuns.Enqueue(new ScheduleRun()
                    {
                        WorkItems = allWorkItems.ToHashSet(),
                        Scenario = _scenario,                        
                        Year = _scenario.CurrentFY,
                        WorkPlanBuilding = _workPlanBuilding,                        
                        OnCondRunModeID = _scenario.OnCondRunModeID,
                        EnableFCI = _scenario.EnableFCI,
                        EnableWorkItemFilters = _scenario.EnableWorkItemFilters,
                        EnableInterdependentWorkItems = _scenario.EnableInterdependentWorkItems,
                        Scheduler = new FCISchedulerIS() { ScenarioComplex = _scenario._complex, TargetRSLSet = _scenario.RSL_Set},
                        FCIPolicies = FCIPolicies
                    });                    
                }
            }
        }

        static ScenarioManager()
        {
            // bool.Parse accepts only true or false in any letter case and throws FormatException
            // for any other setting value.
            LOGGING = bool.Parse(AppSettings.GetStringValue("Logging", "False"));
        }

        public ScenarioManager(string commaSeparatedScenarioIDs, bool prevFY = false)
        {
            _prevFY = prevFY;
            WeightConfig weightConfig = null;
            // An empty ID string builds a default scenario from configuration instead of loading
            // one from the database.
            if (commaSeparatedScenarioIDs != "")
            {
                // Empty entries are dropped, so "3,,7," yields 3 and 7. A non-numeric entry makes
                // int.Parse throw.
                var scenarioIDs = commaSeparatedScenarioIDs
                    .Split(',')
                    .Where(s => s != "")
                    .Select(y => int.Parse(y))
                    .ToList();

                using (var context = new MSSQL_DataModel.SMSContext())
                {
                    // Only the first matching scenario drives settings and weights. If none
                    // matches, _scenario is null and reading its WeightConfiguration throws.
                    _scenario = context.Scenarios.OfType<SMS.Impact_DataModel.Scenario>()
                            .FirstOrDefault(rs => scenarioIDs.Contains(rs.Scenario_ID));
                }

                weightConfig = _scenario.WeightConfiguration;

                using (var context = GetNewShallowImpactContext())
                {
                    _scenarios = context.Scenarios.Where(s => scenarioIDs.Contains(s.Scenario_ID)).ToHashSet();

                    // The plan spans the lowest to the highest Enumeration_Output year across all
                    // listed scenarios: outputs for years 3, 4 and 6 give _planStart 3 and
                    // _planEnd 6. With no outputs, Min throws InvalidOperationException.
                    _planStart = _scenarios.SelectMany(s => s.Enumeration_Outputs).Select(r => r.Year).Min();
                    _planEnd = _scenarios.SelectMany(s => s.Enumeration_Outputs).Select(r => r.Year).Max();

                    _workPlanBuildingEnumerations = new HashSet<Enumeration_Output>(context.Enumeration_Output.Where(r => scenarioIDs.Contains(r.OutputScenario_Link)
                        && r.Year == _planStart));
                    
                    // Objective goals and goal classes are loaded only for threshold 0.
                    if (_scenario.MinCIThreshold == 0)
                    {

                        _goals = new HashSet<ObjectiveGoal>(context.ObjectiveGoal.Include(r => r.WorkPlanIteratorValue).Where(r => _scenario.ScenarioParameters.Select(sp => sp.ParameterSetup_Link).Contains(r.ParameterSetup_Link)));

                        _goalClasses = new HashSet<ObjectiveGoalClass>(context.ObjectiveGoalClasses.Where(r => _scenario.ScenarioParameters.Select(sp => sp.ParameterSetup_Link).Contains(r.ObjectiveGoal.ParameterSetup_Link)));
                    }

                    _runResultsSummaries = new HashSet<RunResultsSummary>(context.RunResultsSummaries.Where(r => scenarioIDs.Contains(r.Scenario_Link)));
                    _runResults = new HashSet<RunResults>(context.RunResults.Where(r => scenarioIDs.Contains(r.Scenario_Link)));
                    _enumerationRulesetSections = new HashSet<EnumerationRuleSetSection>(context.EnumerationRuleSets.Include(r => r.RegSections)
                                .Where(r => _scenario.ScenarioRulesets.Select(sr => sr.Enumeration_Links).Contains(r.ID))
                                .SelectMany(r => r.RegSections));
                }
            }
            else
            {
                _scenario = new Scenario();

                // The CIModule setting selects Predictor2 by a case-insensitive match; any other
                // value uses plain ConfigurationParms.
                var configuration = "Predictor2".Equals(AppSettings.GetStringValue("CIModule"), StringComparison.CurrentCultureIgnoreCase) ? (ConfigurationParms)new Predictor2(0, 1) : (ConfigurationParms)new ConfigurationParms();
                weightConfig = configuration.WeightConfiguration ?? new WeightConfig();
               
                var srd = new ScenarioObjectiveGoal();
                var sopc = new ScenarioObjectiveGoal();
                var sopv = new ScenarioObjectiveGoal();
                _scenario.ScenarioObjectiveGoals.Add(srd);
                _scenario.ScenarioObjectiveGoals.Add(sopc);
                _scenario.ScenarioObjectiveGoals.Add(sopv);

                // These text parameters are set to empty strings rather than left null.
                _scenario.ConfigParms = _scenario.Fxt_Mandatory_Enum = _scenario.RunEnum_Opt_Only = _scenario.Renewal_Crv = _scenario.No_Renewal_Renum_Crv = _scenario.Use_Extent = _scenario.Limit_To_Repair = "";
                 
                _scenario.OnCondRunModeID = configuration.OnCondRunMode ? "CON" : "PM";
                _scenario.PolicyId = configuration.PolicyFCIMode ? "POLICY" : "FULLAMT"; 

                _scenario.Goal_Type = configuration.GoalType;
                _scenario.Year = configuration.Year;
                _scenario.NoPriorFundPolicy = configuration.NoPriorSelectionMayCarryFunds;
                _scenario.Reo_Tg_Curve_Link = new Guid("EE14D70F-6F2A-4BA8-8F71-00417A068CE5");
                _scenario.Comp_Limit = 0.60;
                _scenario.Search_Limit = 6;

                _scenario.OnCondRunModeID = configuration.OnCondRunMode ? "CON" : "PM";
                _scenario.PolicyId = configuration.PolicyFCIMode ? "POLICY" : "FULLAMT";

                _scenario.Goal_Type = configuration.GoalType;
                _scenario.Year = configuration.Year;

                double? zero = 0;
               
                srd.Objective_Goal = 0;
                srd.Goal = zero;
                srd.ObjectiveCategory_Link = new Guid("3E28FA38-289B-4E37-BE31-2EFAE1F3CA41");
                
                sopc.Goal = sopc.Objective_Goal = zero;
                sopc.ObjectiveCategory_Link = new Guid("BF2AA050-B984-4B75-98B2-3464DE6BAF73");
               
                sopv.Goal = sopv.Objective_Goal = 0;
                sopv.ObjectiveCategory_Link = new Guid("D3415675-4F18-4E99-8242-4C59C894AC17");

            }

            // Both branches end here, so a scenario or configuration without weights stops
            // construction.
            if (weightConfig == null)
                throw new ImpactException("Could not find implementation weights.");

            ConstraintMatrixConfigurations = new List<ConstraintMatrixConfiguration>();
            ConstraintMatrixConfigurations.Add(new ConstraintMatrixConfiguration(_scenario) { weightConfigsID = weightConfig.Config_ID, timeOutInSeconds = Configuration.CmcTimeout });

            // FillScenarioManager loads facilities and sections first. FindPrevFYWorkItems must
            // run before FillWorkItems reads prevFYWorkItems, and CreateSchedules needs both.
            FillScenarioManager();

            _workPlanBuilding = (_workPlanBuildingId == null) ? null : facilities.FirstOrDefault(f => f.ID == _workPlanBuildingId);          

            FindPrevFYWorkItems();
            FillWorkItems();
            CreateSchedules();

            Complex complex = _mainAsset as Complex;
           this._scenario._complex = complex;
            // When the main asset is not a Complex, a new Complex gets its initial FCI and RSL
            // totals from the facilities. Positive RSL_Act values are summed into fcia; negative
            // ones are summed as magnitudes, divided by 365 into rsla, then multiplied back by
            // 365. RSL_Act values of 10 and -730 give fcia 10 and RSL_ACT_INIT 730. A zero total
            // becomes -0.5 first, so with no negatives RSL_ACT_INIT is -182.5.
            if (_scenario._complex == null)
            {
                _scenario._complex = new Complex();

                double fcia = facilities.Where(f => f.RSL_Act > 0).Sum(f => f.RSL_Act);
                double rsla = facilities.Where(f => f.RSL_Act < 0).Sum(f => f.RSL_Act * -1.0) / 365.0;
                double fcie = facilities.Where(f => f.RSL_Ext > 0).Sum(f => f.RSL_Ext);
                double rsle = facilities.Where(f => f.RSL_Ext < 0).Sum(f => f.RSL_Ext * -1.0) / 365.0;

                fcie -= (fcie == 0) ? 0.5 : 0;
                fcia -= (fcia == 0) ? 0.5 : 0;
                rsle -= (rsle == 0) ? 0.5 : 0;
                rsla -= (rsla == 0) ? 0.5 : 0;

                _scenario._complex.FCI_EXT_INIT = fcie;
                _scenario._complex.FCI_ACT_INIT = fcia;
                _scenario._complex.RSL_EXT_INIT = rsle * 365;
                _scenario._complex.RSL_ACT_INIT = rsla * 365;
            }

            FCIPolicies = associations.FilterForOrganization<ScenarioFciPolicy>(mainAsset);

            // An unconstrained scenario sets _planFunding to Double.MaxValue, which also stops
            // ScheduleProcess from calling CloseScheduleFY.
            if (!_scenario.FundingConstrained.GetValueOrDefault())
                _planFunding = Double.MaxValue;

            //if initial ambin is used.
            if (_scenario.InitialBudget == 1) 
            {
                // need to get initial budget from parameters associated with root complex object
                _initialAmbin = (_scenario._complex == null ? 0 : (_scenario._complex.ParameterSetup == null ? 0 : (_scenario._complex.ParameterSetup.FMBBAInit == null ? 0 : _scenario._complex.ParameterSetup.FMBBAInit.Value)));
                // The complex's reinvestment accounts are replaced by a single account with fund
                // ALL, holding the initial budget for the year before _planStart. A missing
                // ParameterSetup or FMBBAInit gives a budget of 0.
                this._scenario._complex.Reinvestment_Sub_Accounts = new List<Reinvestment_Sub_Account>();
                var ria = new Installation_Account();
                ria.Account_Value = (double)_initialAmbin;
                ria.Year = _planStart - 1;
                ria.REIN_FUND = "ALL";
 
                ria.IsProxy = false;
                ria.ImpactContext = _scenario._complex.ImpactContext;

                _scenario._complex.Reinvestment_Sub_Accounts.Add(ria);
            }

            // FundingClosure is built last, from the final work item set and plan range.
            FundingClosure = new FundingClosure(allWorkItems, _planStart, _planEnd);
            
        }

        public ScenarioManager(string commaSeparatedScenarioIDs, int year, Dictionary<int, List<string>> FYSchedulingResults) : 
            this(commaSeparatedScenarioIDs)
        {
            // Starting at year, the search moves forward to the first year whose results include
            // Regular Scheduling. It then opens the closure accounts for the year before that one,
            // using that year's first result. If results[4] lacks the entry and results[5] has it,
            // year 4 is opened with results[5].First(). If no year qualifies, the indexer throws
            // KeyNotFoundException.
            int selectedYear = year;
            while (!FYSchedulingResults[selectedYear].Contains("Regular Scheduling"))
                selectedYear++;
            FundingClosure.OpenFundingClosureAccounts(selectedYear - 1, FYSchedulingResults[selectedYear].First()); //We take the first result because all years prior will be constrained the same way.
        }

        public ScenarioManager(string commaSeparatedScenarioIDs, int year, bool prevFY) :
            this(commaSeparatedScenarioIDs, prevFY)
        {
            _prevFY = prevFY;            
        }
        #endregion

        //static to store the last scenario manager count for testing
        public static CampaignDict CampaignDictionary2;
        public static int scenarioManagerCount;

        public static ImpactContext ImpactContext
        {
            get
            {
                return Impact_DataModel.DataContext.ImpactContext;
            }
        }

        private void SaveScheduleResults(ScheduleRun scheduleRun) 
        {
            using (var context = GetNewShallowImpactContext())
            {
                // Only non-negative iterators get an output row. An existing running row for this
                // scenario, year and iterator with scenario_AHEAD 0 is reused, so repeated runs do
                // not add duplicates.
                if (scheduleRun.Campaign.Iterator >= 0)
                {
                    Enumeration_Output eo = context.Enumeration_Output.Where(r => r.OutputScenario_Link == _scenario.Scenario_ID && r.Year == scheduleRun.Year
                        && r.scenario_AHEAD == 0 && r.State == Enumeration_Output.State_Running
                        && r.Iterator == scheduleRun.Campaign.Iterator).FirstOrDefault();
                    if (eo == null)
                    {
                        eo = context.Enumeration_Output.Create();
                        eo.OutputScenario_Link = _scenario.Scenario_ID;
                        eo.ScenarioPath_Link = scheduleRun.Campaign.Iterator;
                        eo.Comp_Limit = 65;
                        eo.Enabled = true;
                        eo.iterator_description = scheduleRun.Campaign.IteratorDescription;
                        eo.Iterator = scheduleRun.Campaign.Iterator;
                        eo.CostPlan = 1;
                        eo.State = Enumeration_Output.State_Running;
                        eo.Date = DateTime.Now;
                        eo.Year = scheduleRun.Year;
                        context.Enumeration_Output.Add(eo);
                        context.SaveChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Pops campaigns and schedules each one for the scenario's current fiscal year, then saves
        /// an output row and restarts the optimisation module if it has stopped. It stops early
        /// once IsCancelled reports true.
        /// </summary>
        public void ScheduleProcess(FiscalYearScheduler scheduler, ref ConcurrentStack<Campaign> CampaignStack, CampaignDict cd, bool oc)
        {
            // count is taken once, so the log line shows how many campaigns have been handled: 10
            // at the start with 7 left logs Work Plan : 3.
            int count = CampaignStack.Count();
            do
            {

            // The inner loop drains the stack. The outer do-while checks again afterwards, because
            // campaigns may be pushed while it drains.
            while (CampaignStack.Count > 0) //check if the stack is empty
            {
                if (IsCancelled())
                    break;

                Campaign obj; //create temp obj variable
                bool IsPopped = CampaignStack.TryPop(out obj); //attempts to pop obj variable off the stack.
                // TryPop fails when another consumer empties the stack between the Count check and
                // the pop.
                if (IsPopped == false)
                {
                    break;
                }
                // Scheduler used to schedule the year functional classes

                var scheduleRun = new ScheduleRun();
                scheduleRun.Campaign = obj;
                scheduleRun.WorkItems = allWorkItems.ToHashSet();
                scheduleRun.OnCondRunModeID = _scenario.OnCondRunModeID;
                scheduleRun.Scenario = _scenario;
                scheduleRun.Year = _scenario.CurrentFY;
                scheduleRun.EnableFCI = _scenario.EnableFCI;
                scheduleRun.EnableWorkItemFilters = _scenario.EnableWorkItemFilters;
                scheduleRun.EnableInterdependentWorkItems = _scenario.EnableInterdependentWorkItems;
                scheduleRun.Scheduler = new FCIScheduler
                {
                    ScenarioComplex = _scenario._complex,
                    TargetRSLSet = _scenario.RSL_Set
                };
                scheduleRun.FCIPolicies = FCIPolicies;
               
               System.Console.WriteLine(ScheduleRun.Stopwatch.ElapsedMilliseconds);

                double workPlanFunding;

                Scheduler.BeginSchedule(scheduleRun);
                if (OptimizationModule.Running == false)
                    OptimizationModule.Start();
                // The semaphore makes TotalFunding and CampaignCostResults read as one consistent
                // pair.
                Campaign.TotalFundingSemaphore.Wait();
                workPlanFunding = Campaign.TotalFunding;
                scheduler.CampaignCostResults = Campaign.CampaignCostResults;
                Campaign.TotalFundingSemaphore.Release();
                // Funding closure runs only for constrained scenarios with a finite _planFunding;
                // the constructor sets Double.MaxValue for unconstrained ones.
                if (_scenario.FundingConstrained.HasValue && _scenario.FundingConstrained.Value && _planFunding < double.MaxValue)
                    FundingClosure.CloseScheduleFY(Scheduler, workPlanFunding, _planFunding);

                SaveScheduleResults(scheduleRun);

                if (OptimizationModule.Running == false)
                    OptimizationModule.Start();

                if (Configuration.RunInfoLogging)
                    Campaign.LoggingQueue.Enqueue($"Work Plan : {count - CampaignStack.Count}");

                // When oc is set, the campaign's riskScore entry in the dictionary is decremented
                // once the campaign has been scheduled.
                if (oc)
                    cd.decrement(obj.riskScore);

                OptimizationModule.Start();

                // Busy-waits, holding this thread, until the static CampaignDictionary2 reports a
                // TotalCount of two or less. Other threads must update it for this loop to end.
                while (CampaignDictionary2.TotalCount() > 2)
                {}
                           
            };
            //Checks if stack is empty after ending loop. Has new work been added? If yes, then continue loop.
            } while (CampaignStack.Count > 0 && !IsCancelled());
        }


        public ConcurrentStack<Campaign> CampaignStack; //multithreading

        public CampaignDict CampaignDictionary;

        public void Schedule()
        {
            if (LOGGING == true)
            {
                Logger.Logger.Initialize("Log - " + DateTime.Now.ToString().Replace("/", "-").Replace(":", ".") + ".txt");
                Logger.Logger.Log("Total Components: " + components.Count);
                Logger.Logger.Log("Active Components: " + components.Count(c => c.Deficiencies.Sum(d => d.SampleRatings.Sum(s => s.Weight)) <= 0));
                Logger.Logger.Log("Scheduled Components: " + allWorkItems.OfType<ComponentSectionWorkItem>().GroupBy(w => w.Component_Section.Component_Link).Count());
            }

            // Each Schedule call starts with a fresh fiscal-year scheduler and resets the run
            // results iterator.
            _schedulerQueue = new FiscalYearScheduler(_scenario);
            _runResultsIterator = 0;

            for (int year = _planStart; year <= _planEnd; year++)
            {
                // if cancelled break out of the loop (threaded with execute workflow in impact)
                if (IsCancelled())
                    break;

                if (LOGGING == true)
                {
                    Logger.Logger.Log("Starting Fiscal Year: " + year + "\n");
                }

                // The campaign file depends on the threshold: modbasic2.ff for 0 and modbasic.ff
                // for any other value. Both receive the floors grouping built at load.
                if (_scenario.MinCIThreshold == 0)
                    CampaignStack = new ConcurrentStack<Campaign>(CampaignModule.getCampaigns("modbasic2.ff", floors));
                else
                    CampaignStack = new ConcurrentStack<Campaign>(CampaignModule.getCampaigns("modbasic.ff", floors));

                CampaignDictionary = new CampaignDict(CampaignStack);
                // The static copy lets ScheduleProcess's wait loop and other code read the current
                // year's dictionary.
                CampaignDictionary2 = CampaignDictionary;
                scenarioManagerCount = CampaignDictionary2.Count();

                // oc is true when the dictionary has key 0, which turns on the per-campaign
                // riskScore decrement.
                ScheduleProcess(_schedulerQueue, ref CampaignStack, CampaignDictionary, CampaignDictionary.ContainsKey(0));

                // Campaigns still on the stack after a non-final year get their RunBegin reset,
                // though the next year builds a new stack.
                if (year != _planEnd)
                {
                    foreach (Campaign c in CampaignStack)
                    {
                        c.RunBegin = DateTime.Now;
                    }
                }
            }
            // The schedule is saved only when the run was not cancelled.
            if (IsCancelled() == false)
                Scheduler.SaveSchedule(false, FundingClosure);
        }

        public bool IsCancelled() 
        {
            // Each call re-queries RunResults for the same RslIterator values through the shared
            // context, and StopRun becomes true when any row has Cancel 1. If the query returns
            // nothing, later calls skip the refresh and return the last StopRun.
            if (_runResults != null && _runResults.FirstOrDefault() != null) 
            {
                _runResults = new HashSet<RunResults>(ImpactContext.RunResults.Where(r => _runResults.Select(r1 => r1.RslIterator).Contains(r.RslIterator)));
                StopRun = _runResults.Any(r => r.Cancel == 1);
            }
            return StopRun;
        }

        public void Dispose()
        {
            ImpactContext.Database.Connection.Dispose();
            ImpactContext.Dispose();
            ((IDisposable)ImpactContext).Dispose();
            FundingClosure = null;
        }
    }
}
