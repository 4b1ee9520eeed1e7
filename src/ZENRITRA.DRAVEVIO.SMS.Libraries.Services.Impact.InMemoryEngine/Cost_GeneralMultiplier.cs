/*
 * A multiplier value with a comment, optionally bound to an MOA and to an activity by their ids.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    using System;
    
    public class Cost_GeneralMultiplier
    {
        public System.Guid GMultiplier_ID { get; set; }
        public Nullable<System.Guid> MOA_Link { get; set; }
        public Nullable<System.Guid> Activity_Link { get; set; }
        /// <summary>
        /// The value is nullable, so a row may exist with no multiplier set.
        /// </summary>
        public Nullable<double> GMultiplier_Value { get; set; }
        public string GMultiplier_Comment { get; set; }
    
        public virtual Cost_MOA Cost_MOA { get; set; }
    }
}
