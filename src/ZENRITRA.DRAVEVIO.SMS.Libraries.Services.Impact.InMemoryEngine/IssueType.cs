/*
 * Pairs a Guid key with a name.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    using System;
    
    public class IssueType
    {
        public System.Guid ITUniqueID { get; set; }
        public string Name { get; set; }
    }
}
