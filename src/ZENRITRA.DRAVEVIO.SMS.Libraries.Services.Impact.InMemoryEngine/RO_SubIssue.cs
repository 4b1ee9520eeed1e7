/*
 * Entity for an RO_SubIssue row: scalar columns, a link to its RO_Issue and its optional
 * RO_SubIssue_Wizard, and collections of models, disallowed entries and assessment questions, with
 * no logic of its own.
 */
using System;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Collections.Generic;
using System.Data.Entity.Spatial;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    public class RO_SubIssue
    {
        /// <summary>
        /// All three collections start as empty HashSets, so a new instance can be enumerated or
        /// added to without null checks.
        /// </summary>
        public RO_SubIssue()
        {
            this.RO_SubIssue_Model = new HashSet<RO_SubIssue_Model>();
            this.RO_SubIssueDisallowed = new HashSet<RO_SubIssueDisallowed>();
            this.Assessment_Question = new HashSet<AssessmentQuestion>();
        }
    
        public short ID { get; set; }
        public short Issue_ID { get; set; }
        public string Description { get; set; }
        public string ShortDescription { get; set; }
        public Nullable<byte> Type { get; set; }
        /// <summary>
        /// The Has flags are nullable bools, so null is a third state distinct from false.
        /// </summary>
        public Nullable<bool> HasGreen { get; set; }
        public Nullable<bool> HasAmber { get; set; }
        public Nullable<bool> HasRed { get; set; }
        public Nullable<bool> HasNA { get; set; }
        public Nullable<short> DensityValues { get; set; }
        public Nullable<int> Wizard_Link { get; set; }
        public Nullable<int> HelpTopicID { get; set; }
    
        public virtual RO_Issue RO_Issue { get; set; }
        public virtual ICollection<RO_SubIssue_Model> RO_SubIssue_Model { get; set; }
        public virtual RO_SubIssue_Wizard RO_SubIssue_Wizard { get; set; }
        public virtual ICollection<RO_SubIssueDisallowed> RO_SubIssueDisallowed { get; set; }
        public virtual ICollection<AssessmentQuestion> Assessment_Question { get; set; }
    }
}
