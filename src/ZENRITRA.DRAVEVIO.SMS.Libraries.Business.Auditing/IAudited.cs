using System;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Business.Auditing
{
    /// <summary>
    /// Represents an object that can be audited.
    /// </summary>
    public interface IAudited
    {
        /// <summary>
        /// Gets or sets the unique identifier.
        /// </summary>
        /// <value>The unique identifier.</value>
        Guid ID { get; set; }
    }
}
