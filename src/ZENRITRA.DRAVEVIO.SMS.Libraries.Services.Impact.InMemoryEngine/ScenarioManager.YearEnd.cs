/*
 * At each simulated fiscal year end, work items, their scores and performance records are gathered
 * into shared queues, turned into scenario-linked rows and passed to the save methods, and the
 * saved years are then removed from the main asset. Each queue has its own lock object, and the
 * Get methods take a snapshot under that lock before mapping to Scenario entities outside it. On
 * the final year, scenarios with FCI funding but no FCI goal first roll up per-building funding
 * requirements in the FCI policy queue, save that queue, clear the work queues and reload the
 * context. Dispose releases the reference and lookup contexts.
 */
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine.Managers;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine.Modules;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    public partial class ScenarioManager : IDisposable
    {
        #region Public Methods (3) 


        /// <summary>
        /// Moves selected objects into Scenario Tables and removes the saved years from memory
        /// </summary>
        /// <param name="dtDate"></param>
        public void PerformScenarioEndYearDatabaseTasks(DateTime dtDate, bool isLastYearOfScenario = false)
        {
            // Divisor applied to PRV in the funding-required formula below.
            int pRV_INCREMENT = 100;

            // If dtDate falls in fiscal year N, previousFY is N - 1; a normal year saves and
            // removes N - 1, and the last year handles both N - 1 and N.
            int fy = _configManager.FiscalYear(dtDate);
            int previousFY = fy - 1;

            // On the last year every remaining work item and score is queued, not just the
            // previous year's.
            if (isLastYearOfScenario)
            {
                //Add all facility and component work Items
                lock (_workItemQueueLock)
                {
                    _workItemQueue = _workItemQueue
                        .Union(_mainAsset.AllWorkItems)
                        .ToHashSet();
                }
                lock (_workItemScoreQueueLock)
                {
                    _workItemScoreQueue = _workItemScoreQueue
                        .Union(_mainAsset
                            .AllWorkItems
                            .SelectMany(w => w.WorkItemScores)
                            .ToHashSet())
                        .ToHashSet();
                }
                
                // A null FCI_Funding counts as true, so the saves are skipped only when FCI
                // funding is on or unset and FciGoal is not true.
                if (((_scenario.FCI_Funding ?? true) && FciGoal == true) || _scenario.FCI_Funding == false)
                {
                    SaveScenarioWorkItemsAsync(ScenarioLockManager.ScenarioDatabaseResource.ScenarioWorkItemTable, previousFY, true);
                    SaveScenarioWorkItemsAsync(ScenarioLockManager.ScenarioDatabaseResource.ScenarioWorkItemTable, fy, true);
                    SaveScenarioWorkItemScoresAsync(ScenarioLockManager.ScenarioDatabaseResource.ScenarioWorkItemScoreTable, previousFY, true);
                    SaveScenarioWorkItemScoresAsync(ScenarioLockManager.ScenarioDatabaseResource.ScenarioWorkItemScoreTable, fy, true);
                }

                if (_scenario.FCI_Funding ?? true)
                {
                    // Only an explicit false runs the roll-up; a null FciGoal does neither the
                    // saves above nor this roll-up.
                    if(FciGoal == false)
                    { //Perform roll up for FCI scenario goal
                        double? fYFundingM, incrementalBackLogTotalM;
                        decimal? pRV;
                        Guid? bldgId = null;

                        //Reset Sum Totals for each Building

                        foreach (var fp in _fciPolicyQueue.ToList())
                        {
                            // Recomputes each policy row's actual cost as the sum of ActualCost
                            // over queued work items of that row's fiscal year and building.
                            fp.FiscalYearAcutalCost = GetScenarioWorkItems(fp.FiscalYear).Where(oWI => oWI.MILink == fp.BldgID).Sum(oWI => oWI.ActualCost);
                        }

                        fYFundingM = 0.0;
                        incrementalBackLogTotalM = 0.0;
                        pRV = 0m;

                        // OrderBy is a stable sort, so the second OrderBy groups rows by building
                        // while keeping them in fiscal-year order within each building.
                        foreach (var m in _fciPolicyQueue.OrderBy(fpq=>fpq.FiscalYear).OrderBy(fpq => fpq.BldgID))
                        {
                            // The first row of a building resets AgeIn and captures that
                            // building's PRV, which its later rows reuse.
                            if (m.BldgID != bldgId)
                            {
                                m.AgeIn = 0;
                                bldgId = m.BldgID;
                                pRV = m.PRV;
                                fYFundingM = m.FiscalYearAcutalCost;
                                // Example: TargetFCI 10, CurrentFCI 4, 5 simulation years, PRV
                                // 1,000,000 gives 6 / 5 * 10,000 = 12,000; an actual cost of
                                // 20,000 leaves a new backlog of 8,000. A null in any operand
                                // makes the result null.
                                m.FundingRequired = m.AgeIn +
                                        ((double?)(m.TargetFCI - m.CurrentFCI) /
                                        _scenario.SimulationYears *
                                        ((double?)(m.PRV / pRV_INCREMENT)));
                                m.NewBackLog = m.FiscalYearAcutalCost - m.FundingRequired;
                                incrementalBackLogTotalM = m.NewBackLog;
                            }
                            else
                            {
                                // AgeIn is the change in actual cost from the building's previous
                                // row; continuing the example, a cost of 26,000 gives AgeIn 6,000.
                                m.AgeIn = m.FiscalYearAcutalCost - fYFundingM;
                                fYFundingM = m.FiscalYearAcutalCost;
                                m.FundingRequired = m.AgeIn + (
                                        ((double?)(m.TargetFCI - m.CurrentFCI) /
                                        _scenario.SimulationYears *
                                        ((double?)(pRV / pRV_INCREMENT))));
                                // The backlog carries forward: 8,000 + 6,000 - 18,000 gives -4,000
                                // when funding required is 6,000 + 12,000.
                                m.NewBackLog = incrementalBackLogTotalM + m.AgeIn - m.FundingRequired;
                                incrementalBackLogTotalM = m.NewBackLog;
                            }
                        }
                    }
                }

                //Remove Work Items
                ((IWorkManageable)_mainAsset).RemoveWorkItemsAndScoresByYear(previousFY);
                ((IWorkManageable)_mainAsset).RemoveWorkItemsAndScoresByYear(fy);
                if (_scenario.FCI_Funding ?? true)
                {
                    if (FciGoal == false)
                    {
                        // The queues are cleared only after the roll-up has read them through
                        // GetScenarioWorkItems.
                        SaveScenarioFCIPolicyAsync(ScenarioLockManager.ScenarioDatabaseResource.ScenarioFciPolicy, fy, true);

                        // Clear work item and score lists for the next year
                        lock (_workItemQueueLock)
                        {
                            _workItemQueue.Clear();
                        }

                        lock (_workItemScoreQueueLock)
                        {
                            _workItemScoreQueue.Clear();
                        }

                        LoadContext();
                    }
                }
            }
            else
            {
                // Same save condition as the last-year branch, but only the previous fiscal year
                // is queued and saved here.
                if (((_scenario.FCI_Funding ?? true) && FciGoal == true) || _scenario.FCI_Funding == false)
                {
                    lock (_workItemQueueLock)
                    {
                        // Only previous-year items are queued; current-year items stay in memory
                        // for the next year end.
                        _workItemQueue = _workItemQueue
                            .Union(_mainAsset.AllWorkItems.Where(w => w.FundingFY == previousFY))
                            .ToHashSet();
                    }

                    lock (_workItemScoreQueueLock)
                    {
                        // Scores are drawn from all queued previous-year items, which includes
                        // items queued by earlier calls as well as those just added.
                        _workItemScoreQueue = _workItemScoreQueue
                            .Union(_workItemQueue.Where(w => w.FundingFY == previousFY).SelectMany(w => w.WorkItemScores).ToHashSet())
                            .ToHashSet();
                    }

                    // Save these entities to Scenario tables in the database
                    SaveScenarioWorkItemsAsync(ScenarioLockManager.ScenarioDatabaseResource.ScenarioWorkItemTable, previousFY, true);
                    SaveScenarioWorkItemScoresAsync(ScenarioLockManager.ScenarioDatabaseResource.ScenarioWorkItemScoreTable, previousFY, true);
                }
                //Remove Work Items
                ((IWorkManageable)_mainAsset).RemoveWorkItemsAndScoresByYear(previousFY);
            }

            // Save Performance Records, clear once completed
            lock (_performanceRecordQueueLock)
            {
                // Find any previous performance records, throw them in there
                _performanceRecordQueue = _performanceRecordQueue
                    .Union(_mainAsset.GetPerformanceRecordsRecursive().ToHashSet())
                    .ToHashSet();
            }

            // Records are cleared from the asset after being queued, so the next year end does not
            // collect them again.
            _mainAsset.ClearPerformanceRecords();

            SaveScenarioPerformanceRecordsAsync(ScenarioLockManager.ScenarioDatabaseResource.ScenarioPerformanceRecordTable, fy, true);


        }



        /// <summary>
        /// /Return a list of sections for an asset
        /// <returns>List(Component_Section</returns>
        /// </summary>
        private List<Component_Section> GetComponentSections()
        {
            return _mainAsset.AllSections.ToList();
        }


        /// <summary>
        /// A null fiscal year takes the queue itself, while a year takes a filtered copy; either
        /// way the mapping to scenario rows runs after the lock is released.
        /// </summary>
        private HashSet<ScenarioWorkItem> GetScenarioWorkItems(int? fiscalYear)
        {
            HashSet<WorkItem> workItems;
            lock (_workItemQueueLock)
            {
                workItems = fiscalYear == null
                    ? _workItemQueue
                    : _workItemQueue.Where(wYear => wYear.FundingFY == fiscalYear).ToHashSet();
            }

            return workItems.Select(w =>
            {
                var scenarioWorkItem = new ScenarioWorkItem
                {
                    WorkItemID = w.WorkItemID,
                    ActivityLink = w.ActivityLink,
                    Description = w.Description,
                    FiscalYear = w.FundingFY,
                    CompletionYear = w.WorkFY,
                    ActualCost = w.ActualCost,
                    EstimatedCost = w.EstimatedCost,
                    EstimatedCostOverwrite = w.EstimatedCostOverwrite,
                    FSLink = w.FSLink,
                    Status = w.Status,
                    Source = w.Source,
                    Score = w.Score,
                    DateCompleted = w.DateCompleted,
                    WorkRequestNumber = w.WorkRequestNumber,
                    MustDo = w.MustDo,
                    FundsGenerated = w.FundsGenerated,
                    ROI = w.ROI,
                    WorkCode = w.WorkCode,
                    Warranty_Exists = w.Warranty_Exists,
                    MIClass = w.MIClass,

                    //Scenario Links
                    ScenarioLink = _scenario.ScenarioID
                };

                // A work item may pass more than one of the type checks below; the later block
                // then overwrites WorkItemType and MILink, so the section block must stay last.
                if (w.Project != null)
                {
                    scenarioWorkItem.ProjectLink = w.Project.WorkItemID;
                }

                var projectWorkItem = w as ProjectWorkItem;
                if (projectWorkItem != null)
                {
                    scenarioWorkItem.WorkItemType = (byte)WorkItem.WIType.Project;
                    scenarioWorkItem.ProjectName = projectWorkItem.Name;
                    // For project items, MILink comes from the organization hierarchy.
                    scenarioWorkItem.MILink = projectWorkItem.OrganizationHeirarchy.ID;
                }

                var facilityWorkItem = w as FacilityWorkItem;
                if (facilityWorkItem != null)
                {
                    scenarioWorkItem.WorkItemType = (byte)WorkItem.WIType.FacilityWorkItem;
                    scenarioWorkItem.Quantity = facilityWorkItem.Quantity;
                    scenarioWorkItem.CostLink = facilityWorkItem.CostLink;
                    // For facility items, MILink comes from the facility.
                    scenarioWorkItem.MILink = facilityWorkItem.Facility.ID;
                }

                var sectionWorkItem = w as ComponentSectionWorkItem;
                if (sectionWorkItem != null)
                {
                    scenarioWorkItem.WorkItemType = (byte)WorkItem.WIType.ComponentSectionWorkItem;
                    scenarioWorkItem.RRRatio = sectionWorkItem.RRRatio;
                    scenarioWorkItem.PenaltyDelta = sectionWorkItem.PenaltyDelta;
                    scenarioWorkItem.OldCMCLink = sectionWorkItem.OriginalType.ID;
                    scenarioWorkItem.NewCMCLink = sectionWorkItem.NewType.ID;
                    scenarioWorkItem.ProjectedCI = sectionWorkItem.ProjectedCI;
                    scenarioWorkItem.ProjectedRSL = sectionWorkItem.ProjectedRSL;
                    scenarioWorkItem.ProjectedCCI = sectionWorkItem.ProjectedCCI;
                    scenarioWorkItem.ProjectedRPL = sectionWorkItem.ProjectedRPL;
                    scenarioWorkItem.CostLink = sectionWorkItem.CostLink;
                    scenarioWorkItem.ModernizationYear = sectionWorkItem.ModernizationYear;
                    scenarioWorkItem.EfficiencySavings = sectionWorkItem.EfficiencySavings;
                    scenarioWorkItem.SectionLink = sectionWorkItem.Component_Section.ID;
                    scenarioWorkItem.MILink = sectionWorkItem.MILink;
                }

                return scenarioWorkItem;
            }).ToHashSet();
        }

        private HashSet<ScenarioWorkItemScore> GetScenarioWorkItemScores(int? fiscalYear)
        {
            HashSet<WorkItemScore> scores;

            lock (_workItemScoreQueueLock)
            {
                // Scores are matched to a year through their parent work item's FundingFY; a null
                // year takes a copy of the whole queue.
                scores = fiscalYear == null
                    ? _workItemScoreQueue.ToHashSet()
                    : _workItemScoreQueue.Where(s => s.WorkItem.FundingFY == fiscalYear).ToHashSet();
            }

            return scores.Select(s => new ScenarioWorkItemScore
            {
                WI_Score_ID = s.WI_Score_ID,
                WILink = s.WorkItem.WorkItemID,
                ObjectiveLink = s.ObjectiveLink,
                MTLink = s.MTLink,
                PointValue = s.PointValue,
                WeightValue = s.WeightValue,
                ScenarioLink = _scenario.ScenarioID
            }).ToHashSet();
        }

        private HashSet<ScenarioPerformance_Record> GetScenarioPerformanceRecords(int? fiscalYear = null)
        {
            HashSet<Performance_Record> performanceRecords;

            lock (_performanceRecordQueueLock)
            {
                // Performance records are filtered on their own Year rather than on a work item's
                // year.
                performanceRecords = fiscalYear == null
                    ? _performanceRecordQueue
                    : _performanceRecordQueue.Where(pYear => pYear.Year == fiscalYear).ToHashSet();
            }

            return performanceRecords.Select(p => new ScenarioPerformance_Record
            {
                PerfRecID = p.PerfRecID,
                OwnerLink = p.OwnerLink,
                OwnerClass = p.OwnerClass,
                Year = p.Year,
                Metric = p.Metric,
                Value = p.Value,
                ScenarioLink = _scenario.ScenarioID
            }).ToHashSet();
        }

        /// <summary>
        /// Releases both contexts held for the manager's lifetime.
        /// </summary>
        public void Dispose()
        {
            _referenceContext.Dispose();
            _lookupContext.Dispose();
        }


        #endregion Private Methods 
    }
}
