/*
 * Models one section of a system component: its quantity, install year, condition values with
 * their projections, deterioration parameters, inspections and work items. The inspection helpers
 * find the install-date record, the latest record on or before a date, or the latest one carrying
 * a paint rating. CreateInitialInspectionData builds the install-date record with a perfect score
 * of 100. The display helpers join name, material category and component type, leaving out any
 * part that is exactly "N/A". AddWorkItem registers each new item on the section and on the owning
 * facility.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class Component_Section : IHavePerformanceRecords, IHaveCostModifiers
    {
        public ICollection<CostModifier> CostModifiers { get; } = new HashSet<CostModifier>();
        public IsCostModifiedEnum CostModifierStatus { get; set; }
        public double CalculatedCostModifier { get; set; }

        private HashSet<Performance_Record> _performanceRecords = new HashSet<Performance_Record>();
        private HashSet<ComponentSectionWorkItem> _componentSectionWorkItem = new HashSet<ComponentSectionWorkItem>();

        /// <summary>
        /// Creates empty collections so the lookup and add methods below can enumerate and append
        /// without null checks.
        /// </summary>
        public Component_Section()
        {
            this.InspectionDatas = new HashSet<Inspection_Data>();
            this.ComponentSectionWorkItems = new HashSet<ComponentSectionWorkItem>();
            this.ScenarioWorkItems = new HashSet<ScenarioWorkItem>();
            this.SectionDetails = new HashSet<SectionDetail>();
        }

        public System.Guid ID { get; set; }
        public System.Guid SEC_SYS_COMP_ID { get; set; }
        public Nullable<int> SEC_CMC_LINK { get; set; }
        public Nullable<double> Quantity { get; set; }
        public Nullable<int> YearBuilt { get; set; }
        public Nullable<int> YearPainted { get; set; }
        public string Name { get; set; }
        public bool Painted { get; set; }
        public string DateSource { get; set; }
        public Nullable<System.Guid> SEC_STANDARD { get; set; }
        public Nullable<System.Guid> SEC_FunctionalArea_ID { get; set; }
        public string BudgetLink { get; set; }
        public string Comments { get; set; }
        public Nullable<short> PaintType { get; set; }
        public Nullable<double> RemainingServiceLife { get; set; }
        public Nullable<double> PaintRSL { get; set; }
        public Nullable<double> CI { get; set; }
        public Nullable<double> CCI { get; set; }
        public Nullable<double> ReplacementCost { get; set; }
        public Nullable<double> PaintCost { get; set; }
        public string QuantitySource { get; set; }
        public string TypeSource { get; set; }
        public Nullable<double> ProjectedCI { get; set; }
        public Nullable<double> ProjectedCCI { get; set; }
        public Nullable<double> NextYearCI { get; set; }
        public Nullable<double> NextYearCCI { get; set; }
        public Nullable<double> A { get; set; }
        public Nullable<double> Alpha { get; set; }
        public Nullable<double> Beta { get; set; }
        public Nullable<double> PaintA { get; set; }
        public Nullable<double> PaintAlpha { get; set; }
        public Nullable<double> PaintBeta { get; set; }
        public string SEC_Alternate_ID { get; set; }
        public string SEC_Alternate_ID_Source { get; set; }
        public string RoofSectionID { get; set; }
        public Nullable<int> SEC_CALCPRVYEAR { get; set; }

        public virtual System_Component System_Component { get; set; }
        public virtual ICollection<Inspection_Data> InspectionDatas { get; set; }
        public virtual ICollection<ComponentSectionWorkItem> ComponentSectionWorkItems { get; set; }
        public virtual FunctionalArea Functional_Area { get; set; }
        public virtual RO_CMC RO_CMC { get; set; }
        public virtual Standard Standard { get; set; }
        public virtual ICollection<ScenarioWorkItem> ScenarioWorkItems { get; set; }
        public virtual ICollection<SectionDetail> SectionDetails { get; set; }

        /// <summary>
        /// Returns the same set for the object's lifetime. ClearPerformanceRecords empties it in
        /// place rather than replacing it, so callers holding the reference see the change.
        /// </summary>
        public HashSet<Performance_Record> PerformanceRecords
        {
            get { return _performanceRecords; }
        }

        public System_Component Component 
        {
            get { return this.System_Component; }      
        }

        /// <summary>
        /// A section has no child nodes in the record tree, so the recursive query is just its own
        /// set.
        /// </summary>
        public IEnumerable<Performance_Record> GetPerformanceRecordsRecursive()
        {
            return PerformanceRecords;
        }


        public void ClearPerformanceRecords()
        {
            PerformanceRecords.Clear();
        }


        /// <summary>
        /// Builds a fresh section under the given component and CMC, with a new random ID on every
        /// call. The name "N/A" makes DisplayName leave the name out of the label.
        /// </summary>
        protected internal Component_Section(System_Component Component, RO_CMC CMC) : this()
        {
            this.ID = Guid.NewGuid();

            this.System_Component = Component;
            this.Name = "N/A";
            this.RO_CMC = CMC;
            this.Painted = false;
            this.Painted = false;
        }

        /// <summary>
        /// Joins, with single spaces and in the order name, material category, type, each part that
        /// is not exactly "N/A". When all three are "N/A" the result is "N/A N/A". Example: Name
        /// "N/A", MaterialCategory "Steel" and type "Door" give "Steel Door". The checks are exact
        /// string comparisons, so a null part counts as present and adds an empty string next to a
        /// space.
        /// </summary>
        public static string DisplayName(string Name, string MaterialCategory, string ComponentType, bool UseUniformat, int AlternateNameRule, string AlternateComponent)
        {
            if (UseUniformat)
            {
                // The type text comes from RO_CMC.GetUIIComponentTypeDescription.
                // AlternateNameRule is cast to RO_CMC.UII_AltDesc and, with AlternateComponent,
                // decides the wording. In this branch only the returned text, not ComponentType,
                // is tested against "N/A".
                string UIIComponentType = RO_CMC.GetUIIComponentTypeDescription(ComponentType, (RO_CMC.UII_AltDesc)AlternateNameRule, AlternateComponent);

                if (Name != "N/A")
                {
                    if (MaterialCategory != "N/A")
                    {
                        if (UIIComponentType != "N/A")
                        {
                            return Name + " " + MaterialCategory + " " + UIIComponentType;
                        }
                        else
                        {
                            return Name + " " + MaterialCategory;
                        }
                    }
                    else
                    {
                        if (UIIComponentType != "N/A")
                        {
                            return Name + " " + UIIComponentType;
                        }
                        else
                        {
                            return Name;
                        }
                    }
                }
                else
                {
                    if (MaterialCategory != "N/A")
                    {
                        if (UIIComponentType != "N/A")
                        {
                            return MaterialCategory + " " + UIIComponentType;
                        }
                        else
                        {
                            return MaterialCategory;
                        }
                    }
                    else
                    {
                        if (UIIComponentType != "N/A")
                        {
                            return UIIComponentType;
                        }
                        else
                        {
                            return "N/A N/A";
                        }
                    }
                }
            }
            else
            {
                if (Name != "N/A")
                {
                    if (MaterialCategory != "N/A")
                    {
                        if (ComponentType != "N/A")
                        {
                            return Name + " " + MaterialCategory + " " + ComponentType;
                        }
                        else
                        {
                            return Name + " " + MaterialCategory;
                        }
                    }
                    else
                    {
                        if (ComponentType != "N/A")
                        {
                            return Name + " " + ComponentType;
                        }
                        else
                        {
                            return Name;
                        }
                    }
                }
                else
                {
                    if (MaterialCategory != "N/A")
                    {
                        if (ComponentType != "N/A")
                        {
                            return MaterialCategory + " " + ComponentType;
                        }
                        else
                        {
                            return MaterialCategory;
                        }
                    }
                    else
                    {
                        if (ComponentType != "N/A")
                        {
                            return ComponentType;
                        }
                        else
                        {
                            return "N/A N/A";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Needs RO_CMC and its material category, component type and component to be loaded, or
        /// this throws NullReferenceException. A null UII_AlternateDescription is passed on as rule
        /// 0.
        /// </summary>
        public string DisplayLabel(bool useUniformat)
        {
            return DisplayName(this.Name, this.RO_CMC.RO_Material_Category.MAT_CAT_DESC, this.RO_CMC.RO_Component_Type.COMP_TYPE_DESC, useUniformat, this.RO_CMC.UII_AlternateDescription ?? 0, this.RO_CMC.RO_Component.COMP_DESC);
        }


        /// <summary>
        /// Returns the first inspection marked with the InstallDate source, as
        /// CreateInitialInspectionData marks it, or null when none is marked. If several are
        /// marked, which one comes first depends on the collection's enumeration order.
        /// </summary>
        public Inspection_Data InitialInspectionData
        {
            get
            {
                foreach (Inspection_Data id in this.InspectionDatas)
                {
                    if (id.InspectionSource == Inspection_Data.Sources.InstallDate)
                    {
                        return id;
                    }
                }

                return null;
            }
        }

        public RSL_Record DesignLife { get; set; }
        public Managers.LookupItem<int> CiFamily { get; set; }
        /// <summary>
        /// Returns the inspection with the latest date on or before currentDate, which defaults to
        /// the local current time; undated inspections are skipped. The result is null both when
        /// there are no inspections and when every one is undated or later than currentDate.
        /// </summary>
        public Inspection_Data LatestInspectionData(DateTime? currentDate = null)
        {
            if (this.InspectionDatas.Count == 0)
            {
                return null;
            }

            if (!currentDate.HasValue)
            {
                currentDate = DateTime.Now;
            }

            return this.InspectionDatas.Where(id => id.InspectionDate != null && id.InspectionDate <= currentDate)
                .OrderByDescending(i => i.InspectionDate).FirstOrDefault();
        }

        /// <summary>
        /// Returns null when LatestInspectionData finds nothing, or when its pick has the same date
        /// as the install-date inspection, so the install record alone never counts as a paint
        /// inspection. A CCI() of -1 marks an inspection without a paint rating. In that case, if
        /// there is more than one inspection, the latest rated one on or before the date is taken
        /// instead.
        /// </summary>
        public Inspection_Data LatestPaintInspectionData(DateTime? currentDate = null)
        {
            Inspection_Data retVal = this.LatestInspectionData(currentDate);

            if (retVal == null || retVal.InspectionDate == InitialInspectionData?.InspectionDate)
            {
                retVal = null;
                return retVal;
            }

            if (retVal.CCI() == -1)
            {
                if (this.InspectionDatas.Count > 1)
                {
                    // DefaultIfEmpty turns an empty match into a single null, so Aggregate returns
                    // null instead of throwing. When two dates are equal, the inspection
                    // enumerated first is kept.
                    retVal = this.InspectionDatas
                        .Where(insp => insp.CCI() != -1
                            && insp.InspectionDate != null && insp.InspectionDate <= (currentDate ?? DateTime.Now))
                        .DefaultIfEmpty().Aggregate((insp, inspX) => inspX.InspectionDate > insp.InspectionDate ? inspX : insp);
                }
                else
                {
                    retVal = null;
                }
            }

            return retVal;
        }


        /// <summary>
        /// Looks for an inspection whose date equals InspDate exactly, time of day included, so
        /// repeated calls for the same date never add a second record. Only when none matches does
        /// it create, store and return a new one.
        /// </summary>
        public Inspection_Data AddInspectionData(DateTime InspDate, bool bAddFirstSample = true)
        {
            Inspection_Data retVal = null;

            foreach (Inspection_Data id in this.InspectionDatas)
            {
                if (id.InspectionDate == InspDate)
                {
                    return id;
                }
            }

            retVal = new Inspection_Data(this, InspDate, bAddFirstSample);
            this.InspectionDatas.Add(retVal);
            return retVal;
        }

        /// <summary>
        /// Adds the new item to this section and to the FacilityWorkItems of the facility reached
        /// through Component.System, so facility-level year filters such as
        /// Facility.RemoveWorkItemsAndScoresByYear see it. The component, its system and the
        /// facility must all be set.
        /// </summary>
        public ComponentSectionWorkItem AddWorkItem(int FY, Guid costActivityId)
        {
            ComponentSectionWorkItem newWI = new ComponentSectionWorkItem(this, costActivityId, FY);

            this.ComponentSectionWorkItems.Add(newWI);
            this.Component.System.Facility.FacilityWorkItems.Add(newWI);
            return newWI;
        }

        /// <summary>
        /// Builds the install-date inspection on 1 January of YearBuilt, with CI 100 set on both
        /// the inspection and the section, plus CCI 100 when the section is painted. Example: with
        /// YearBuilt 0 and the facility's YearConstructed set, YearBuilt takes that year and the
        /// inspection falls on 1 January of it.
        /// </summary>
        public Inspection_Data CreateInitialInspectionData(bool bAddFirstSample = true, bool bSuppressLiveRollup = false)
        {
            Inspection_Data retVal = null;

            // A missing or zero YearBuilt falls back to the facility's YearConstructed, which is
            // written back to the section. When neither is present the method throws before
            // InspectionDatas is touched.
            if (this.YearBuilt.GetValueOrDefault() == 0)
            {
                if (!this.System_Component.Building_System.Facility.YearConstructed.HasValue)
                {
                    throw new Exception("Unable to create an initial inspection for the current section. " + Environment.NewLine + "The year in which the section was installed has not been provided.");
                }
                this.YearBuilt = this.System_Component.Building_System.Facility.YearConstructed.Value;
            }

            // The DateTime constructor throws ArgumentOutOfRangeException for years outside 1 to
            // 9999.
            DateTime date = new DateTime(this.YearBuilt.Value, 1, 1);

            // An inspection already on that date is returned as it is: it is not marked
            // InstallDate and not given CI 100.
            foreach (Inspection_Data id in this.InspectionDatas)
            {
                if (id.InspectionDate == date)
                {
                    return id;
                }
            }

            retVal = new Inspection_Data(this, date, bAddFirstSample);
            if (bAddFirstSample)
            {
                // Relies on the Inspection_Data constructor having added at least one sample when
                // bAddFirstSample is true, because First throws on an empty collection.
                retVal.Samples.First().ComponentRating = 100;
            }
            retVal.InspectionSource = Inspection_Data.Sources.InstallDate;
            retVal.Comments = "Original Inspection";
            // CI is written to the inspection and copied to the section. CCI is set only for
            // painted sections, so an unpainted section keeps its current CCI.
            retVal.SetCI(100, date);
            this.CI = 100;
            if (this.Painted)
            {
                retVal.SetCCI(100, date);
                this.CCI = 100;
            }
            this.InspectionDatas.Add(retVal);
            return retVal;
        }



    }
}
