/*
 * Describes a policy with up to four measure keys, an owner and a role, and the sequences and
 * standards it is linked into.
 */
using System;
using System.Collections.Generic;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    public class Policy
    {
        /// <summary>
        /// Both collections start as empty sets so a new policy can be enumerated or added to
        /// without null checks; the public setters can still replace them.
        /// </summary>
        public Policy()
        {
            this.PolicySeqPolicies = new HashSet<PolicySeqPolicy>();
            this.StandardPolicies = new HashSet<StandardPolicy>();
        }

        public System.Guid PolicyID { get; set; }
        public string PolicyName { get; set; }
        public string PolicyClass { get; set; }
        public Nullable<System.Guid> Measure1 { get; set; }
        public Nullable<System.Guid> Measure2 { get; set; }
        public Nullable<System.Guid> Measure3 { get; set; }
        public Nullable<System.Guid> Measure4 { get; set; }
        public Nullable<System.Guid> PolicyOwnerID { get; set; }
        public Nullable<int> Role_ID { get; set; }

        public virtual ICollection<PolicySeqPolicy> PolicySeqPolicies { get; set; }
        public virtual ICollection<StandardPolicy> StandardPolicies { get; set; }
    }
}
