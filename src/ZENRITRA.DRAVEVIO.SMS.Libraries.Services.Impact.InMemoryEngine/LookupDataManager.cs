/*
 * Caches lookup tables from one ImpactContext in memory and answers lookups against those caches.
 * LoadLookupData must run first. It fills a different set of caches depending on the usage flags,
 * links CMCs and CMC families to their components, and resolves the six standard cost activities.
 * Caches not loaded for the given usage stay null, so lookup methods reading them throw
 * ArgumentNullException under that usage.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine.Managers;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine.Modules;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    public class LookupDataManager
    {

        /// <summary>
        /// The context is kept for this object's life and exposed through GetLookupContext. This
        /// class never disposes it.
        /// </summary>
        public LookupDataManager(ImpactContext lookupContext)
        {
            _lookupContext = lookupContext;
        }

        private ImpactContext _lookupContext;

        public ImpactContext GetLookupContext{
            get { return _lookupContext; }
        }

        /// <summary>
        /// Filled by SetSectionActivityIDs at the end of LoadLookupData, and null before that call.
        /// </summary>
        public Cost_Activity SectionRepairActivity;
        public Cost_Activity SectionReplaceActivity;
        public Cost_Activity SectionPaintActivity;
        public Cost_Activity BuildingConstructActivity;
        public Cost_Activity BuildingDemolishActivity;
        public Cost_Activity BuildingModernizeActivity;

        public HashSet<Cost_SpecificMultiplier> CostSpecificMultipliers;
        public HashSet<AssessmentTargetType> AssessmentTargetTypes;
        public HashSet<Assessment> Assessments;
        public HashSet<Cost_Activity> CostActivities;
        public HashSet<Cost_HSizeFactor> CostHSizeFactors;
        public HashSet<RO_Usetype> ROUsetypes;
        public HashSet<RO_Building_Status> BuildingStatuses;
        public HashSet<ReferenceLevel> ReferenceLevels;
        public HashSet<RO_CMC> ROCMCs;
        public HashSet<RO_Component> ROComponents;
        public HashSet<RO_Status> ROStatuses;
        public HashSet<Interval> Intervals;
        public HashSet<MeasureType> MeasureTypes;
        public HashSet<RO_Building_Type> ROBuildingTypes;
        public HashSet<CMC_Family> CMCFamilies;

        public void LoadLookupData(ScenarioManager.ScenarioManagerUsage usage)
        {
            // every usage reads these (SetSectionActivityIDs below, WorkManager)
            CostActivities = _lookupContext.Cost_Activity.ToHashSet();
            // Each ToHashSet runs its query at once, so later lookups read memory, not the
            // database.
            BuildingStatuses = _lookupContext.RO_Building_Status.ToHashSet();
            //if we are using this for generate, we need to pull in everything we could possibly need
            if (usage.HasFlag(ScenarioManager.ScenarioManagerUsage.Generate))
            {
                Assessments = _lookupContext.Assessments.ToHashSet();
                AssessmentTargetTypes = _lookupContext.AssessmentTargetTypes.ToHashSet();
                
                CostSpecificMultipliers = _lookupContext.Cost_SpecificMultiplier.ToHashSet();
                CostHSizeFactors = _lookupContext.Cost_HSizeFactor.ToHashSet();
            }
            //if we are using it for prioritize, we don't need to pull nearly as much.
            if (usage.HasFlag(ScenarioManager.ScenarioManagerUsage.Generate) ||
                usage.HasFlag(ScenarioManager.ScenarioManagerUsage.Prioritize))
            {
                // Prioritize alone loads this block but not the assessments, multipliers and size
                // factors above; Generate loads both blocks.
                Intervals = _lookupContext.Intervals.ToHashSet();
                MeasureTypes =
                    _lookupContext.MeasureTypes
                    .Include(m => m.MeasureDataType).ToHashSet();
                ROBuildingTypes = _lookupContext.RO_Building_Type.ToHashSet();
                ROCMCs = _lookupContext.RO_CMC.Include(c => c.RO_Component_Type).ToHashSet();
                ROComponents = _lookupContext.RO_Component.ToHashSet();
    
                // Links each CMC to the component whose COMP_ID equals its CMC_COMP_LINK, or to
                // null when none matches. It needs ROComponents loaded on the line above.
                ROCMCs.ToList().ForEach(cmc =>
                    {
                        cmc.RO_Component = ROComponents.Where(comp => comp.COMP_ID == cmc.CMC_COMP_LINK)
                            .FirstOrDefault();
                    });

                ROUsetypes = _lookupContext.RO_Usetype.Include(u => u.ISR_Tree).ToHashSet();
                CMCFamilies = _lookupContext.CMC_Family.ToHashSet();
                // A family with no COMP_ID looks up -1, which gives a null Component unless some
                // component has that ID.
                CMCFamilies.ToList().ForEach(f => f.Component = GetROComponent(f.COMP_ID ?? -1));
            }
            
            SetSectionActivityIDs();
        }

        private void SetSectionActivityIDs()
        {
            // Each name and level pair must exist in Cost_Activity. First throws
            // InvalidOperationException when one is missing, which makes LoadLookupData fail for
            // every usage. The building construct activity is the Replace activity at Building
            // level.
            SectionRepairActivity = GetCostActivityByNameAndLevel("Repair", "Component-Section");
            SectionReplaceActivity = GetCostActivityByNameAndLevel("Replace", "Component-Section");
            SectionPaintActivity = GetCostActivityByNameAndLevel("Paint", "Component-Section");
            BuildingConstructActivity = GetCostActivityByNameAndLevel("Replace", "Building");
            BuildingDemolishActivity = GetCostActivityByNameAndLevel("Demolish", "Building");
            BuildingModernizeActivity = GetCostActivityByNameAndLevel("Modernize", "Building");
        }

        public Cost_Activity GetCostActivityByNameAndLevel(string sName, string sLevel)
        {
            return CostActivities.First(ca => ca.Name == sName && ca.Level == sLevel);
        }

        public void ParallelExceptionWrapper(Action<ConcurrentQueue<Exception>> toRun, string aggregateExceptionMessage)
        {
            // Only forwards to the static ScenarioManager method of the same name.
            ScenarioManager.ParallelExceptionWrapper(toRun, aggregateExceptionMessage);
        }

        /// <summary>The CI families of a CMC, one for each component it is used under.</summary>
        public IEnumerable<CMC_Family> GetCMCFamily(int cmcId)
        {
            // The filter is deferred: it runs against CMCFamilies only when enumerated.
            return CMCFamilies.Where(f => f.CMC_ID == cmcId);
        }

        public RO_Component GetROComponent(int componentId)
        {
            // Null when no component has the ID.
            return ROComponents.FirstOrDefault(c => c.COMP_ID == componentId);
        }

        /// <summary>A CI family with its name (an empty name when no CMC names that family).</summary>
        public LookupItem<int> GetCIFamily(int ciFamilyId)
        {
            // An ID of 7 that no family has gives an item with an empty name and value 7. When
            // several families share the ID, the first one found supplies the name.
            CMC_Family family = CMCFamilies.FirstOrDefault(f => f.CI_FAMILY_ID == ciFamilyId);
            return new LookupItem<int>(family?.CI_FAMILY_DESC ?? string.Empty, ciFamilyId);
        }
    }
}
