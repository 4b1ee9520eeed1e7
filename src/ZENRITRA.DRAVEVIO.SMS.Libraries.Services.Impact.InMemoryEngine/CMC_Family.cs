/*
 * Holds one row that ties a CMC id and an optional component id to a CI family id and description,
 * with a navigation to its RO_Component.
 */
using System;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    /// <summary>The condition-index (CI) family a CMC follows under one component.</summary>
    public class CMC_Family
    {
        public int CMC_ID { get; set; }
        public Nullable<short> COMP_ID { get; set; }
        public int CI_FAMILY_ID { get; set; }
        public string CI_FAMILY_DESC { get; set; }

        public virtual RO_Component Component { get; set; }
    }
}
