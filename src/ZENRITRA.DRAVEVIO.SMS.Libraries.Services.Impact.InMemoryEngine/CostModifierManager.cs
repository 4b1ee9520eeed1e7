/*
 * Lets assets carry cost modifiers and turns those modifiers into values. A manager snapshots an
 * asset's modifiers when it is built and later restores the ones in force on or after its date. An
 * extension multiplies the multipliers into CalculatedCostModifier. The same static class also
 * rebuilds install-date inspections, one section at a time under a lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    /// <summary>Whether cost modifiers were found for an asset when the scenario was loaded.</summary>
    public enum IsCostModifiedEnum
    {
        Unknown = 0,
        True = 1
    }

    /// <summary>A multiplier and/or an adder on an asset's costs, in force until its end date (open-ended when none).</summary>
    public class CostModifier
    {
        public DateTime? EndDate { get; set; }
        public double CostModifierMultiplier { get; set; }
        public double CostModifierAdder { get; set; }
    }

    /// <summary>An asset (component, section, system, facility, functional area, complex) whose costs modifiers change.</summary>
    public interface IHaveCostModifiers
    {
        ICollection<CostModifier> CostModifiers { get; }
        IsCostModifiedEnum CostModifierStatus { get; set; }
        double CalculatedCostModifier { get; set; }
    }

    /// <summary>
    /// Takes an asset's modifiers when it is created; FindAndProcessFutureModifiers puts back on the asset
    /// those still in force on or after the date, and returns them.
    /// </summary>
    public class CostModifierManager
    {
        private readonly IHaveCostModifiers _owner;
        private readonly DateTime _date;
        private readonly List<CostModifier> _modifiers;

        public CostModifierManager(IHaveCostModifiers owner, DateTime date)
        {
            _owner = owner;
            _date = date;
            // ToList takes a snapshot, so the owner's collection can be emptied after construction
            // and the modifiers to restore are still known.
            _modifiers = owner.CostModifiers.ToList();
        }

        public List<CostModifier> FindAndProcessFutureModifiers()
        {
            // A modifier with no EndDate, or one ending on or after the date, counts as in force.
            // One ending the day before is dropped.
            List<CostModifier> found = _modifiers.Where(m => !m.EndDate.HasValue || m.EndDate.Value >= _date).ToList();
            found.ForEach(m => _owner.CostModifiers.Add(m));
            return found;
        }
    }

    public static class CostModifierExtensions
    {
        /// <summary>The product of the asset's modifier multipliers; 0 when none of its modifiers has one.</summary>
        public static void UpdateCalculatedCostModifiers(this IHaveCostModifiers owner)
        {
            // Multipliers of 0 are skipped, so a modifier with only an adder leaves the product
            // unchanged; adders are never used here. Example: multipliers 1.1, 0 and 0.9 give 1.1
            // × 0.9 = 0.99.
            List<double> multipliers = owner.CostModifiers.Where(m => m.CostModifierMultiplier != 0).Select(m => m.CostModifierMultiplier).ToList();
            owner.CalculatedCostModifier = multipliers.Count == 0 ? 0 : multipliers.Aggregate((total, m) => total * m);
        }

        /// <summary>Drops the section's install-date inspection and creates it again.</summary>
        public static void ClearAllAndReCreateInspectionData(this Component_Section section)
        {
            Inspection_Data initial = section.InitialInspectionData;
            if (initial != null)
                section.InspectionDatas.Remove(initial);
            // Passes false, so the recreated record has no first sample. If another inspection
            // already sits on the install date, that inspection is returned and no new record is
            // made.
            section.CreateInitialInspectionData(false, false);
        }

        public static void ClearAllAndReCreateInspectionData(this System_Component component)
        {
            foreach (Component_Section section in component.Component_Section)
                lock (section) section.ClearAllAndReCreateInspectionData();
        }
    }
}
