/*
 * Recomputes replacement and paint costs for the loaded asset tree, and pushes queued work items,
 * work item scores, performance records and FCI policies to the scenario database through injected
 * bulk-copy delegates. Each Save*Async method runs its copy through the lock manager's queue for
 * the chosen database resource. It can also record the task in AllBulkCopyTasks so
 * WaitUntilAllBulkCopyTasksAreComplete can block on it. Only after the copy finishes does it
 * remove the saved entries from the matching in-memory queue, under that queue's lock. The
 * synchronous Save*ToDatabase adapters first merge items from _mainAsset into those queues and
 * then wait on the async save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Data.SqlClient;
using System.Data;
using System.Collections.Concurrent;
using System.Linq.Dynamic;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine.Modules;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine.Managers;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    public partial class ScenarioManager : IDisposable
    {
        public void PerformResetInitialReplaceCost(DateTime dDate)
        {
            // The date is turned into a fiscal year once, so all three cost passes price against
            // the same year.
            var iFY = _configManager.FiscalYear(dDate);

            // The three passes run at the same time. Each record's failure is added to the shared
            // concurrent queue instead of being thrown, so one missing cost record does not stop
            // the rest. The collected exceptions are handed to ParallelExceptionWrapper together
            // with the message below.
            ParallelExceptionWrapper((exceptions) =>
            {
                Task.WaitAll(
                    Task.Run(() =>
                    {
                        // Facilities whose Replacement_Cost_Overwrite is true keep their entered
                        // value. A null flag counts as false, so those facilities are recomputed.
                        Parallel.ForEach(_mainAsset.AllFacilities.Where(f => !f.Replacement_Cost_Overwrite.GetValueOrDefault()), f =>
                        {
                            try
                            {
                                f.Replacement_Cost = (decimal)Cost_Manager.ComputeBldgCosts(_lookupManager, f, Cost_Manager.BldgCostActivity.Replace, iFY, _mainAsset.Organization_Building.Cost_MOA);
                            }
                            catch (Exception exc)
                            {
                                exceptions.Enqueue(exc);
                            }
                        });
                    }),
                    Task.Run(() =>
                    {
                        // The replacement and paint passes both walk every section concurrently,
                        // but each writes a different property, ReplacementCost or PaintCost.
                        Parallel.ForEach(_mainAsset.AllSections, cs =>
                        {
                            try
                            {
                                cs.ReplacementCost = Cost_Manager.ComputeSectCosts(_lookupManager, cs, Cost_Manager.SectCostActivity.Replace, iFY, _mainAsset.Organization_Building.Cost_MOA, _sectionCostModifiers);
                            }
                            catch (Exception exc)
                            {
                                exceptions.Enqueue(exc);
                            }
                        });
                    }),
                    Task.Run(() =>
                    {
                        Parallel.ForEach(_mainAsset.AllSections, cs =>
                        {
                            try
                            {
                                // Paint cost uses the same call as replacement, with the Paint
                                // activity and an extra false argument.
                                cs.PaintCost = Cost_Manager.ComputeSectCosts(_lookupManager, cs, Cost_Manager.SectCostActivity.Paint, iFY, _mainAsset.Organization_Building.Cost_MOA, _sectionCostModifiers, false);
                            }
                            catch (Exception exc)
                            {
                                exceptions.Enqueue(exc);
                            }
                        });
                    })
                );
            }, "One or more Cost Records are missing or invalid.");
        }

        #region Bulk Copy Saving Methods

        /// <summary>
        /// Polls every five seconds until each registered task has either run to completion or
        /// faulted. A task in the Canceled state meets neither test. Faulted copies are not
        /// rethrown here.
        /// </summary>
        public void WaitUntilAllBulkCopyTasksAreComplete()
        {
            while (!AllBulkCopyTasks.All(t => t.Status == TaskStatus.RanToCompletion || t.Status == TaskStatus.Faulted))
            {
                Task.Delay(5000).Wait();
            }
        }

        /// <summary>
        /// Saves the queued WorkItemScores to the database
        /// </summary>
        /// <param name="resource">Designate which Scenario Database will be used as a source.</param>
        /// <returns></returns>
        public async Task SaveScenarioWorkItemScoresAsync(ScenarioLockManager.ScenarioDatabaseResource resource, int? fiscalYear = null, bool doAddToWaitAll = false)
        {
            // The copier delegate must be assigned before saving. The check runs before anything
            // is queued, so no task is created when it fails.
            if (_workItemScoreBulkCopier == null)
                throw new Exception("WorkItemScore Sql Bulk Copier not set");

            // The copy runs through the lock manager for the given resource. The rows come from
            // GetScenarioWorkItemScores when the queued action executes, not when it is queued.
            var saveTask = _lockManager.QueueDatabaseActionExecutionAsync(resource, () =>
            {
                _workItemScoreBulkCopier(GetScenarioWorkItemScores(fiscalYear));
            });

            // The task is recorded before awaiting, so WaitUntilAllBulkCopyTasksAreComplete can
            // see a save that is still running.
            if (doAddToWaitAll)
                AllBulkCopyTasks.Add(saveTask);

            await saveTask;

            // The queue is trimmed only after the copy succeeds; if the copier throws, the await
            // rethrows and every item stays queued. With a fiscal year only that year's scores are
            // removed: fiscalYear 5 drops scores whose WorkItem.FundingFY is 5 and keeps the rest.
            // Null empties the queue, including entries added while the copy ran.
            if (fiscalYear != null)
            {
                lock (_workItemScoreQueueLock)
                {
                    _workItemScoreQueue.RemoveWhere(w => w.WorkItem.FundingFY == fiscalYear);
                }
            }
            else
            {
                lock (_workItemScoreQueueLock)
                {
                    _workItemScoreQueue.Clear();
                }
            }
        }

        public async Task SaveScenarioFCIPolicyAsync(ScenarioLockManager.ScenarioDatabaseResource resource, int? fiscalYear = null, bool doAddToWaitAll = false)
        {
            if (_fciPolicyBulkCopier == null)
                throw new Exception("FCIPolicy Sql Bulk Copier not set");

            var saveTask = _lockManager.QueueDatabaseActionExecutionAsync(resource, () =>
            {
                // The whole _fciPolicyQueue is passed as it is, and this method does not empty the
                // queue afterwards.
                _fciPolicyBulkCopier(_fciPolicyQueue);
            });

            if (doAddToWaitAll)
                AllBulkCopyTasks.Add(saveTask);

            await saveTask;
        }

        /// <summary>
        /// Saves the queued WorkItems to the database
        /// </summary>
        /// <param name="resource">Designate which Scenario Database will be used as a source.</param>
        /// <returns></returns>
        public async Task SaveScenarioWorkItemsAsync(ScenarioLockManager.ScenarioDatabaseResource resource, int? fiscalYear = null, bool doAddToWaitAll = false)
        {
            if (_workItemBulkCopier == null)
                throw new Exception("WorkItem Sql Bulk Copier not set");

            var saveTask = _lockManager.QueueDatabaseActionExecutionAsync(resource, () =>
            {
                // Same flow as the score save: GetScenarioWorkItems supplies the rows, and
                // afterwards items are removed by FundingFY or the queue is cleared.
                _workItemBulkCopier(GetScenarioWorkItems(fiscalYear));
            });

            if (doAddToWaitAll)
                AllBulkCopyTasks.Add(saveTask);

            await saveTask;

            if (fiscalYear != null)
            {
                lock (_workItemQueueLock)
                {
                    _workItemQueue.RemoveWhere(w => w.FundingFY == fiscalYear);
                }
            }
            else
            {
                lock (_workItemQueueLock)
                {
                    _workItemQueue.Clear();
                }
            }
        }

        /// <summary>
        /// Saves the queued Performance Records to the database
        /// </summary>
        /// <param name="resource">Designate which Scenario Database will be used as a source.</param>
        /// <returns></returns>
        public async Task SaveScenarioPerformanceRecordsAsync(ScenarioLockManager.ScenarioDatabaseResource resource, int? fiscalYear = null, bool doAddToWaitAll = false)
        {
            if (_performanceRecordBulkCopier == null)
                throw new Exception("Performance Sql Bulk Copier not set");

            var saveTask = _lockManager.QueueDatabaseActionExecutionAsync(resource, () =>
            {
                _performanceRecordBulkCopier(GetScenarioPerformanceRecords(fiscalYear));
            });

            if (doAddToWaitAll)
                AllBulkCopyTasks.Add(saveTask);

            await saveTask;

            if (fiscalYear != null)
            {
                lock (_performanceRecordQueueLock)
                {
                    // Performance records are matched on their Year field rather than on a funding
                    // year.
                    _performanceRecordQueue.RemoveWhere(p => p.Year == fiscalYear);
                }
            }
            else
            {
                lock (_performanceRecordQueueLock)
                {
                    _performanceRecordQueue.Clear();
                }
            }
        }
        #endregion

        #region Sql Bulk Copy Adapters

        /// <summary>
        /// Queues all simulated and functionality WorkItems and saves them to the database
        /// </summary>
        public void SaveWorkItemsToDatabase()
        {
            lock (_workItemQueueLock)
            {
                // Only work items whose Source is Simulated or Functionality are added. The union
                // keeps items already queued and drops duplicates by the set's equality.
                _workItemQueue = _workItemQueue.Union(_mainAsset.AllWorkItems.Where(w => new[] { "Simulated", "Functionality" }.Contains(w.Source))).ToHashSet();
            }

            // Blocks the caller until the copy finishes. Since no fiscal year is given, the whole
            // queue is cleared afterwards.
            SaveScenarioWorkItemsAsync(ScenarioLockManager.ScenarioDatabaseResource.WorkItemTable).Wait();
        }

        public void SaveWorkItemsWithFundingToDatabase(Action<Guid, Guid, int> updateWorkItemFunding)
        {
            // Only items with both an FSLink and a Status are passed, so the delegate always
            // receives non-null values.
            _mainAsset.AllWorkItems.Where(wi => wi.FSLink != null && wi.Status != null).ToList()
                .ForEach(wi =>
                {
                    updateWorkItemFunding(wi.WorkItemID, wi.FSLink.Value, wi.Status.Value);
                });
        }

        /// <summary>
        /// Saves the Score of all WorkItems and queues all WorkItemScores for saving to the database
        /// </summary>
        /// <param name="updateWorkItemToDatabase">Method that stores the score of a single WorkItem.</param>
        public void SaveAllWorkItemsScoresToDatabase(Action<Guid, double> updateWorkItemToDatabase)
        {
            // Scores are written one item at a time through the delegate, skipping items with no
            // Score. The WorkItemScores of every item, scored or not, are then queued for the bulk
            // copy.
            _mainAsset.AllWorkItems.Where(w => w.Score != null).ToList().ForEach(w => updateWorkItemToDatabase(w.WorkItemID, (double)w.Score));

            lock (_workItemScoreQueueLock)
            {
                _workItemScoreQueue = _workItemScoreQueue.Union(_mainAsset.AllWorkItems.SelectMany(w => w.WorkItemScores).ToHashSet()).ToHashSet();
            }


            SaveScenarioWorkItemScoresAsync(ScenarioLockManager.ScenarioDatabaseResource.WorkItemScoreTable).Wait();
        }
        #endregion

        #region Scenario Roll-up Methods
        /// <summary>
        /// Rolls performance records up into a single fiscal year
        /// </summary>
        /// <param name="dtDate">date within the FY to be rolled/totaled up</param>
        public void PerformRollup(DateTime dtDate)
        {
            CI_Manager man = new CI_Manager(_lookupManager, _configManager, dtDate);
            // The cast throws InvalidCastException if _mainAsset is not an OrganizationHeirarchy.
            // The date given to CI_Manager decides which fiscal year is rolled up.
            man.PerformRollup((OrganizationHeirarchy)_mainAsset);
        }

        #endregion
    }
}
