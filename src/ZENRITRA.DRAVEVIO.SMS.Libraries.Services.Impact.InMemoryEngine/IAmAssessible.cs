/*
 * Contract for an object with a Guid identity that holds its assessment instances and assessment
 * sets as HashSets.
 */
using System;
using System.Collections.Generic;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    public interface IAmAssessible
    {
        HashSet<AssessmentInstance> AssessmentInstances { get; }
        HashSet<AssessmentSet> AssessmentSets { get; }
        Guid ID { get; }
    }
}
