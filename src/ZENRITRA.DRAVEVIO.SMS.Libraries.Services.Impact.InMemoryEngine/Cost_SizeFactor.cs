/*
 * Holds one size factor row: an ID with nullable Lower and Upper bounds and a nullable Factor.
 */
using System;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    public class Cost_SizeFactor
    {
        public int ID { get; set; }
        public Nullable<double> Lower { get; set; }
        public Nullable<double> Upper { get; set; }
        public Nullable<double> Factor { get; set; }
    }
}
