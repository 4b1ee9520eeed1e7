/*
 * Holds a building's index values, rollup markers and links to the policy, cost, inflation and
 * prioritization sets, plus its own set of performance records. Each link appears both as a
 * nullable key and as a navigation property. Records live in one hash set that callers fill and
 * clear through the property.
 */
using System;
using System.Collections.Generic;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    public class Organization_Building : IHavePerformanceRecords
    {
        public System.Guid ID { get; set; }
        public Nullable<short> HVAC_Zone { get; set; }
        public Nullable<Guid> InflationSet_Link { get; set; }
        public Nullable<Guid> PriorScheme_Link { get; set; }
        public Nullable<Guid> PolSeq_Link { get; set; }
        public Nullable<Guid> CostBook_Link { get; set; }
        public Nullable<Guid> SLBook_Link { get; set; }
        public Nullable<Guid> CII_Set_Link { get; set; }
        public Nullable<Guid> FCIPolicy_Link { get; set; }
        public Nullable<double> Bldg_CI { get; set; }
        public Nullable<double> Bldg_FI { get; set; }
        public Nullable<double> Bldg_PI { get; set; }
        public Nullable<decimal> Bldg_PRV { get; set; }
        public Nullable<double> Bldg_FCI { get; set; }
        public Nullable<double> Bldg_RCI { get; set; }
        public Nullable<decimal> BLDG_Roof_PRV { get; set; }
        public Nullable<decimal> Bldg_NONEMPTY_PRV { get; set; }
        public Nullable<System.DateTime> BLDG_ROLLUPTIMESTAMP { get; set; }
        public Nullable<int> BLDG_ROLLUPSTEP { get; set; }

        public virtual RSL_Set RSL_Set { get; set; }
        public virtual Cost_MOA Cost_MOA { get; set; }
        public virtual PolicySequence PolicySequence { get; set; }
        public virtual Inflation_Set Inflation_Set { get; set; }
        public virtual OrganizationHeirarchy Organization { get; set; }
        public virtual PrioritizationScheme PrioritizationScheme { get; set; }
        public virtual FCI_Policy FCIPolicy { get; set; }

        /// <summary>
        /// Created once with the object and never replaced, since the property has no setter, so
        /// every reader shares the same set.
        /// </summary>
        private System.Collections.Generic.HashSet<Performance_Record> _performanceRecords = new System.Collections.Generic.HashSet<Performance_Record>();
        public System.Collections.Generic.HashSet<Performance_Record> PerformanceRecords
        {
            get { return _performanceRecords; }
        }

        public IEnumerable<Performance_Record> GetPerformanceRecordsRecursive()
        {
            // Returns the live set itself rather than a copy and visits nothing below the
            // building, so later changes to the set are seen by the caller.
            return PerformanceRecords;
        }
        public void ClearPerformanceRecords()
        {
            PerformanceRecords.Clear();

        }
    }
}
