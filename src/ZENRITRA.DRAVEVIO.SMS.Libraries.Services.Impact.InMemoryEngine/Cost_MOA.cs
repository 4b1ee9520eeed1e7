/*
 * An MOA cost profile with a name and owner, role, minimum, paint and setup cost values, and an
 * update flag. The constructor starts its general multiplier and cost record sets empty.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    using System;
    using System.Collections.Generic;
    
    public class Cost_MOA
    {
        public Cost_MOA()
        {
            this.Cost_GeneralMultipliers = new HashSet<Cost_GeneralMultiplier>();
            this.Cost_Records = new HashSet<Cost_Record>();
        }
    
        public System.Guid MOA_ID { get; set; }
        public string MOA_Name { get; set; }
        /// <summary>
        /// Each of these values is nullable, so a missing minimum or setup cost is null, not zero.
        /// </summary>
        public Nullable<double> Min_Paint_Cost { get; set; }
        public Nullable<double> Min_Cost { get; set; }
        public Nullable<System.Guid> Owner_ID { get; set; }
        public Nullable<int> Role_ID { get; set; }
        public Nullable<bool> UpdateCosts { get; set; }
        public Nullable<double> Setup_Cost { get; set; }
    
        public virtual ICollection<Cost_GeneralMultiplier> Cost_GeneralMultipliers { get; set; }
        public virtual ICollection<Cost_Record> Cost_Records { get; set; }
    }
}
