/*
 * Describes an FCI policy: its name and class, up to four optional measure Guids, an optional
 * owner and role, and its StandardFCIPolicy entries.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    using System;
    using System.Collections.Generic;

    public class FCI_Policy
    {
        public FCI_Policy()
        {
            // The constructor starts the collection as an empty HashSet so items can be added
            // without a null check, though the public setter can still replace it.
            this.StandardFCIPolicies = new HashSet<StandardFCIPolicy>();
        }
    
        public System.Guid FCIPolicyID { get; set; }
        public string FCIPolicyName { get; set; }
        public string FCIPolicyClass { get; set; }
        public Nullable<System.Guid> Measure1 { get; set; }
        public Nullable<System.Guid> Measure2 { get; set; }
        public Nullable<System.Guid> Measure3 { get; set; }
        public Nullable<System.Guid> Measure4 { get; set; }
        public Nullable<System.Guid> FCIPolicyOwnerID { get; set; }
        public Nullable<int> Role_ID { get; set; }
    
        public virtual ICollection<StandardFCIPolicy> StandardFCIPolicies { get; set; }
    }
}
