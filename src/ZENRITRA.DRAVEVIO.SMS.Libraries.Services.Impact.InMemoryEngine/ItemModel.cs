/*
 * Holds one item row keyed by an int ID: a category, floor, zone, year-built bounds and system
 * values, plus a multiplier and linked ids.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    using System;
    
    public class ItemModel
    {
        public int ID { get; set; }
        public string Category { get; set; }
        public Nullable<short> Floors { get; set; }
        public Nullable<short> HVACZone { get; set; }
        /// <summary>
        /// MinYrBlt and MaxYrBlt are independent values, and nothing here checks that the minimum
        /// is not above the maximum.
        /// </summary>
        public Nullable<short> MinYrBlt { get; set; }
        public Nullable<short> MaxYrBlt { get; set; }
        /// <summary>
        /// Historic is not nullable, so a new instance holds 0.
        /// </summary>
        public short Historic { get; set; }
        public Nullable<short> BldgSystem { get; set; }
        public int CMC_ID { get; set; }
        public Nullable<double> Multiplier { get; set; }
        public string MModel { get; set; }
        public string UM { get; set; }
        public Nullable<int> DOD_CMC_ID { get; set; }
    }
}
