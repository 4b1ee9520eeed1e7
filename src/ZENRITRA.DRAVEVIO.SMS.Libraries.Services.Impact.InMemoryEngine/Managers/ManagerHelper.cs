/*
 * Picks the assessment data in effect for an assessible object on a given date.
 * GetScenarioLatestAssessmentSet first looks for a whole set of the object. Only when none
 * qualifies does it build a detached AssessmentSet. That set holds, for each assessment passed in,
 * the newest instance that belongs to no set, found through
 * GetScenarioLatestAssessmentInstanceHavingNoSet.
 */
using System;
using System.Linq;
using System.Collections.Generic;
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine.Managers
{
    /// <summary>
    /// Utility class to help engine cal managers with tasks
    /// </summary>
    public static class ManagerHelper
    {
        /// <summary>
        /// This method gets the latest assessment set based on the as of condition date.
        /// It does this by comparing the date and future dates of all assessment sets
        /// for the iaa and returning the latest relative to the comparison date
        /// </summary>
        /// <param name="iaa">
        /// The object for which to get the Assessment
        ///  </param>
        /// <param name="compareDate">The date used to compare the assessment set dates.</param>
        /// <param name="allAssessments"></param>
        /// <returns></returns>
        public static AssessmentSet GetScenarioLatestAssessmentSet(IAmAssessible iaa, DateTime compareDate, IEnumerable<Assessment> allAssessments)
        {
            // A set's effective date is its FutureDate when present, otherwise its Date. Sets
            // effective after compareDate are dropped, and the one with the latest effective date
            // is taken. A set whose Date is before compareDate but whose FutureDate is after it is
            // therefore excluded.
            var latest = iaa.AssessmentSets.Where(set => (set.FutureDate == null && set.Date <= compareDate) ||
                                                         (set.FutureDate != null && set.FutureDate <= compareDate))
                .OrderByDescending(set => set.FutureDate ?? set.Date)
              .FirstOrDefault();

            if (latest == null)
            {
                // The fallback set is new and is not added to iaa. It stays empty when no
                // assessment has a qualifying instance, so the method never returns null.
                latest = new AssessmentSet();
                allAssessments.Select(a =>
                {
                    return GetScenarioLatestAssessmentInstanceHavingNoSet(iaa, compareDate, a);
                }).ToList().ForEach(ai =>
                {
                    // Assessments without a qualifying instance yield null and are skipped, so the
                    // fallback holds at most one instance per assessment.
                    if (ai != null)
                        latest.AssessmentInstances.Add(ai);
                });
            }
            return latest;
        }

        /// <summary>
        /// Gets the single assessment instance having no assessment set, given an IAA and an assessment
        /// </summary>
        /// <param name="iaa"></param>
        /// <param name="compareDate"></param>
        /// <param name="assessment"></param>
        /// <returns></returns>
        public static AssessmentInstance GetScenarioLatestAssessmentInstanceHavingNoSet(IAmAssessible iaa, DateTime compareDate,
            Assessment assessment)
        {
            // Instances that belong to any set are ignored. Among the rest for this assessment
            // whose FutureDate, or else Date, is on or before compareDate, the latest by that same
            // date wins. Null is returned when none qualifies.
            return iaa.AssessmentInstances.Where(i0 => i0.AssessmentSets.Count == 0 &&
                                                 i0.Assessment == assessment && (i0.FutureDate ?? i0.Date) <= compareDate)
                .OrderByDescending(i1 => i1.FutureDate ?? i1.Date).FirstOrDefault();
        }
    }
}
