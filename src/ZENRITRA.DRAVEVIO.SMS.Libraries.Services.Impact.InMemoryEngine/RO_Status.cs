/*
 * Status row with its ID and name, and an enumeration of status values in which the later names
 * are aliases sharing earlier numbers.
 */
using System.ComponentModel.DataAnnotations;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    public class RO_Status
    {
        public string StatusID { get; set; }
        public string StatusName { get; set; }

        public enum StatusType
        {
            Funded = 1,
            InProgress = 2,
            InDesign = 3,
            Completed = 4,
            Canceled = 5,
            Deferred = 6,
            OnHold = 7,
            AwaitingFunds = 8,
            AwaitingContractAward = 9,
            Budgeted = 10,
            Funded_ServiceCall = 11,
            Funded_SpecialProject = 12,
            AwaitingFunds_SpecialProject = 13,
            // the work-item names WorkManager uses; a new work item is Identified
            Identified = AwaitingFunds,
            Offered = Funded,
            Programmed = InProgress,
            Awarded = InDesign,
            Accepted = Funded_ServiceCall,
            Closed = Funded_SpecialProject,
            Terminated = Canceled,
            /// <summary>
            /// Aliases share values, so Identified equals AwaitingFunds (8) and ToString on 8 may
            /// give either name; only Rejected and Reserved take new values, 14 and 15.
            /// </summary>
            Rejected = 14,
            Reserved = 15
        }
    }
}
