/*
 * Entity for one subcomponent of a sample, linking Sample_Data and an RO_CMC_SubComp and holding
 * inspection, paint and rating columns plus its distress records.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Data.Entity.Spatial;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    public class Sample_Subcomponent
    {
        public Sample_Subcomponent()
        {
            Sample_Subcomp_Distress = new HashSet<Sample_Subcomp_Distress>();
        }

        public Guid ID { get; set; }
        public Guid SAMP_SUBCOMP_SAMP_ID { get; set; }
        public int? SAMP_SUBCOMP_CMC_SUBCOMP_LINK { get; set; }
        public bool NotApplicable { get; set; }
        public bool Inspected { get; set; }
        public string Comments { get; set; }
        public short? CI { get; set; }
        public bool DefectFree { get; set; }
        public bool AlternateUofM { get; set; }
        public bool PaintNotApplicable { get; set; }
        public bool PaintDefectFree { get; set; }
        public short? Substrate { get; set; }
        public short? PaintRating { get; set; }
        public short? SAMP_SUBCOMP_CONDRATE { get; set; }

        public virtual Sample_Data Sample_Data { get; set; }
        public virtual RO_CMC_SubComp RO_CMC_SubComp { get; set; }
        public virtual ICollection<Sample_Subcomp_Distress> Sample_Subcomp_Distress { get; set; }


        /// <summary>
        /// Helper constructor to create a new subcomponent
        /// </summary>
        public Sample_Subcomponent(Sample_Data Sample, RO_CMC_SubComp SubComponent) : this()
        {
            // The helper chains to the parameterless constructor for the empty distress set, then
            // gives the row a new Guid. It sets only the sample's ID, not the Sample_Data
            // navigation, and only the RO_CMC_SubComp navigation, not its link column. The row
            // starts not applicable, not inspected and not defect-free, with PaintRating -1, and
            // Sample must not be null.
            ID = Guid.NewGuid();
            SAMP_SUBCOMP_SAMP_ID = Sample.ID;
            this.RO_CMC_SubComp = SubComponent;
            NotApplicable = true;
            DefectFree = false;
            Inspected = false;
            PaintNotApplicable = true;
            PaintDefectFree = false;
            PaintRating = -1;
            AlternateUofM = false;
        }
    }
}
