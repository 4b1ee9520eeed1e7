/*
 * Holds one functional assessment: ID, byte Type, owner, description, completion date, status
 * link, and optional effective date, category code, FI and functional use type. Category code and
 * use type each have a New variant beside the current one.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    using System;
    using System.Collections.Generic;

    public class Functional_Assessment
    {
        public Functional_Assessment()
        {
            // Issues starts as an empty HashSet so it is never null after construction.
            this.Issues = new HashSet<Issue>();
        }
    
        public System.Guid Assessment_ID { get; set; }
        public byte Type { get; set; }
        public System.Guid Owner_ID { get; set; }
        public string Description { get; set; }
        public System.DateTime CompDate { get; set; }
        public int StatusLink { get; set; }
        /// <summary>
        /// EffectiveDate is a nullable int, not a DateTime like CompDate.
        /// </summary>
        public Nullable<int> EffectiveDate { get; set; }
        public Nullable<short> CategoryCode_Link { get; set; }
        public Nullable<short> NewCategoryCode_Link { get; set; }
        public Nullable<double> FI { get; set; }
        public Nullable<int> FunctionalUseType_Link { get; set; }
        public Nullable<int> NewFunctionalUseType_Link { get; set; }
    
        public virtual Facility Facility { get; set; }
        public virtual FunctionalArea Functional_Area { get; set; }
        public virtual ICollection<Issue> Issues { get; set; }
        public virtual RO_Functionality_Status RO_Functionality_Status { get; set; }
    }
}
