/*
 * Groups Inflation_Record rows under one named set that has an optional owner and role id.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    using System;
    using System.Collections.Generic;
    
    public class Inflation_Set
    {
        /// <summary>
        /// Starts Inflation_Records as an empty HashSet so records can be added without a null
        /// check. Inflation_Record does not override Equals, so the set treats two distinct objects
        /// with the same values as different entries.
        /// </summary>
        public Inflation_Set()
        {
            this.Inflation_Records = new HashSet<Inflation_Record>();
        }
    
        public System.Guid InflationSet_ID { get; set; }
        public Nullable<System.Guid> OwnerID { get; set; }
        public string InflationSet_Name { get; set; }
        public Nullable<int> Role_ID { get; set; }
    
        public virtual ICollection<Inflation_Record> Inflation_Records { get; set; }
    }
}
