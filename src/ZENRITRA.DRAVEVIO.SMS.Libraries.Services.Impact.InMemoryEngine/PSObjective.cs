/*
 * Holds one node of a prioritization scheme's objective tree, with its children in SubObjectives
 * and its parent in ParentObjective, and computes weights over that tree in two passes that must
 * run in order. RefreshNormalizedWeights first sets each child's WeightNormal relative to its
 * siblings, then RefreshOverallWeights multiplies those factors down from a root value into
 * WeightOverall. The collectors walk the tree and append nodes whose OType is "S" or "M" to a
 * caller's ArrayList. The clear methods use the "M" collector to find this node's measures and
 * zero matching scores on work items, choosing items by their section's category.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess; // MeasureType (an entity framework generated class)

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    public class PSObjective
    {
        #region Constructor

        public PSObjective()
        {
            PSAHPScores = new HashSet<PSAHPScore>();
            PSMeasureLabels = new HashSet<PSMeasureLabel>();
            SubObjectives = new HashSet<PSObjective>();
        }

        #endregion

        #region Database Fields

        public System.Guid PSObj_ID { get; set; }
        public Nullable<System.Guid> PS_Link { get; set; }
        public Nullable<System.Guid> Parent_Link { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string OType { get; set; }
        public Nullable<System.Guid> MeasureType_Link { get; set; }
        public string CategoryID { get; set; }
        public Nullable<double> Weight { get; set; }
        public Nullable<double> WeightNormal { get; set; }
        public Nullable<double> WeightOverall { get; set; }
        public Nullable<double> AHPWeight { get; set; }
        public bool UsesAHP { get; set; }

        #endregion

        #region Extended Db Fields

        public virtual PrioritizationScheme PrioritizationScheme { get; set; }
        public virtual ICollection<PSAHPScore> PSAHPScores { get; set; }
        public virtual ICollection<PSMeasureLabel> PSMeasureLabels { get; set; }
        public virtual ICollection<PSObjective> SubObjectives { get; set; }
        public virtual PSObjective ParentObjective { get; set; }
        public virtual MeasureType MeasureType { get; set; }

        #endregion

        #region Functions

        /// <summary>
        /// This method is to be called recursively down the tree to update the normalwgt
        /// second level up
        /// </summary>
        public void RefreshNormalizedWeights()
        {
            double dTotal = 0;
            double dMax = 0;
            if (SubObjectives.Count > 0)
            {
                // Only the types "O", "M", "C" and "S" are handled; any other OType leaves its
                // children and their whole subtrees unnormalized.
                switch (this.OType)
                {
                    case "O":
                    case "M":
                    case "C":
                        dTotal = 0;
                        foreach (PSObjective oSubObjective in this.SubObjectives)
                            dTotal += oSubObjective.Weight ?? 0;
                        // Children become fractions of their summed weights, a null Weight
                        // counting as 0 in the sum: weights 2, 3 and 5 give a total of 10 and
                        // WeightNormal 0.2, 0.3 and 0.5. When the total is 0 nothing is divided
                        // and the recursion stops here, so deeper levels keep their old
                        // WeightNormal.
                        if (dTotal > 0)
                            foreach (PSObjective oSubObjective in this.SubObjectives)
                            {
                                oSubObjective.WeightNormal =
                                    oSubObjective.Weight / dTotal;
                                oSubObjective.RefreshNormalizedWeights();
                            }
                        break;
                    // Split nodes scale by the largest child weight instead of the sum, so the
                    // heaviest child gets 1.0: weights 2 and 4 give 0.5 and 1.0, and the results
                    // need not add up to 1.
                    case "S":
                        dMax = 0;
                        foreach (PSObjective oSubObjective in SubObjectives)
                        {
                            if (oSubObjective.Weight > dMax
                                && oSubObjective.Weight != null)
                            {
                                dMax = (double)oSubObjective.Weight;
                            }
                        }

                        if (dMax > 0)
                        {
                            foreach (PSObjective oSubObjective in SubObjectives)
                            {
                                oSubObjective.WeightNormal = oSubObjective.Weight / dMax;
                                oSubObjective.RefreshNormalizedWeights();
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// This method is to be used to properly set the overall weights
        /// </summary>
        /// <param name="dParentWgt">pass in parent's overall weight</param>
        public void RefreshOverallWeights(double dParentWgt)
        {
            // A node's overall weight is its normalized weight times the parent's overall weight,
            // with a null WeightNormal counting as 0: a parent at 0.5 and WeightNormal 0.4 give
            // 0.2, which is passed on to every child. The root multiplies its own WeightNormal
            // too, so a null there yields 0 for the whole tree.
            WeightOverall = (WeightNormal ?? 0) * dParentWgt;

            if (SubObjectives.Count > 0)
            {
                foreach (PSObjective oObjective in SubObjectives)
                {
                    oObjective.RefreshOverallWeights(WeightOverall.Value);
                }
            }
        }

        /// <summary>
        /// This method will be used to determine measure contribution by splits.
        /// We will not care about percentage amongst children.
        /// We have previously validated that SHPsplits have to be even subobjectives of objectives,
        /// so this recursion does not have to be any deeper.
        /// Will be called on top objective(top-level point is an Objective, with another subobjective of Objective type)
        /// </summary>
        /// <param name="oSplits"></param>
        public void GetSplitsAmongSubobjectives(ArrayList oSplits)
        {
            // Depth-first in SubObjectives order: an "S" node is appended and not descended into,
            // so splits nested under a split are never collected, and entries are appended with no
            // duplicate check.
            foreach (PSObjective oCurrent in this.SubObjectives)
            {
                if (oCurrent.OType == "S")
                    oSplits.Add(oCurrent);
                else
                    oCurrent.GetSplitsAmongSubobjectives(oSplits);
            }
        }

        /// <summary>
        /// This method is to be used to get all Measures among children SCHP splits
        /// </summary>
        /// <param name="oMeasures"></param>
        protected internal void GetMeasuresAmongSubobjectives(ArrayList oMeasures)
        {
            // Same walk for measures: an "M" node is appended and its own children are skipped,
            // while "S" and other nodes are searched through.
            foreach (PSObjective oCurrent in this.SubObjectives)
            {
                if (oCurrent.OType == "M")
                    oMeasures.Add(oCurrent);
                else
                    oCurrent.GetMeasuresAmongSubobjectives(oMeasures);
            }
        }


        public void ClearWIMeasuresbySplit(
            List<ComponentSectionWorkItem> workItems,
            HashSet<KeyValuePair<Guid, string>> cats)
        {
            // Applies to every node except the one named "Otherwise", which
            // ClearWIMeasuresforOtherwise handles; the name is compared exactly, case included.
            if (this.Name != "Otherwise")
            {
                KeyValuePair<Guid, string> kvp_Cat;
                ArrayList oMeasures = new ArrayList();
                this.GetMeasuresAmongSubobjectives(oMeasures);

                foreach (var workItem in workItems)
                {
                    if (workItem.Component_Section != null)
                    {
                        // A linear scan of cats for the section's ID; the first matching pair
                        // wins, and with none FirstOrDefault returns the default pair.
                        kvp_Cat = (from c in cats
                                   where c.Key == workItem.Component_Section.ID
                                   select c).FirstOrDefault();

                        // Scores are cleared only when the section has a category and it differs
                        // from this node's CategoryID; items with no category entry keep their
                        // points.
                        if (!kvp_Cat.Equals(default(KeyValuePair<Guid, string>)) &&
                            kvp_Cat.Value != this.CategoryID)
                        {
                            // Every score whose ObjectiveLink equals this measure's PSObj_ID gets
                            // PointValue 0; ToList collects the matches first so ForEach can run
                            // over them.
                            foreach (PSObjective oMeasure in oMeasures)
                            {
                                (from wis in workItem.WorkItemScores
                                 where wis.ObjectiveLink == oMeasure.PSObj_ID
                                 select wis).ToList().ForEach(s => s.PointValue = 0);
                            }
                        }
                    }
                }
            }
        }

        public void ClearWIMeasuresforOtherwise(
            string sCatID,
            List<ComponentSectionWorkItem> workItems,
            HashSet<KeyValuePair<Guid, string>> cats)
        {

            if (this.Name == "Otherwise")
            {
                KeyValuePair<Guid, string> kvp_Cat;
                ArrayList oMeasures = new ArrayList();
                this.GetMeasuresAmongSubobjectives(oMeasures);

                foreach (var workItem in workItems)
                {
                    if (workItem.Component_Section != null)
                    {
                        kvp_Cat = (from c in cats
                                   where c.Key == workItem.Component_Section.ID
                                   select c).FirstOrDefault();
                        // The opposite test from ClearWIMeasuresbySplit: a work item's scores are
                        // cleared when its category equals the given sCatID, not when it differs
                        // from this node's CategoryID, and sections without a category are
                        // skipped.
                        if (!kvp_Cat.Equals(default(KeyValuePair<Guid, string>)) &&
                               sCatID == kvp_Cat.Value)
                        {
                            foreach (PSObjective oMeasure in oMeasures)
                            {
                                (from wis in workItem.WorkItemScores
                                 where wis.ObjectiveLink == oMeasure.PSObj_ID
                                 select wis).ToList().ForEach(s => s.PointValue = 0);
                            }
                        }
                    }
                }
            }
        }

        #endregion

    }
}
