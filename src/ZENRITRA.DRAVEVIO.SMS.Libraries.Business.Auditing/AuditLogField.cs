using System;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Business.Auditing
{
    /// <summary>
    /// Represents an individual field that has been audited.
    /// </summary>
    public class AuditLogField
    {
        /// <summary>
        /// Gets or sets the identifier for the audit log field.
        /// </summary>
        /// <value>The identifier for this audit field.</value>
        public Guid ID { get; set; }

        /// <summary>
        /// Gets or sets the identifier for the audit log.
        /// </summary>
        /// <value>The identifier for the audit log.</value>
        public Guid AuditLogID { get; set; }

        /// <summary>
        /// Gets or sets the name of the field that was changed.
        /// </summary>
        /// <value>The field name that was changed.</value>
        public String FieldName { get; set; }

        /// <summary>
        /// Gets or sets the old value of the field.
        /// </summary>
        /// <value>The field old value.</value>
        public String OldValue { get; set; }

        /// <summary>
        /// Gets or sets the new value of the field.
        /// </summary>
        /// <value>The field new value.</value>
        public String NewValue { get; set; }

        /// <summary>
        /// Gets or sets the audit log this field belongs to.
        /// </summary>
        /// <value>The audit log this field belongs to.</value>
        public AuditLog Log { get; set; }
    }
}
