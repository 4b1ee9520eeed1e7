namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Business.Auditing
{
    /// <summary>
    /// Represents the type of change that was made.
    /// </summary>
    public enum AuditEvent
    {
        /// <summary>
        /// Represents a creation event.
        /// </summary>
        Created,

        /// <summary>
        /// Represents an edit event.
        /// </summary>
        Edited,

        /// <summary>
        /// Represents a deletion event.
        /// </summary>
        Deleted
    }
}
