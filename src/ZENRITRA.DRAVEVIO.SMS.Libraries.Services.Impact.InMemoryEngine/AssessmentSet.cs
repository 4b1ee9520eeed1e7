/*
 * A dated, object-bound result holder. It offers choice, numeric, text, file and identifier slots,
 * predictive and future-date flags, and a set of instances that starts empty in the constructor.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    using System;
    using System.Collections.Generic;
    
    public class AssessmentSet
    {
        public AssessmentSet()
        {
            this.AssessmentInstances = new HashSet<AssessmentInstance>();
        }
    
        public System.Guid ID { get; set; }
        public Nullable<byte> Result_Choice { get; set; }
        public Nullable<decimal> Result_Numeric { get; set; }
        public string Result_Text { get; set; }
        /// <summary>
        /// This is an array reference: assigning it shares the same bytes, and changes through one
        /// holder show in the other.
        /// </summary>
        public byte[] Result_File { get; set; }
        public Nullable<System.Guid> Result_Identifier { get; set; }
        public System.DateTime Date { get; set; }
        public System.Guid Object_ID { get; set; }
        public Nullable<System.Guid> InspectorLink { get; set; }
        public Nullable<System.Guid> Assessment_Set_Type_ID { get; set; }
        public Nullable<bool> IsPredictive { get; set; }
        public Nullable<short> CategoryCode { get; set; }
        public Nullable<System.DateTime> FutureDate { get; set; }
    
        public virtual ICollection<AssessmentInstance> AssessmentInstances { get; set; }
    }
}
