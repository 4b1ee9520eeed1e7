/*
 * One recorded answer. It links an assessment, an instance and, optionally, a question, and stores
 * the value in whichever typed field fits.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    using System;
    
    public class AssessmentResult
    {
        public System.Guid ID { get; set; }
        public System.Guid Assessment_ID { get; set; }
        public System.Guid Assessment_Instance_ID { get; set; }
        public Nullable<System.Guid> Assessment_Question_ID { get; set; }
        /// <summary>
        /// All result fields are nullable, and nothing here requires exactly one of them to be set.
        /// </summary>
        public Nullable<int> Result_Int { get; set; }
        public Nullable<decimal> Result_Numeric { get; set; }
        public string Result_Text { get; set; }
        public Nullable<System.Guid> Result_Identifier { get; set; }
    
        public virtual Assessment Assessment { get; set; }
        public virtual AssessmentInstance Assessment_Instance { get; set; }
        public virtual AssessmentQuestion Assessment_Question { get; set; }
    }
}
