/*
 * Holds one row of an inflation series: a Guid key, an optional link to its set, and nullable
 * year, rate and index values.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    using System;
    
    public class Inflation_Record
    {
        public System.Guid Inflation_ID { get; set; }
        public Nullable<System.Guid> InflationSet_Link { get; set; }
        public Nullable<short> Year { get; set; }
        public Nullable<double> Rate { get; set; }
        public Nullable<short> Index { get; set; }
    
        /// <summary>
        /// Nothing in this class keeps this reference in step with InflationSet_Link.
        /// </summary>
        public virtual Inflation_Set Inflation_Set { get; set; }
    }
}
