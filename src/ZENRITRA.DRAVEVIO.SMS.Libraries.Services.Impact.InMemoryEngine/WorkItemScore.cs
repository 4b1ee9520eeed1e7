/*
 * Plain data holder for one score record: settable Guid identifiers, two optional numeric values
 * and a work item reference, with no logic of its own.
 */
using System;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    /// <summary>
    /// Contains the score for a given measurement for a given work item
    /// and the measurement being used to evaluate the work item's business
    /// impact.
    /// </summary>
    public class WorkItemScore
    {
        public Guid WI_Score_ID { get; set; }
        public Guid WILink { get; set; }
        public Guid ObjectiveLink { get; set; }
        public Guid MTLink { get; set; }
        /// <summary>
        /// Nullable, so anything that reads a point or weight value must handle it being missing.
        /// </summary>
        public double? PointValue { get; set; }
        public double? WeightValue { get; set; }

        public virtual WorkItem WorkItem { get; set; }
    }
}
