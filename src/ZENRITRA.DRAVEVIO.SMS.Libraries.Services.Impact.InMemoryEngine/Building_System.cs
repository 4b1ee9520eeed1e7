/*
 * Models one building system as a node in the facility tree. It hangs under a Facility, owns its
 * System_Component children, and carries its own performance records and cost modifiers. Both the
 * record query and the clear walk down through the components, so calling either on a system
 * reaches everything below it.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class Building_System : IHavePerformanceRecords, IHaveCostModifiers
    {
        public ICollection<CostModifier> CostModifiers { get; } = new HashSet<CostModifier>();
        public IsCostModifiedEnum CostModifierStatus { get; set; }
        public double CalculatedCostModifier { get; set; }

        private HashSet<Performance_Record> _performanceRecords = new HashSet<Performance_Record>();        

        public Building_System()
        {
            this.System_Component = new HashSet<System_Component>();
        }

        public System.Guid ID { get; set; }
        public System.Guid BLDG_SYS_BLDG_ID { get; set; }
        public Nullable<short> BLDG_SYS_LINK { get; set; }
    
        public virtual Facility Facility { get; set; }
        public virtual ICollection<System_Component> System_Component { get; set; }
        public Nullable<double> BLDG_SYS_REPLACE_COST { get; set; }
        public Nullable<double> BLDG_SYS_CI { get; set; }


        public HashSet<Performance_Record> PerformanceRecords
        {
            get { return _performanceRecords; }
        }

        /// <summary>
        /// Casts the owning Facility to Building. This throws InvalidCastException when the system
        /// belongs to another Facility subtype, and a null Facility gives null.
        /// </summary>
        public Building Building
        {
            get { return (Building)this.Facility; }
        }

        public IEnumerable<Performance_Record> GetPerformanceRecordsRecursive()
        {
            // Union drops duplicates, so a record held both here and by a component comes back
            // once.
            return PerformanceRecords.Union(System_Component.SelectMany(sc => sc.GetPerformanceRecordsRecursive()));
        }

        public void ClearPerformanceRecords()
        {
            PerformanceRecords.Clear();
            System_Component.ToList().ForEach(x => x.ClearPerformanceRecords());
        }
    }
}
