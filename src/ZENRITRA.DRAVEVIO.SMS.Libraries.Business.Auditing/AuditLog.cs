/*
 * Plain data record of one change to one row: who made it, when, which table and RecordID, and
 * what kind of change. The kind is stored as a plain int, so an AuditEvent value has to be cast
 * explicitly when it is assigned or read. A log owns the per-field old and new values in Fields,
 * and each of those points back to it through AuditLogID.
 */
using System;
using System.Collections.Generic;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Business.Auditing
{
    /// <summary>
    /// Represents a single audit log about a change made to the data.
    /// </summary>
    public class AuditLog
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ZENRITRA.DRAVEVIO.SMS.Libraries.Business.Auditing.AuditLog"/> class.
        /// </summary>
        public AuditLog()
        {
            // Starting with an empty set lets callers add fields to a new log without a null
            // check. AuditLogField does not override equality, so two separate field objects with
            // identical values are both kept.
            Fields = new HashSet<AuditLogField>();
        }

        /// <summary>
        /// Gets or sets the unique identifier for this audit log.
        /// </summary>
        /// <value>The identifier for this audit record.</value>
        public Guid ID { get; set; }

        /// <summary>
        /// Gets or sets the date the change was made.
        /// </summary>
        /// <value>The date the change was made on.</value>
        public DateTime Date { get; set; }

        /// <summary>
        /// Gets or sets the unique identifier for the record the changed was made on.
        /// </summary>
        /// <value>The identifier for the record the changes were made on.</value>
        public Guid RecordID { get; set; }

        /// <summary>
        /// Gets or sets the unique identifier for the user that made the change.
        /// </summary>
        /// <value>The identifier for the user who made the change.</value>
        public Guid UserID { get; set; }

        /// <summary>
        /// Gets or sets the table the change was made on.
        /// </summary>
        /// <value>The table the change was made on.</value>
        public string Table { get; set; }

        /// <summary>
        /// Gets or sets the type of change was made.
        /// </summary>
        /// <value>The type of change.</value>
        public int Event { get; set; }

        /// <summary>
        /// Gets or sets the list of fields that were changed.
        /// </summary>
        /// <value>The list of fields.</value>
        public ICollection<AuditLogField> Fields { get; set; }
    }
}
