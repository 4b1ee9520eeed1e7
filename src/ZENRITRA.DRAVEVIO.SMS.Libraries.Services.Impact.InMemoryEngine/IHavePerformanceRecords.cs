/*
 * Contract for a Guid-identified object that holds performance records and can enumerate them
 * recursively or clear them.
 */
using System;
using System.Collections.Generic;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    public interface IHavePerformanceRecords
    {
        Guid ID { get; }
        /// <summary>
        /// Only the getter is declared, but callers can still add to the returned set.
        /// </summary>
        HashSet<Performance_Record> PerformanceRecords { get; }
        IEnumerable<Performance_Record> GetPerformanceRecordsRecursive();
        void ClearPerformanceRecords();
    }
}
