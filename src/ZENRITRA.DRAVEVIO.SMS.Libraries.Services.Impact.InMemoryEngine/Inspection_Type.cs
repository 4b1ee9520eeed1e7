/*
 * Assigns the numbers 1 to 5 to the inspection kinds in an enum nested in Inspection_Type.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    public class Inspection_Type
    {
        public enum InspType
        {
            DistressSurvey = 1,
            DirectRating = 2,
            DistressWithQuantity = 3,
            RooferInspection = 4,
            PMInspection =5
        }
    }
}
