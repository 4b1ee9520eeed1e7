/*
 * Joins a policy to a policy sequence with an order value, holding both the nullable keys and the
 * navigation objects for each side.
 */
using System;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    public class PolicySeqPolicy
    {
        public System.Guid PolicySeqPolicyID { get; set; }
        public Nullable<System.Guid> PolicyLink { get; set; }
        public Nullable<System.Guid> PolicySeqLink { get; set; }
        public Nullable<short> PolicyOrder { get; set; }

        public virtual Policy Policy { get; set; }
        public virtual PolicySequence PolicySequence { get; set; }
    }
}
