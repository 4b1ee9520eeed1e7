/*
 * Lists kinds of condition index; members take default values starting from BCI as 0.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine.Managers
{
    public enum ConditionIndexType
    {
        BCI,
        SCI,
        SCCI,

        CSCI,
        CSCCI,

        RCI
    }
}
