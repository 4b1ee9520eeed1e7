/*
 * Contract exposing an object's ID and its Organization_Building, flat sequences of its
 * prioritizable items, facilities, sections, inspections and work items, and a settable list of
 * ScenarioFundingSource, beyond what IHavePerformanceRecords requires.
 */
using System;
using System.Collections.Generic;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    public interface IHaveScenarios : IHavePerformanceRecords
    {
        Guid ID { get; }

        Organization_Building Organization_Building { get; set; }

        IEnumerable<IPrioritizable> AllPrioritizable { get; }

        IEnumerable<Facility> AllFacilities { get; }

        IEnumerable<Component_Section> AllSections { get; }

        IEnumerable<Inspection_Data> AllInspections { get; }

        IEnumerable<WorkItem> AllWorkItems { get; }

        List<ScenarioFundingSource> ScenarioFundingSources { get; set; }
    }
}
