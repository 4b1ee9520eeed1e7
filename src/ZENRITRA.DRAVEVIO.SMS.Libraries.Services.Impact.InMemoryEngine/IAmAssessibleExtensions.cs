/*
 * Adds to an assessible object a new assessment set for a date. For each given assessment it adds
 * one instance holding a single result of 100 with no question, attaching the instance to both the
 * set and the object.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Linq;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine.Modules;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    public static class IAmAssessibleExtensions
    {
        public static void CreateNewScenarioAssessmentSet(this IAmAssessible iaa, DateTime date, IEnumerable<Assessment> assessments)
        {
            var newAssessmentSet = new AssessmentSet()
            {
                Object_ID = iaa.ID,
                Date = date
            };
            iaa.AssessmentSets.Add(newAssessmentSet);

            // The assessments are enumerated once. Each instance gets a fresh Guid and copies
            // Object_ID and Date from the set.
            assessments.ToList().ForEach(ba =>
            {
                var CI = 100;

                
                var newInstance = new AssessmentInstance()
                {
                    ID = Guid.NewGuid(),
                    Assessment = ba,
                    Object_ID = newAssessmentSet.Object_ID,
                    Date = newAssessmentSet.Date,
                    AssessmentResults = new HashSet<AssessmentResult>()
                    {
                        new AssessmentResult()
                        {
                            Assessment_Question = null,
                            Result_Numeric = CI
                        }
                    }
                };
                // Sets the back-reference from the result to its instance, so both ends of the
                // relation point at each other.
                newInstance
                    .AssessmentResults.ToList()
                    .ForEach(ar => ar.Assessment_Instance = newInstance);
                newAssessmentSet.AssessmentInstances.Add(newInstance);
                iaa.AssessmentInstances.Add(newInstance);
            });
        }
    }
}
