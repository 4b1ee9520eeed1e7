/*
 * Plain record of one cost entry, holding nullable cost figures and string attributes together
 * with Cost_MOA and Cost_Activity references. Those references are virtual, so a derived type can
 * override them.
 */
using System;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    public class Cost_Record
    {
        /// <summary>
        /// Cost_ID and MOA_Link are non-nullable Guids and UserEdited is a plain bool. Cost_Year,
        /// Activity_Link, both keys and every numeric factor may be null, so readers must handle a
        /// missing value.
        /// </summary>
        public Guid Cost_ID { get; set; }
        public Guid MOA_Link { get; set; }
        public bool UserEdited { get; set; }
        public Nullable<short> Cost_Year { get; set; }
        public Nullable<Guid> Activity_Link { get; set; }
        public string System { get; set; }
        public Nullable<int> Key1 { get; set; }
        public Nullable<int> Key2 { get; set; }
        public Nullable<double> Unit_Cost { get; set; }
        public Nullable<double> Historic { get; set; }
        public Nullable<double> Housing { get; set; }
        public Nullable<double> PerFloor { get; set; }
        public Nullable<double> HighSecurity { get; set; }
        public Nullable<double> AdditionalAccess { get; set; }
        public Nullable<double> PerDwellingUnit { get; set; }
        public string Branch { get; set; }
        public Nullable<double> Size { get; set; }
        public Nullable<double> CostRepairFactor { get; set; }
        public string Work_Action_Template { get; set; }
        public string Cost_Source_ID { get; set; }
        public string Cost_Source_Attribute1 { get; set; }
        public string Cost_Source_Attribute2 { get; set; }
    
        public virtual Cost_MOA Cost_MOA { get; set; }
        public virtual Cost_Activity Cost_Activity { get; set; }
    }
}
