/*
 * Contract for an object tied to an Organization_Building that exposes its work items, sites and
 * facilities, and removes one fiscal year's data.
 */
using System.Collections.Generic;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    public interface IWorkManageable
    {
        Organization_Building Organization_Building { get; }
        IEnumerable<WorkItem> AllWorkItems { get; }
        IEnumerable<Site> AllSites { get; }
        IEnumerable<Facility> AllFacilities { get; }

        void RemoveWorkItemsAndScoresByYear(int fiscalYear);
    }

}
