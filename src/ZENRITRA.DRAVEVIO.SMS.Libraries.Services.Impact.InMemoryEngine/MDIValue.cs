/*
 * Stores one nullable value keyed by a Guid, with two string qualifiers and an owner flag.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    using System;
    
    public class MDIValue
    {
        public System.Guid ID { get; set; }
        public bool MDI_Owner { get; set; }
        public string MDI_Q1 { get; set; }
        public string MDI_Q2 { get; set; }
        public Nullable<double> MDI_Value { get; set; }
    }
}
