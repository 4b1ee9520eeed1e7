/*
 * One dated run of an assessment against an object, keyed to its assessment by Assessment_ID, with
 * optional predictive and future-date flags. Its result and set collections start empty in the
 * constructor, so they are never null on a new instance.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    using System;
    using System.Collections.Generic;
    
    public class AssessmentInstance
    {
        public AssessmentInstance()
        {
            this.AssessmentResults = new HashSet<AssessmentResult>();
            this.AssessmentSets = new HashSet<AssessmentSet>();
        }
    
        public System.Guid ID { get; set; }
        public System.Guid Assessment_ID { get; set; }
        public System.Guid Object_ID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Score is held as text, so any arithmetic on it needs parsing first.
        /// </summary>
        public string Score { get; set; }
        public Nullable<System.Guid> InspectorLink { get; set; }
        public System.DateTime Date { get; set; }
        public Nullable<bool> IsPredictive { get; set; }
        public Nullable<System.DateTime> FutureDate { get; set; }
    
        public virtual Assessment Assessment { get; set; }
        public virtual ICollection<AssessmentResult> AssessmentResults { get; set; }
        public virtual ICollection<AssessmentSet> AssessmentSets { get; set; }
    }
}
