/*
 * Copies a FundingSource's identity and ordering fields and adds its per-year ScenarioFunding
 * entries. Sources compare by Order, and a lookup finds the entry for a fiscal year.
 */
using System;
using System.Collections.Generic;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    public class ScenarioFundingSource : FundingSource, IComparable<ScenarioFundingSource>
    {
        public ScenarioFundingSource(FundingSource fundingSource, List<ScenarioFunding> scenarioFundings)
        {
            this.ID = fundingSource.ID;
            this.FSName = fundingSource.FSName;
            this.Organization = fundingSource.Organization;
            this.Criteria = fundingSource.Criteria;
            this.Order = fundingSource.Order;
            this.ScenarioFundings = scenarioFundings;
        }

        public List<ScenarioFunding> ScenarioFundings { get; set; }

        public int CompareTo(ScenarioFundingSource other)
        {
            // Sorting is ascending, so List.Sort puts a source with Order 1 before one with Order
            // 2.
            return Order.Value.CompareTo(other.Order.Value);
        }

        public ScenarioFunding GetScenarioFundingForFY(int iFY)
        {
            // The scan returns the first match, so later duplicates for a year are never reached.
            // An empty list or no match gives null.
            foreach(var sf in ScenarioFundings)
            {
                if (sf.FundingYear == iFY)
                    return sf;
            }

            return null;
        }
    }
}
