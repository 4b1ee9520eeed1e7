/*
 * Describes one named, ordered range with a type string and nullable bounds. A null Minimum or
 * Maximum leaves that side without a value.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    using System;
    
    public class Interval
    {
        public System.Guid IntervalID { get; set; }
        public short IntervalOrder { get; set; }
        public string IntervalType { get; set; }
        public string IntervalName { get; set; }
        public Nullable<double> Minimum { get; set; }
        public Nullable<double> Maximum { get; set; }
    }
}
