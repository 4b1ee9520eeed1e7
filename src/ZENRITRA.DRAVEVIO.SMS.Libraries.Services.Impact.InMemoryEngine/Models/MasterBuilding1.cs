/*
 * Declares an internal model type whose only member is an empty constructor.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine.Models
{
    class MasterBuilding1
    {
        /// <summary>
        /// Creating an instance sets no state and runs no logic.
        /// </summary>
        public MasterBuilding1()
        {

        }
    }
}
