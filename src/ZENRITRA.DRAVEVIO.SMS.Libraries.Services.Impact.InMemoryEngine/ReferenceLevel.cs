/*
 * Assigns the numbers 1 to 7 to seven reference levels, from Organization to RoofSection, in an
 * enum nested in ReferenceLevel.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    public class ReferenceLevel
    {
        public enum Level
        {
            Organization = 1,
            Site = 2,
            Facility = 3,
            BuildingSystem = 4,
            SystemComponent = 5,
            ComponentSection = 6,
            RoofSection = 7
        }
        
    }
}
