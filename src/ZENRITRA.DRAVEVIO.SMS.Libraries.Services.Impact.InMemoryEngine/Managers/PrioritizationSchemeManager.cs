/*
 * Scores one fiscal year's work items of a prioritizable unit against its site's prioritization
 * scheme. PrioritizeWorkItems runs a fixed pipeline: recompute the objective tree's weights, strip
 * this year's old score records, and give each component-section work item a zero-point record per
 * measure. It then sets points by matching measure labels to MasterBuilding3 rows with dynamic
 * LINQ, lets split objectives clear measures by category, and finally totals every work item and
 * refreshes building and project scores. The private steps share the scheme, unit, year and
 * measure list held in fields that PrioritizeWorkItems sets first.
 */
using ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine.Modules;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Runtime.CompilerServices;
using System.Linq.Dynamic.Core;
using System.Reflection;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine.Managers
{
    public class PrioritizationSchemeManager
    {
        /// <summary>
        /// Handlers get a progress message and a completion fraction from 0 to 1. Most steps report
        /// 0 first and then i/n as they loop.
        /// </summary>
        public delegate void StatusChangeEventHandler(string Message, double Percentage);
        public event StatusChangeEventHandler StatusChange;

        private LookupDataManager _lookupManager;

        public PrioritizationSchemeManager(LookupDataManager lookupManager)
        {
            _lookupManager = lookupManager;
        }

        /// <summary>
        /// Per-run state, set by PrioritizeWorkItems and read by every private step, so those steps
        /// only work after it has been called.
        /// </summary>
        PrioritizationScheme m_psPrioritizationScheme;
        IPrioritizable m_prioritizationUnit;
        int m_nFiscalYear;
        System.Collections.ArrayList m_Measures;

        /// <summary>
        /// Throws when the site's organization has no prioritization scheme, and nothing is scored
        /// in that case.
        /// </summary>
        public void PrioritizeWorkItems(IPrioritizable prioritizationUnit, int fiscalYear, DateTime currentDate)
        {
            m_prioritizationUnit = prioritizationUnit;

            if (m_prioritizationUnit.Site.Organization_Building.PrioritizationScheme != null)
            {
                // One snapshot of MasterBuilding3 rows as of currentDate is shared by the points
                // step and the split step, so both query the same rows.
                var masterBuilding3s = WorkQueryLists.GetMasterBuilding3(m_prioritizationUnit.Site, currentDate).ToHashSet();
                
                m_psPrioritizationScheme = m_prioritizationUnit.Site.Organization_Building.PrioritizationScheme;

                m_nFiscalYear = fiscalYear;
                // Weights must be refreshed before CreateWorkItemScoreRecords, because it copies
                // each objective's WeightOverall into the new records.
                RefreshNormalizedWeights();
                RefreshOverallWeights();
                ClearCurrentWorkScores();
                m_Measures = m_psPrioritizationScheme.Measures;

                // Only component-section items funded in the run's year get new records and
                // points.
                List<ComponentSectionWorkItem> workItems = m_prioritizationUnit.AllWorkItems.OfType<ComponentSectionWorkItem>().Where(w => w.FundingFY == m_nFiscalYear).ToList();

                // Records must exist before the next two steps, which only update score records
                // already attached to the work items.
                CreateWorkItemScoreRecords(workItems);
                CalcWorkItemScoreValues(workItems, masterBuilding3s);
                ApplySplitLogic(workItems, masterBuilding3s);
                // Totals are rebuilt for every work item of the unit. Items of other years sum
                // their untouched records, and this year's items that are not component-section
                // items were cleared and so total 0.
                UpdateWorkItemScores(m_prioritizationUnit.AllWorkItems.ToList());
                UpdateBuildingWorkItemScores();
                UpdateProjectScores();
            }
            else
            {
                throw new Exception("Cannot prioritize because the Site's prioritization scheme is not set.");
            }
        }

        void UpdateWorkItemScores(List<WorkItem> workitems)
        {
            foreach (WorkItem workItem in workitems)
            {
                // Example: records with points 3 and 5 and weights 0.2 and 0.1 give 0.6 + 0.5 =
                // 1.1. An item with no records gets 0.
                workItem.Score = workItem.WorkItemScores.Select(wis => wis.PointValue * wis.WeightValue).Sum();
            }
        }

        void RefreshNormalizedWeights()
        {
            if (StatusChange != null)
                StatusChange("Refreshing normalized weights.", 0.0);

            // The root's normal weight is pinned to 1 before the objective tree recomputes its
            // normalized weights.
            m_psPrioritizationScheme.MainObjective.WeightNormal = 1;
            m_psPrioritizationScheme.MainObjective.RefreshNormalizedWeights();
        }

        void RefreshOverallWeights()
        {
            if (StatusChange != null)
                StatusChange("Refreshing overall weights.", 0.0);

            // The root's overall weight is pinned to 1 and passed in as the starting value for the
            // tree's overall weights.
            m_psPrioritizationScheme.MainObjective.WeightOverall = 1;
            m_psPrioritizationScheme.MainObjective.RefreshOverallWeights((double)m_psPrioritizationScheme.MainObjective.WeightOverall);
        }

        void ClearCurrentWorkScores()
        {
            // make sure these are null
            foreach (WorkItem workItem in m_prioritizationUnit.AllWorkItems.Where(w1 => w1.FundingFY == m_nFiscalYear).ToList())
            {
                // ToList copies the collection so the back-reference can be cleared while
                // iterating. Each removed score stops pointing at the work item before the
                // collection is emptied.
                foreach (var score in workItem.WorkItemScores.ToList())
                {
                    score.WorkItem = null;
                }
                workItem.WorkItemScores.Clear();
            }
        }

        void CalcWorkItemScoreValues(List<ComponentSectionWorkItem> workItems, HashSet<MasterBuilding3> masterBuilding3s)
        {
            if (StatusChange != null)
                StatusChange("Calculating work item scores.", 0.0);

            int i = 0;

            // With no measures or no work items, no query runs and every point value stays 0.
            if (m_Measures.Count > 0 && workItems.Count > 0)
            {
                foreach (PSObjective oObjective in m_Measures)
                {

                    if (StatusChange != null)
                        StatusChange("Calculating work item scores for Measure: " + oObjective.Name, (double)i / m_Measures.Count);

                    foreach (PSMeasureLabel oLabel in oObjective.PSMeasureLabels)
                    {
                        // String comparison for String and Guid data types, and between comparison for int and double data types
                        String whereClause = String.Empty;
                        // Only string and Guid measures use a query parameter; numeric values are
                        // written into the clause text.
                        object[] values = new object[0];

                        whereClause += " (";
                        // Data type code S compares KeyField to LinkMin as a string. Code G parses
                        // LinkMin with Guid.Parse, which throws FormatException for a LinkMin that
                        // is not a Guid.
                        if (oObjective.MeasureType.MeasureDataType.DataTypeCode == "S")
                        {
                            whereClause += oObjective.MeasureType.KeyField + " =@0";
                            values = new object[] { oLabel.LinkMin };
                        }
                        else if (oObjective.MeasureType.MeasureDataType.DataTypeCode == "G")
                        {
                            whereClause += oObjective.MeasureType.KeyField + " =@0";
                            values = new object[] { Guid.Parse(oLabel.LinkMin) };
                        }
                        else
                            if (_lookupManager.Intervals.Where(x => x.IntervalType == oObjective.MeasureType.IntervalLink).ToList().Count > 0)
                                whereClause += oObjective.MeasureType.KeyField + ">=" + Convert.ToDouble(oLabel.LinkMin).ToString(System.Globalization.CultureInfo.InvariantCulture) + " AND " + oObjective.MeasureType.KeyField + "<=" + Convert.ToDouble(oLabel.LinkMax).ToString(System.Globalization.CultureInfo.InvariantCulture);
                            else
                                whereClause += oObjective.MeasureType.KeyField + "=" + Convert.ToDouble(oLabel.LinkMin).ToString(System.Globalization.CultureInfo.InvariantCulture);
                        // The clause is limited to the run's year, as in (K =@0) AND (FiscalYear =
                        // N). Matching rows are reduced to their distinct section work items, and
                        // each of their records for this objective takes the label's PointValue
                        // through Convert.ToInt32. When labels overlap, the later label's points
                        // win.
                        whereClause += ") AND (FiscalYear = " + m_nFiscalYear + ")";

                        // find all the work items that meet the criteria for the measure
                        masterBuilding3s.AsQueryable().Where(whereClause, values).Select(m => m.SectionWorkItem).Distinct().ToList().SelectMany(w => w.WorkItemScores).Where(wis => wis.ObjectiveLink == oObjective.PSObj_ID).ToList().ForEach(s => s.PointValue = Convert.ToInt32(oLabel.PointValue));
                    }

                    i++;

                    if (StatusChange != null)
                        StatusChange("Calculating work item scores for Measure: " + oObjective.Name, (double)i / m_Measures.Count);
                }
            }
        }

        /// <summary>
        /// Builds one record per work item per measure, with 0 points and the objective's
        /// WeightOverall at this moment. For example, 10 work items and 4 measures give 40 records.
        /// </summary>
        void CreateWorkItemScoreRecords(List<ComponentSectionWorkItem> workItems)
        {
            if (StatusChange != null)
                StatusChange("Creating work item score records.", 0.0);

            int i = 0;
            foreach (ComponentSectionWorkItem workItem in workItems)
            {
                foreach (PSObjective objective in m_Measures)
                {
                    WorkItemScore score = new WorkItemScore();
                    score.WI_Score_ID = Guid.NewGuid();
                    // The record is linked both by object reference and by the WILink key.
                    score.WorkItem = workItem;
                    score.WILink = workItem.WorkItemID;
                    score.ObjectiveLink = objective.PSObj_ID;
                    score.MTLink = objective.MeasureType.MT_ID;
                    score.PointValue = 0.0;
                    score.WeightValue = objective.WeightOverall;
                    workItem.WorkItemScores.Add(score);
                }

                i++;

                if (StatusChange != null)
                    StatusChange("Creating work item score records.", (double)i / workItems.Count);
            }
        }

        /// <summary>
        /// Sets this year's facility-level work items, meaning those that are not component-section
        /// items, to a score of 0 after UpdateWorkItemScores has run.
        /// </summary>
        void UpdateBuildingWorkItemScores()
        {
            if (StatusChange != null)
                StatusChange("Updating building work item scores.", 0.0);

            // initialize building work items to zero
            m_prioritizationUnit.AllWorkItems.OfType<FacilityWorkItem>().Where(w => w.FundingFY == m_nFiscalYear && !(w is ComponentSectionWorkItem)).ToList().ForEach(fwi => fwi.Score = 0);
        }

        /// <summary>
        /// Runs last, after all work item scores are final, and calls UpdateProjectScore on each of
        /// this year's projects.
        /// </summary>
        void UpdateProjectScores()
        {
            if (StatusChange != null)
                StatusChange("Updating project scores.", 0.0);

            foreach (ProjectWorkItem pwi in m_prioritizationUnit.AllWorkItems.OfType<ProjectWorkItem>().Where(p => p.FundingFY == m_nFiscalYear).ToList())
            {
                pwi.UpdateProjectScore();
            }
        }

        /// <summary>
        /// For each split objective with a measure type, collects the distinct (SEC_ID, key value
        /// as text) pairs of this year's MasterBuilding3 rows. Every sub-objective not named
        /// exactly Otherwise clears work item measures by those pairs. The Otherwise sub-objective
        /// then clears once for each sibling's CategoryID. Splits with no measure type only advance
        /// progress.
        /// </summary>
        void ApplySplitLogic(List<ComponentSectionWorkItem> workItems, HashSet<MasterBuilding3> masterBuilding3s)
        {
            PSObjective oOtherwise = null;
            if (StatusChange != null)
                StatusChange("Calculating scores for splits.", 0.0);

            int i = 0;
            ArrayList Splits = m_psPrioritizationScheme.Splits;

            if (workItems.Count > 0)
            {
                foreach (PSObjective myObjective in Splits)
                {
                    MeasureType measureType = myObjective.MeasureType;
                    if (measureType != null)
                    {
                        // KeyField names a MasterBuilding3 property that is read by reflection. A
                        // name that matches no public property leaves keyField null, and the
                        // GetValue call below then throws.
                        System.Reflection.PropertyInfo keyField = typeof(MasterBuilding3).GetProperty(measureType.KeyField);

                        HashSet<KeyValuePair<Guid, string>> cats = new HashSet<KeyValuePair<Guid, string>>();
                        // Rows without a SEC_ID or with a null key value are skipped, and the set
                        // keeps each (section, value) pair once.
                        masterBuilding3s.Where(m => m.FiscalYear == m_nFiscalYear && keyField.GetValue(m) != null && m.SEC_ID.HasValue).ToList().ForEach(mb => cats.Add(new KeyValuePair<Guid, string>((Guid)mb.SEC_ID, keyField.GetValue(mb).ToString())));
                        cats = cats.Distinct().ToHashSet();

                        // Reset for each split so that an Otherwise found under an earlier split
                        // is never reused.
                        oOtherwise = null;
                        foreach (PSObjective subObjective in myObjective.SubObjectives)
                        {
                            if (subObjective.Name != "Otherwise")
                                subObjective.ClearWIMeasuresbySplit(workItems, cats);
                            else
                                oOtherwise = subObjective;
                        }
                        // Otherwise is handled only after every sibling has been seen, so it can
                        // be given each sibling's CategoryID. A split without an Otherwise
                        // sub-objective skips this pass.
                        if (oOtherwise != null)
                        {
                            foreach (PSObjective subObjective in myObjective.SubObjectives)
                            {
                                if (subObjective.Name != "Otherwise")
                                    oOtherwise.ClearWIMeasuresforOtherwise(subObjective.CategoryID, workItems, cats);
                            }
                        }
                    }

                    i++;

                    if (StatusChange != null)
                        StatusChange("Calculating scores for splits.", (double)i / Splits.Count);
                }
            }
        }
    }
}
