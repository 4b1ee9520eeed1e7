/*
 * Models a functional area of a facility: a leaf that holds component sections, functional
 * assessments, assessment instances and sets, performance records and cost modifiers. Its record
 * query and clear touch only its own set, and Facility.GetPerformanceRecordsRecursive merges those
 * records into the facility's.
 */
using System;
using System.Collections.Generic;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    public class FunctionalArea : IHavePerformanceRecords, IAmAssessible, IHaveCostModifiers
    {
        public ICollection<CostModifier> CostModifiers { get; } = new HashSet<CostModifier>();
        public IsCostModifiedEnum CostModifierStatus { get; set; }
        public double CalculatedCostModifier { get; set; }

        private readonly HashSet<AssessmentInstance> _assessmentInstances = new HashSet<AssessmentInstance>();
        private readonly HashSet<AssessmentSet> _assessmentSets = new HashSet<AssessmentSet>();
        private readonly HashSet<Performance_Record> _performanceRecords = new HashSet<Performance_Record>();

        /// <summary>
        /// Creates empty section and assessment collections so callers can add to them without null
        /// checks.
        /// </summary>
        public FunctionalArea()
        {
            Component_Sections = new HashSet<Component_Section>();
            Functional_Assessments = new HashSet<Functional_Assessment>();
        }

        public System.Guid ID { get; set; }
        public System.Guid BLDG_ID { get; set; }
        public string Name { get; set; }
        public short FunctionalUsetype_Link { get; set; }
        public short CategoryCode_Link { get; set; }
        public double? AreaSize { get; set; }
        public double? FI { get; set; }
        public double? CI { get; set; }
        public string FA_User { get; set; }
        public DateTime? FA_ROLLUPTIMESTAMP { get; set; }
        public int? FA_ROLLUPSTEP { get; set; }

        public virtual Facility Facility { get; set; }
        public virtual ICollection<Component_Section> Component_Sections { get; set; }
        public virtual ICollection<Functional_Assessment> Functional_Assessments { get; set; }

        public HashSet<Performance_Record> PerformanceRecords
        {
            get { return _performanceRecords; }
        }

        /// <summary>
        /// Only the area's own set is returned; records of its linked Component_Sections are not
        /// included.
        /// </summary>
        public IEnumerable<Performance_Record> GetPerformanceRecordsRecursive()
        {
            return PerformanceRecords;
        }

        public void ClearPerformanceRecords()
        {
            PerformanceRecords.Clear();
        }

        #region Implementation of IAmAssessible

        public HashSet<AssessmentInstance> AssessmentInstances
        {
            get { return _assessmentInstances; }
        }

        public HashSet<AssessmentSet> AssessmentSets
        {
            get { return _assessmentSets; }
        }

        /// <summary>
        /// Casts Facility to Building. This throws InvalidCastException when the area belongs to
        /// another Facility subtype, and a null Facility gives null.
        /// </summary>
        public Building Building
        {
            get { return (Building) Facility; }
        }

        #endregion
    }
}
