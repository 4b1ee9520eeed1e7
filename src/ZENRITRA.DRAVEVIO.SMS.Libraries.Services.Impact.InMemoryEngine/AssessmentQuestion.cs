/*
 * One question within an assessment, with an optional parent question, a data type id, ordering,
 * default values, weight, unit and flags for comments and images. The constructor starts its
 * child-question and result collections as empty sets. Assessment_ID is required, while Parent_ID
 * and the other links are nullable, so null there means no link.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    using System;
    using System.Collections.Generic;
    
    public class AssessmentQuestion
    {
        public AssessmentQuestion()
        {
            this.Assessment_Question1 = new HashSet<AssessmentQuestion>();
            this.Assessment_Result = new HashSet<AssessmentResult>();
        }
    
        public System.Guid ID { get; set; }
        public Nullable<System.Guid> Parent_ID { get; set; }
        public System.Guid Assessment_ID { get; set; }
        public int Assessment_DataType_ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public Nullable<int> Sequence { get; set; }
        public Nullable<System.Guid> Value_Category_ID { get; set; }
        /// <summary>
        /// There is one default field per kind of value: a choice byte, a number, text and file
        /// bytes. Nothing here enforces that only one is set, or that it matches
        /// Assessment_DataType_ID.
        /// </summary>
        public Nullable<byte> DefaultValue_Choice { get; set; }
        public Nullable<decimal> DefaultValue_Numeric { get; set; }
        public string DefaultValue_Text { get; set; }
        public byte[] DefaultValue_File { get; set; }
        public string Prefix { get; set; }
        public int Question_Type { get; set; }
        public Nullable<int> Result_Type { get; set; }
        public Nullable<System.Guid> Wizard_ID { get; set; }
        public Nullable<short> SI_ID { get; set; }
        public bool HasComments { get; set; }
        public Nullable<decimal> Weight { get; set; }
        public Nullable<short> UoM_ID { get; set; }
        public bool HasImages { get; set; }
    
        /// <summary>
        /// Both Assessment and Assessment1 point at an Assessment. Nothing here ties either of them
        /// to Assessment_ID.
        /// </summary>
        public virtual Assessment Assessment { get; set; }
        public virtual Assessment Assessment1 { get; set; }
        public virtual ICollection<AssessmentQuestion> Assessment_Question1 { get; set; }
        public virtual AssessmentQuestion Assessment_Question2 { get; set; }
        public virtual RO_SubIssue RO_SubIssue { get; set; }
        public virtual ICollection<AssessmentResult> Assessment_Result { get; set; }
    }
}
