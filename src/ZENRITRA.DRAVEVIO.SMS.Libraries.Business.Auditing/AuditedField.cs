using System;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Business.Auditing
{
    /// <summary>
    /// Represents a field that is marked as audited and the event should be logged when it is changed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class AuditedField : Attribute
    {
    }
}
