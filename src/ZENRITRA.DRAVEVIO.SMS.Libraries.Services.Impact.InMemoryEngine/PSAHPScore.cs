/*
 * Holds one pairwise score under a parent link, with two linked items, a marker for which one is
 * more important, and the objective it belongs to.
 */
using System;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    public class PSAHPScore
    {
        public Guid PSAHP_ID { get; set; }
        public Nullable<Guid> ParentLink { get; set; }
        public Nullable<Guid> Link1 { get; set; }
        public Nullable<Guid> Link2 { get; set; }
        public Nullable<short> MoreImportantLink { get; set; }
        public Nullable<short> AHPScore { get; set; }

        public virtual PSObjective PSObjective { get; set; }
    }
}
