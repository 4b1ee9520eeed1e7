/*
 * Contract for a Guid-identified item that belongs to a Site and exposes its work items.
 */
using System;
using System.Collections.Generic;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    public interface IPrioritizable
    {
        Guid ID { get;  }
        Site Site { get;  }
        IEnumerable<WorkItem> AllWorkItems { get;  }
    }
}
