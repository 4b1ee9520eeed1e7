/*
 * FillOrganizationBuildingReferences attaches reference entities to an Organization_Building
 * according to the usage flags, following the same steps for each kind. It looks for the linked ID
 * in this instance's cache, queries the context once with the needed Include paths on a miss, then
 * assigns the cached object to the building. Buildings that share a link therefore share one
 * instance. Generate alone brings inflation, cost, RSL and, when linked, FCI data, while Generate
 * or Prioritize brings the policy sequence, prioritization scheme and FCI policy.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using System.Linq.Expressions;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    /// <summary>
    /// Manages reference data for RSL, Cost books, Inflation tables, prioritization schemes,
    /// policy sequences and FCI policies, loading each from the reference context once and
    /// reusing it afterwards.
    /// </summary>
    public class ReferenceDataManager
    {
        /// <summary>
        /// Every cache miss queries this context, so it must stay usable as long as the manager is
        /// used.
        /// </summary>
        private ImpactContext _referenceContext;
        /// <summary>
        /// The caches only grow: lookups scan them with FirstOrDefault on the ID, and nothing is
        /// removed or reloaded.
        /// </summary>
        private HashSet<RSL_Set> _rslSets;
        private HashSet<Cost_MOA> _costMOAs;
        private HashSet<Inflation_Set> _inflationSets;
        private HashSet<PrioritizationScheme> _prioritizationSchemes;
        private HashSet<PolicySequence> _policySequences;
        private HashSet<FCI_Policy> _FCIPolicies;
        #region Constructor

        public ReferenceDataManager(ImpactContext referenceContext)
        {
            _referenceContext = referenceContext;
            _rslSets = new HashSet<RSL_Set>();
            _costMOAs = new HashSet<Cost_MOA>();
            _inflationSets = new HashSet<Inflation_Set>();
            _prioritizationSchemes = new HashSet<PrioritizationScheme>();
            _policySequences = new HashSet<PolicySequence>();
            _FCIPolicies = new HashSet<FCI_Policy>();
        }

        #endregion Constructor

        public void FillOrganizationBuildingReferences(Organization_Building ob, ScenarioManager.ScenarioManagerUsage usage)
        {
            // These are needed when generating work items
            if (usage.HasFlag(ScenarioManager.ScenarioManagerUsage.Generate))
            {
                // Inflation sets
                if (_inflationSets.FirstOrDefault(r => r.InflationSet_ID == ob.InflationSet_Link) == null)
                {
                    // First throws when no row matches, so a Generate call needs InflationSet_Link
                    // to name an existing set; the cost book and RSL queries below behave the same
                    // way.
                    _inflationSets.Add(_referenceContext.Inflation_Set
                        .Include(i => i.Inflation_Records)
                        .First(x => x.InflationSet_ID == ob.InflationSet_Link));
                }
                ob.Inflation_Set = _inflationSets.First(r => r.InflationSet_ID == ob.InflationSet_Link);


                // Cost Books
                if (_costMOAs.FirstOrDefault(c => c.MOA_ID == ob.CostBook_Link) == null)
                {
                    _costMOAs.Add(_referenceContext.Cost_MOA
                        .Include(i => i.Cost_GeneralMultipliers)
                        .Include(i => i.Cost_Records)
                        .First(x => x.MOA_ID == ob.CostBook_Link));
                }
                ob.Cost_MOA = _costMOAs.First(c => c.MOA_ID == ob.CostBook_Link);


                // RSL Sets
                if (_rslSets.FirstOrDefault(r => r.RSLSet_ID == ob.SLBook_Link) == null)
                {
                    // The Select inside Include loads each record's RSL_Family together with the
                    // records.
                    _rslSets.Add(_referenceContext.RSL_Set
                        .Include(i => i.RSL_Records.Select(rr => rr.RSL_Family))
                        .First(x => x.RSLSet_ID == ob.SLBook_Link));
                }

                ob.RSL_Set = _rslSets.FirstOrDefault(r => r.RSLSet_ID == ob.SLBook_Link);

                // In the Generate block a null FCIPolicy_Link skips the FCI lookup entirely.
                if (ob.FCIPolicy_Link.HasValue)
                {
                    if (_FCIPolicies.FirstOrDefault(fci => fci.FCIPolicyID == ob.FCIPolicy_Link) == null)
                    {
                        _FCIPolicies.Add(_referenceContext.FCI_Policy
                                            .Include(i => i.StandardFCIPolicies)
                                            .First(x => x.FCIPolicyID == ob.FCIPolicy_Link));
                    }
                    ob.FCIPolicy = _FCIPolicies.First(p => p.FCIPolicyID == ob.FCIPolicy_Link);
                }
            }

            // These are needed when either prioritizing or generating work items
            if (usage.HasFlag(ScenarioManager.ScenarioManagerUsage.Generate) | usage.HasFlag(ScenarioManager.ScenarioManagerUsage.Prioritize))
            {
                // Policy Sequence
                if (_policySequences.FirstOrDefault(p => p.PolicySequenceID == ob.PolSeq_Link) == null)
                {
                    // Get the DefaultCondStandard and DefaultFuncStandard 
                    // "measures of performance" that are associated to the measure of 
                    // performance by standard.  
                    PolicySequence policySequence = _referenceContext.PolicySequences
                        .Include(ps => ps.PolicySeqPolicies.Select(psp => psp.Policy.StandardPolicies.Select(sp => sp.Standard.StandardMeasures)))
                        .Include(ps => ps.DefaultCondStandard)
                        .Include(ps => ps.DefaultFuncStandard)
                        .First(x => x.PolicySequenceID == ob.PolSeq_Link);
                    // One query has loaded the policies, their standard policies, standards and
                    // standard measures, plus both default standards.
                    _policySequences.Add(policySequence);
                }
                ob.PolicySequence = _policySequences.First(p => p.PolicySequenceID == ob.PolSeq_Link);

                //Prioritizations Schemes
                if (_prioritizationSchemes.FirstOrDefault(p => p.PrefSet_ID == ob.PriorScheme_Link) == null)
                {
                    // Loaded with AsNoTracking, so the scheme and its PSObjectives are not tracked
                    // by the context and changes to them are not saved through it.
                    _prioritizationSchemes.Add(_referenceContext.PrioritizationSchemes
                        .AsNoTracking()
                        .Include(p => p.PSObjectives)
                        .First(x => x.PrefSet_ID == ob.PriorScheme_Link));
                }
                ob.PrioritizationScheme = _prioritizationSchemes.First(p => p.PrefSet_ID == ob.PriorScheme_Link);

                // FCI Policy
                if (_FCIPolicies.FirstOrDefault(p => p.FCIPolicyID == ob.FCIPolicy_Link) == null)
                {
                    // Unlike the Generate block, a missing FCI policy is tolerated: FirstOrDefault
                    // returns null, nothing is cached, and the building's FCIPolicy ends up null.
                    var fciPolicy = _referenceContext.FCI_Policy.AsNoTracking()
                                    .Include(p => p.StandardFCIPolicies)
                                    .FirstOrDefault(x => x.FCIPolicyID == ob.FCIPolicy_Link);
                    if (fciPolicy != null)
                    {
                        _FCIPolicies.Add(fciPolicy);
                    }
                }
                // This runs after the Generate block and replaces its value; when that block
                // already cached the policy, the same instance is found again.
                ob.FCIPolicy = _FCIPolicies.FirstOrDefault(p => p.FCIPolicyID == ob.FCIPolicy_Link);
            }
        }
    }
}
