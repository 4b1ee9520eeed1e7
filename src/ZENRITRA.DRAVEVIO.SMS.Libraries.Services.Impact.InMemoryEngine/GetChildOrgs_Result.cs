/*
 * Carries one child organisation row: an ORG_ID Guid and a short ORG_TYPE.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    using System;
    
    public class GetChildOrgs_Result
    {
        public System.Guid ORG_ID { get; set; }
        public short ORG_TYPE { get; set; }
    }
}
