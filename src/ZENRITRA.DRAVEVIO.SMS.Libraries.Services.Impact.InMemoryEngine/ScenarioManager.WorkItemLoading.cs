/*
 * Loads a scenario's starting work items from the database into the shared allWorkItems set. One
 * step loads the scenario's first fiscal year when CopyFirstYear is set. The other loads each
 * listed previous fiscal year when PreviousFYWorkCompleted is set. Both take project, facility and
 * component-section work items for the included facilities and sections, plus projects of the
 * scenario organization and its included child organizations when not prioritizing.
 * InstantiatePrevFYWorkItems must run after InstantiateAllWorkItems, because with CopyFirstYear it
 * adds into the set the first step created.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.SqlServer;
using System.Linq;
using System.Linq.Dynamic;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine.Modules;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    /// <summary>
    /// Manager class to control access to a Scenario and its relted functions
    /// </summary>
    public partial class ScenarioManager : IDisposable
    {
        private void InstantiateAllWorkItems()
        {
            if (_scenario.CopyFirstYear == true)
            {
                using (var context = GetNewDisabledProxyCreationImpactContext())
                {
                    // Left as an unexecuted query so it is folded into the section query below as
                    // a subquery; section work items whose activity has an inspection type are
                    // excluded.
                    var qryInspectionWorkItemsIds = context.Cost_Activity.Where(c => c.InspectionTypeLink != null).Select(c => c.ID);
                    // The fiscal year of the scenario start date, cast to short so it compares
                    // directly with FundingFY.
                    var beginYear = (short)_configManager.FiscalYear(_startDate);

                    var includedChildOrganizationIds = GetIncludedChildOrganizationsIds(context);
                    var facilityIds = GetIncludedFacilityIds(context);
                    var sectionIds = GetIncludedSectionIds(context);
                    var projWorkItems = context.WorkItems.OfType<ProjectWorkItem>().Where(w => facilityIds.Contains(w.MILink) && w.FundingFY == beginYear).ToHashSet();

                    // When not prioritizing, projects linked straight to the scenario organization
                    // or an included child organization are added; the HashSet union keeps each
                    // entity once.
                    if (!_usage.HasFlag(ScenarioManagerUsage.Prioritize))
                    {
                        projWorkItems = projWorkItems
                            .Union(context.WorkItems.OfType<ProjectWorkItem>()
                                .Where(w => (_scenario.Org_ID == w.MILink || includedChildOrganizationIds.Contains(w.MILink)) && w.FundingFY == beginYear)).ToHashSet();
                    }

                    // Section work items are kept out here so they come only through the section
                    // query, which also applies the inspection exclusion.
                    var facilityWorkItems = context.WorkItems.OfType<FacilityWorkItem>().Where(w => !(w is ComponentSectionWorkItem) && facilityIds.Contains(w.MILink) && w.FundingFY == beginYear).ToHashSet();
                    var sectionWorkItems = context.WorkItems.OfType<ComponentSectionWorkItem>()
                        .Where(w => w.SectionLink != null && sectionIds.Contains((Guid)w.SectionLink) && w.FundingFY == beginYear && !qryInspectionWorkItemsIds.Contains((Guid)w.ActivityLink)).ToHashSet();

                    // Replaces any earlier set rather than adding to it, so a repeated call does
                    // not accumulate items.
                    allWorkItems = new HashSet<WorkItem>();
                    //first year of scenario
                    allWorkItems = allWorkItems.Union(projWorkItems).Union(facilityWorkItems).Union(sectionWorkItems).ToHashSet();
                }
            }
        }

        private void InstantiatePrevFYWorkItems()
        {
            if (_scenario.PreviousFYWorkCompleted == true)
            {
                if (_scenario.PreviousFY != null)
                {
                    using (var context = GetNewDisabledProxyCreationImpactContext())
                    {
                        var qryInspectionWorkItemsIds = context.Cost_Activity.Where(c => c.InspectionTypeLink != null).Select(c => c.ID); //Cost_Activity

                        // PreviousFY is a comma-separated list of years; empty entries, such as
                        // from a trailing comma, are dropped, while a non-numeric entry makes
                        // int.Parse throw a FormatException.
                        var years = _scenario.PreviousFY.Split(',').Where(s => s != "").Select(y => int.Parse(y)).ToList();
                        //for this scenario's Org, this Year
                        var includedChildOrganizationIds = GetIncludedChildOrganizationsIds(context);

                        var facilityIds = GetIncludedFacilityIds(context);
                        var sectionIds = GetIncludedSectionIds(context);

                        prevFYWorkItems = new HashSet<WorkItem>();
                        // Each year runs the same three queries as the first-year load; per-year
                        // results are unioned, so an item returned for more than one year is held
                        // once.
                        foreach (var year in years)
                        {
                            var tmpPrevFYWorkItems = new HashSet<WorkItem>();

                            //projects w.MILink=facility, w.FundingFY=year
                            var projWorkItems = context.WorkItems.OfType<ProjectWorkItem>().Where(w => facilityIds.Contains(w.MILink) && w.FundingFY == year).ToHashSet();

                            if (!_usage.HasFlag(ScenarioManagerUsage.Prioritize))
                            {
                                projWorkItems = projWorkItems.Union(context.WorkItems.OfType<ProjectWorkItem>()
                                                        .Where(w => (_scenario.Org_ID == w.MILink || includedChildOrganizationIds.Contains(w.MILink)) && w.FundingFY == year).ToHashSet()).ToHashSet();
                            }
                            var facilityWorkItems = context.WorkItems.OfType<FacilityWorkItem>().Where(w => !(w is ComponentSectionWorkItem) && facilityIds.Contains(w.MILink) && w.FundingFY == year).ToHashSet();
                            var sectionWorkItems = context.WorkItems.OfType<ComponentSectionWorkItem>()
                                .Where(w => w.SectionLink != null && sectionIds.Contains((Guid)w.SectionLink) && w.FundingFY == year &&
                                        !qryInspectionWorkItemsIds.Contains((Guid)w.ActivityLink)).ToHashSet();

                            tmpPrevFYWorkItems = tmpPrevFYWorkItems.Union(projWorkItems).Union(facilityWorkItems).Union(sectionWorkItems).ToHashSet();
                            prevFYWorkItems = prevFYWorkItems.Union(tmpPrevFYWorkItems).ToHashSet();

                        }

                        // With CopyFirstYear the previous-year items join the first-year set;
                        // otherwise allWorkItems becomes the very same instance as
                        // prevFYWorkItems, so changes to one show in the other.
                        if (_scenario.CopyFirstYear == true)
                        {
                            allWorkItems.UnionWith(prevFYWorkItems);
                        }
                        else
                        {
                            allWorkItems = new HashSet<WorkItem>();
                            allWorkItems = prevFYWorkItems;
                        }

                    }
                }
            }
        }
    }
}
