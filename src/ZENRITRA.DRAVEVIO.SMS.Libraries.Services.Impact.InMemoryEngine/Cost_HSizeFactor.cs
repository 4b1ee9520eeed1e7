/*
 * One size band that maps a Lower to Upper range onto a Factor. All three are nullable, and
 * nothing here checks their order.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    using System;
    
    public class Cost_HSizeFactor
    {
        public int ID { get; set; }
        public Nullable<double> Lower { get; set; }
        public Nullable<double> Upper { get; set; }
        public Nullable<double> Factor { get; set; }
    }
}
