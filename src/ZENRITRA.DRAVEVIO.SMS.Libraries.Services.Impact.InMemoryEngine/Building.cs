/*
 * Building extends Facility without adding members, apart from a nested enum of three section copy
 * modes.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    public class Building : Facility
    {
        public enum SectionCopyTypes
        {
            ExactCopy,
            Estimated,
            Template
        }
    }
}
