/*
 * Names the numeric ids 1 and 2 so assessment target types are compared by name rather than by
 * literal number.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine.Entities
{
    /// <summary>
    /// The AssessmentTargetType rows an Assessment's TargetType points at (CI_Manager picks facility and
    /// functional-area assessments and the facility's Child_Rollup_Proportion by these ids).
    /// </summary>
    public enum AssessmentTargetTypeEnum
    {
        Facility = 1,
        FunctionalArea = 2
    }
}
