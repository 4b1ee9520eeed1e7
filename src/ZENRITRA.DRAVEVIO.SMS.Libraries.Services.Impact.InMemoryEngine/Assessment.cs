/*
 * Holds one assessment record: identity, an optional parent key, display text, numbering, target
 * type, result type and weight, plus links to other assessments, instances, questions and results.
 * The constructor starts each collection as an empty HashSet, so a new object can be added to at
 * once without a null check. None of these types override equality, so each set keeps an object
 * once by reference.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    using System;
    using System.Collections.Generic;
    
    public class Assessment
    {
        public Assessment()
        {
            this.Assessment1 = new HashSet<Assessment>();
            this.Assessment_Instance = new HashSet<AssessmentInstance>();
            this.Assessment_Question = new HashSet<AssessmentQuestion>();
            this.Assessment_Question1 = new HashSet<AssessmentQuestion>();
            this.Assessment_Result = new HashSet<AssessmentResult>();
        }
    
        public System.Guid ID { get; set; }
        public Nullable<System.Guid> Parent_ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public Nullable<int> Sequence { get; set; }
        public string Template { get; set; }
        public string NumberScheme { get; set; }
        public int TargetType { get; set; }
        public Nullable<int> Result_Type { get; set; }
        public Nullable<decimal> Weight { get; set; }
    
        /// <summary>
        /// Assessment1 is a collection and Assessment2 a single reference of the same type. Nothing
        /// here keeps them or Parent_ID in step, so callers must set each side themselves.
        /// </summary>
        public virtual ICollection<Assessment> Assessment1 { get; set; }
        public virtual Assessment Assessment2 { get; set; }
        public virtual ICollection<AssessmentInstance> Assessment_Instance { get; set; }
        public virtual ICollection<AssessmentQuestion> Assessment_Question { get; set; }
        public virtual ICollection<AssessmentQuestion> Assessment_Question1 { get; set; }
        public virtual ICollection<AssessmentResult> Assessment_Result { get; set; }
    }
}
