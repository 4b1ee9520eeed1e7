/*
 * Describes a named specific multiplier by ID, type and description, with an optional
 * Activity_Link and a virtual Cost_Activity reference.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    using System;

    public class Cost_SpecificMultiplier
    {
        public System.Guid SMultiplier_ID { get; set; }
        public Nullable<System.Guid> Activity_Link { get; set; }
        public string SMultiplier_Name { get; set; }
        public string SMultiplier_Type { get; set; }
        public string SMultiplier_Desc { get; set; }
    
        public virtual Cost_Activity Cost_Activity { get; set; }
    }
}
