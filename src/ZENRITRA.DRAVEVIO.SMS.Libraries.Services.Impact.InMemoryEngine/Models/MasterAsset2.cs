/*
 * Declares an empty model type, internal by default, with no members or behavior.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine.Models
{
    class MasterAsset2
    {
    }
}
