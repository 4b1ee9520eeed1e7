/*
 * Work item tied to a Facility, adding Quantity and CostLink to the WorkItem base. Copy writes
 * this item's field values onto another item.
 */
using System;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    using System.Data.Entity.Core.Objects;

    public class FacilityWorkItem : WorkItem
    {
        public double? Quantity { get; set; }
        public Guid? CostLink { get; set; }

        public virtual Facility Facility { get; set; }

        public FacilityWorkItem()
            : base()
        {
            // Only this constructor defaults Quantity to 1.
            Quantity = 1;
        }

        /// <summary>
        /// This constructor calls the base one directly, so Quantity stays null here.
        /// </summary>
        protected internal FacilityWorkItem(Facility oFacility, int FiscalYear)
            : base(FiscalYear, ObjectContext.GetObjectType(oFacility.GetType()).Name)
        {
          Facility = oFacility;
        }

        public virtual void Copy(WorkItem oWI)
        {
            // The cast throws if oWI is not a FacilityWorkItem. Facility is not copied, so the
            // target keeps its own facility.
            var oFWI = (FacilityWorkItem)oWI;
            oFWI.WorkRequestNumber = WorkRequestNumber;
            oFWI.WorkCode = WorkCode;
            oFWI.Status = Status;
            oFWI.Source = Source;
            oFWI.Score = Score;
            oFWI.Quantity = Quantity;
            oFWI.ROI = ROI;
            oFWI.MustDo = MustDo;
            oFWI.FundsGenerated = FundsGenerated;
            oFWI.FSLink = FSLink;
            oFWI.EstimatedCostOverwrite = EstimatedCostOverwrite;
            oFWI.EstimatedCost = EstimatedCost;
            oFWI.Description = Description;
            oFWI.WorkFY = WorkFY;
            oFWI.ActualCost = ActualCost;
            oFWI.ActivityLink = ActivityLink;
            oFWI.CostLink = CostLink;
        }
    }
}
