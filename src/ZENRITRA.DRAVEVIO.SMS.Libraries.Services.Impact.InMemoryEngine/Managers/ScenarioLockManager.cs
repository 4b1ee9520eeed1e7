/*
 * Runs actions on a shared database resource one at a time among all users of the same database,
 * using a queue of ScenarioQueuedLock rows. A caller adds a row stamped with its request time and
 * polls every 2 seconds until the oldest live row for its resource is its own. It then runs the
 * action on a task, refreshing its row's KeepAliveTime every 2 seconds, and finally deletes its
 * row. Rows not refreshed for 45 seconds count as abandoned and are deleted by whichever caller
 * polls next. Every database step opens its own short-lived ImpactContext.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Data.Entity.Infrastructure;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine.Managers
{
    public class ScenarioLockManager
    {
        private string _entityConnectionString;

        /// <summary>
        /// When isEntityConnectionString is false, the given plain connection string is first
        /// turned into an entity connection string for ImpactContext.
        /// </summary>
        public ScenarioLockManager(string impactConnectionString, bool isEntityConnectionString = true)
        {
            if (isEntityConnectionString)
                _entityConnectionString = impactConnectionString;
            else
                _entityConnectionString = DbContextHelper.GetEntityConnectionString(impactConnectionString, typeof(ImpactContext));
        }
        /// <summary>
        /// Stored as its int value in ScenarioQueuedLock.Resource, and each value is a separate
        /// queue. Reordering or inserting members therefore changes which queue existing rows
        /// belong to.
        /// </summary>
        public enum ScenarioDatabaseResource
        {
            ScenarioWorkItemTable,
            ScenarioWorkItemScoreTable,
            ScenarioPerformanceRecordTable,
            ScenarioStatusTable,
            WorkItemTable,
            WorkItemScoreTable,
            PerformanceRecordTable,
            ScenarioFciPolicy
        }

        /// <summary>
        /// Blocks the calling thread until the action ends. The queue row is deleted whether the
        /// action succeeds or fails, and a failure is rethrown wrapped with the resource name. A
        /// given newRequestId becomes the row's RequestId.
        /// </summary>
        public void QueueDatabaseActionExecution(ScenarioDatabaseResource resource, Action actionToRun, Guid? newRequestId = null)
        {
            if (!newRequestId.HasValue)
                newRequestId = Guid.NewGuid();
            WaitForTurnToExecute(newRequestId.Value, resource);
            var dbActionTask = new Task(actionToRun);
            dbActionTask.Start();
            // Each pass refreshes KeepAliveTime so other callers do not drop this row as expired
            // during a long action. First throws if the row has already been deleted.
            while (dbActionTask.Status != TaskStatus.RanToCompletion && dbActionTask.Status != TaskStatus.Faulted)
            {
                using (var dbContext = new ImpactContext(_entityConnectionString))
                {
                    dbContext.ScenarioQueuedLocks.First(l => l.RequestId == newRequestId).KeepAliveTime = DateTime.UtcNow;
                    dbContext.SaveChanges();
                    Task.Delay(2000).Wait();
                }
            }

            //If here, the task has completed, and we can release the resource
            try
            {
                // Wait rethrows a faulted action's exception inside an AggregateException, which
                // is wrapped again below.
                dbActionTask.Wait();
            }
            catch (Exception ex)
            {
                throw new Exception("Database action failed on resource: " + resource, ex);
            }
            finally
            {
                // Deleting the row lets the next request in the queue become the head on its next
                // poll.
                using (var dbContext = new ImpactContext(_entityConnectionString))
                {
                    var currentLock = dbContext.ScenarioQueuedLocks.First(l => l.RequestId == newRequestId);
                    dbContext.ScenarioQueuedLocks.Remove(currentLock);
                    dbContext.SaveChanges();
                }
            }
        }

        public bool RequestExistForRequestId(Guid requestId)
        {
            ScenarioQueuedLock match;
            using (var ctx = new ImpactContext(_entityConnectionString))
            {
                match = ctx.ScenarioQueuedLocks.FirstOrDefault(l => l.RequestId == requestId);
            }

            return match != null;
        }

        /// <summary>
        /// Moves the blocking wait onto the thread pool; each call gets a fresh request id.
        /// </summary>
        public async Task QueueDatabaseActionExecutionAsync(ScenarioDatabaseResource resource, Action actionToRun)
        {
            await Task.Run(() => QueueDatabaseActionExecution(resource, actionToRun));
        }

        /// <summary>
        /// Polls with no upper limit on the wait. It only ends when this request reaches the head
        /// or when IsNextInQueue throws.
        /// </summary>
        private void WaitForTurnToExecute(Guid lockRequestId, ScenarioDatabaseResource resource)
        {
            AddLockToQueue(lockRequestId, resource);
            while (!IsNextInQueue(lockRequestId, resource))
            {
                Task.Delay(2000).Wait();
            }
        }

        private void AddLockToQueue(Guid lockRequestId, ScenarioDatabaseResource resource)
        {
            using (var dbContext = new ImpactContext(_entityConnectionString))
            {
                dbContext.ScenarioQueuedLocks.Add(new ScenarioQueuedLock
                {
                    RequestId = lockRequestId,
                    Resource = (int)resource,
                    TimeOfRequest = DateTime.UtcNow,
                    KeepAliveTime = DateTime.UtcNow
                });
                dbContext.SaveChanges();
            }
        }

        /// <summary>
        /// Expired heads are deleted one by one until a live head is found. A
        /// DbUpdateConcurrencyException means another caller deleted that row first, and it is
        /// ignored. An empty queue throws. If this request's own row is gone, it is added again
        /// with a new TimeOfRequest, which puts it at the back.
        /// </summary>
        private bool IsNextInQueue(Guid lockRequestId, ScenarioDatabaseResource resource)
        {
            using (var dbContext = new ImpactContext(_entityConnectionString))
            {
                ScenarioQueuedLock nextInLine = null;
                var found = false;
                while (!found)
                {
                    nextInLine = dbContext.ScenarioQueuedLocks.Where(lt => lt.Resource == (int)resource).OrderBy(lk => lk.TimeOfRequest).FirstOrDefault();
                    if (nextInLine == null)
                        throw new Exception("The lock on database resource " + resource + " has expired.  Please rerun your scenario.");
                    // A head refreshed 30 seconds ago is live. One refreshed 50 seconds ago is
                    // deleted, and the next oldest is checked.
                    if (DateTime.UtcNow.Subtract(nextInLine.KeepAliveTime) < new TimeSpan(0, 0, 45))
                        found = true;
                    else
                    {
                        try
                        {
                            dbContext.ScenarioQueuedLocks.Remove(nextInLine);
                            dbContext.SaveChanges();
                        }
                        catch (DbUpdateConcurrencyException) { }
                    }
                }
                var match = dbContext.ScenarioQueuedLocks.FirstOrDefault(l => l.RequestId == lockRequestId);
                if (match != null)
                {
                    // Reference comparison works because both rows come from the same context,
                    // which returns one tracked instance per key.
                    if (nextInLine == match)
                        return true;
                    // A waiting request keeps its own row alive while it polls.
                    match.KeepAliveTime = DateTime.UtcNow;
                    dbContext.SaveChanges();
                    return false;
                }
                AddLockToQueue(lockRequestId, resource);
                return false;
            }
        }
    }
}
