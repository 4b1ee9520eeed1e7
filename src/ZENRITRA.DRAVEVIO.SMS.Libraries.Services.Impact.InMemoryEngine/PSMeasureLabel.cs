/*
 * Names one labeled point on an objective's measure, carrying minimum and maximum link text, a
 * point value and a list position.
 */
using System;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    public class PSMeasureLabel
    {
        public System.Guid Label_ID { get; set; }
        public Nullable<Guid> Objective_Link { get; set; }
        public string LinkMin { get; set; }
        public string LinkMax { get; set; }
        public string Name { get; set; }
        public Nullable<double> PointValue { get; set; }
        public Nullable<short> ListOrder { get; set; }

        public virtual PSObjective PSObjective { get; set; }
    }


}
