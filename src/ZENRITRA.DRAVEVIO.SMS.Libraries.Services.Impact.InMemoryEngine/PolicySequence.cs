/*
 * Defines a named, owned sequence of policies, reached through its join entries, together with
 * default condition and functionality standards kept both as keys and as objects.
 */
using System;
using System.Collections.Generic;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine.Modules;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    public class PolicySequence
    {
        /// <summary>
        /// The join collection starts as an empty set so entries can be added immediately.
        /// </summary>
        public PolicySequence()
        {
            this.PolicySeqPolicies = new HashSet<PolicySeqPolicy>();
        }

        public System.Guid PolicySequenceID { get; set; }
        public string Name { get; set; }
        public Nullable<System.Guid> OwnerID { get; set; }
        public Nullable<System.Guid> DefaultConditionStandard { get; set; }
        public Nullable<System.Guid> DefaultFunctionalityStandard { get; set; }
        public Nullable<int> Role_ID { get; set; }

        public virtual ICollection<PolicySeqPolicy> PolicySeqPolicies { get; set; }
        public virtual Standard DefaultCondStandard { get; set; }
        public virtual Standard DefaultFuncStandard { get; set; }
    }
}
