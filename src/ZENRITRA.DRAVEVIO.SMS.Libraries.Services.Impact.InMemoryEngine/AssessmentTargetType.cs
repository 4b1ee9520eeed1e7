/*
 * Describes an assessment target type by its name and the table and column names used to find and
 * label records.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    using System;
    
    public class AssessmentTargetType
    {
        public int ID { get; set; }
        public string Type_Name { get; set; }
        public string Table_Name { get; set; }
        public string Name_Column { get; set; }
        public string ID_Column { get; set; }
        public string FI_Column { get; set; }
        public string Performance_Record_Class { get; set; }
        /// <summary>
        /// Null here differs from zero, so readers must choose how to treat a missing proportion.
        /// </summary>
        public Nullable<double> Child_Rollup_Proportion { get; set; }
    }
}
