/*
 * Holds one metric value for an owner and year, where the year and the value may be null;
 * MetricTypes numbers the metric codes from zero.
 */
using System;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    public class Performance_Record
    {
        public Guid PerfRecID { get; set; }
        public Guid OwnerLink { get; set; }
        public string OwnerClass { get; set; }
        public Nullable<short> Year { get; set; }
        /// <summary>
        /// Metric is free text and is not typed as MetricTypes.
        /// </summary>
        public string Metric { get; set; }
        public Nullable<double> Value { get; set; }

        public enum MetricTypes
        {
            CI = 0, FI = 1, PI = 2, FCI = 3, RCI = 4, MCI = 5, ICI = 6
        }
    }
}
