/*
 * Holds five string fields with no behavior; each stays null until set.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    public class ISR_Tree
    {
        public string Area_No { get; set; }
        public string Cat_No { get; set; }
        public string SCat_No { get; set; }
        public string FCG { get; set; }
        public string CategoryCode { get; set; }
    }
}
