/*
 * Records one issue against an assessment by its Guid, with an optional FI value and an optional
 * date.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    using System;
    
    public class Issue
    {
        public System.Guid Issue_ID { get; set; }
        public System.Guid Assessment_ID { get; set; }
        public short Issue_Link { get; set; }
        public Nullable<int> FI { get; set; }
        public Nullable<System.DateTime> Date { get; set; }
    
        /// <summary>
        /// This class does not keep this reference in step with Assessment_ID.
        /// </summary>
        public virtual Functional_Assessment Functional_Assessment { get; set; }
    }
}
