/*
 * A cost activity with a name, level, child, display and editing flags, a default unit, three
 * description labels and a query name. It also has an optional reference level and inspection
 * type. The constructor starts its specific multiplier and cost record sets empty, so new
 * instances can be filled without null checks.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    using System;
    using System.Collections.Generic;
    
    public class Cost_Activity
    {
        public Cost_Activity()
        {
            this.Cost_SpecificMultiplier = new HashSet<Cost_SpecificMultiplier>();
            this.Cost_Records = new HashSet<Cost_Record>();
        }
    
        public System.Guid ID { get; set; }
        public string Name { get; set; }
        public string Level { get; set; }
        public bool EditableCosts { get; set; }
        public string Child { get; set; }
        public bool SystemDisplay { get; set; }
        public string DefaultUM { get; set; }
        public string Desc1_Name { get; set; }
        public string Desc2_Name { get; set; }
        public string Desc3_Name { get; set; }
        public string Query_Name { get; set; }
        public bool UnitsTotal { get; set; }
        public bool SizeAdjustment { get; set; }
        public Nullable<int> CA_Reference_Level { get; set; }
        /// <summary>
        /// The numeric link and the RO_Inspection_Type reference below are separate, and nothing
        /// here keeps them in step.
        /// </summary>
        public Nullable<short> InspectionTypeLink { get; set; }
    
        public virtual ICollection<Cost_SpecificMultiplier> Cost_SpecificMultiplier { get; set; }
        public virtual RO_Inspection_Type RO_Inspection_Type { get; set; }
        public virtual ICollection<Cost_Record> Cost_Records { get; set; }
    }
}
