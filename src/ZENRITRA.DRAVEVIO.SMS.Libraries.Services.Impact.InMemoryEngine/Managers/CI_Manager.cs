/*
 * Rolls condition metrics up an organization tree and stores each result as a performance record
 * stamped with the fiscal year of the run date. Within a complex, work runs bottom-up. Each
 * inspected section has its decay curve, projected CI and remaining life refitted. Components,
 * systems and buildings then take replacement-cost-weighted means of the level below, and
 * functional areas weight section CI by cost and assessments by area size. The complex, site and
 * organization average their children's building metrics. Each step reads what the previous one
 * wrote, so this order must hold. PercentComplete and StatusMsg are instance state shared by every
 * rollup on this manager.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using System.Linq;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine.Entities;


namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine.Managers
{
	public class CI_Manager
	{
		private LookupDataManager _lookupManager;
		private ConfigurationManager _configManager;
		private DateTime _currentDate;
		#region Attributes

		private int m_iCY = 0;
		private double m_dPercentComp = 0;

		#endregion

		#region ENUMS

		private const int PaintTermination = 40;
		private const int vbNull = 1;

		#endregion

		/// <summary>
		/// Percentage is a fraction from 0 to 1; an empty Message reports progress only.
		/// </summary>
		public delegate void StatusChangeEventHandler(string Message, double Percentage);
		public event StatusChangeEventHandler StatusChange;
		public int FiscalYear { get; set; }
		#region Constructors

		private string m_StatusMsg = "";

		#endregion

		#region Public Methods

		private string GetElapsedTimeString(TimeSpan ts)
		{
			return
				String.Format("{0:00}:{1:00}:{2:00}.{3:00}",
					ts.Hours, ts.Minutes, ts.Seconds,
					ts.Milliseconds / 10);
		}

		public CI_Manager(LookupDataManager lookupManager, ConfigurationManager configManager, DateTime? currentDate = null)
		{
			_lookupManager = lookupManager;
			_configManager = configManager;
			// The run date sets the fiscal year stamped on every record and is the as-of date for
			// every latest-inspection lookup.
			_currentDate = (currentDate == null) ? DateTime.Now : currentDate.Value;
			this.FiscalYear = _configManager.FiscalYear(_currentDate);
		}

		public void PerformRollup(OrganizationHeirarchy organizationHeirarchy, bool has_roofer_license = false)
		{

			PerformOrganizationRollup(organizationHeirarchy);


		}

		public void RollupSections(OrganizationHeirarchy organizationHeirarchy, bool has_roofer_license = false)
		{
			// Only sections with latest inspection data for the run date are refitted, in
			// parallel, each task updating its own section.
			Parallel.ForEach(organizationHeirarchy.AllSections.Where(s => s.LatestInspectionData(_currentDate) != null), cs =>
			{
				RecalculateSectionCurvesRSLAndConditionIndexes(cs, _currentDate, _configManager.BetaShiftFactor);
				UpdateSectionPerformanceRecords(cs);
			});

		}

		private void UpdateSectionPerformanceRecords(Component_Section section)
		{

			this.UpdatePerformanceRecord(section, (double)section.ProjectedCI, "CI");
			// A negative remaining life is recorded as 0.
			this.UpdatePerformanceRecord(section, (double)((section.RemainingServiceLife.Value >= 0) ? section.RemainingServiceLife.Value : 0), "RSL");
		}

		/// <summary>
		/// Organizations and sites roll up all their children in parallel first. They average the
		/// children's building metrics only after Parallel.ForEach returns, so each child's figures
		/// are final before the parent reads them. When has_roofer_license is true nothing runs;
		/// child organizations are recursed with the default of false.
		/// </summary>
		public void PerformOrganizationRollup(OrganizationHeirarchy organizationHeirarchy, bool has_roofer_license = false)
		{
			this.CurrentYear = _currentDate.Year;

			if (!has_roofer_license)
			{
				if (organizationHeirarchy is Organization)
				{
					//org
					Parallel.ForEach(organizationHeirarchy.ChildOrganizationHierarchies, childOrganizaton =>
					{
						PerformOrganizationRollup(childOrganizaton);
					});

					RollupOrganization(organizationHeirarchy);
				}
				else if (organizationHeirarchy is Site)
				{
					//site
					Parallel.ForEach(((Site)organizationHeirarchy).Complexes, complex =>
					{
						PerformOrganizationRollup(complex, has_roofer_license);
					});

					RollupOrganization(organizationHeirarchy);
				}
				else if (organizationHeirarchy is Complex)
				{
					PercentComplete = 0;
					StatusMsg = "Rolling Up Indexes for: " + organizationHeirarchy.ORG_NAME + " / (organization name would go here)";

					if (StatusChange != null)
					{ StatusChange(StatusMsg, PercentComplete); }

					var complx = ((Complex)organizationHeirarchy);

					// Components read section ProjectedCI, systems read component totals,
					// buildings read system totals and functional-area FI, and the complex reads
					// facility metrics, so these calls cannot be reordered.
					RollupSections(complx);
					RollupComplexComponents(complx);
					RollupComplexSystems(complx);
					RollupComplexFunctionalAreas(complx);
					RollupComplexBuildings(complx);
					RollupComplex((Complex)organizationHeirarchy);

					if (StatusChange != null)
					{ StatusChange("", 1); }
				}
			}
		}

		#endregion


		private void RollupOrganization(OrganizationHeirarchy organizationHeirarchy)
		{
			UpdateOrgBldgMetrics(organizationHeirarchy);
			UpdateOrgMetrics(organizationHeirarchy);
		}

		private void RollupComplex(Complex complex)
		{
			UpdateComplexBldgMetrics(complex);
			UpdateOrgMetrics(complex);



		}

		private void UpdateComplexBldgMetrics(Complex org)
		{
			// A facility counts only if at least one of its sections has latest inspection data;
			// uninspected buildings add neither cost nor index.
			var inspectedFacilities = org.Facilities.Where(f => f.AllSections.Where(s => s.LatestInspectionData(_currentDate) != null).FirstOrDefault() != null);
			Organization_Building Org_Bldg = org.Organization_Building;
			Org_Bldg.Bldg_NONEMPTY_PRV = inspectedFacilities.Sum(f =>
			{
				if (f.Replacement_Cost == null) return 0;
				return (decimal)f.Replacement_Cost;
			});
			if ((double)Org_Bldg.Bldg_NONEMPTY_PRV != 0)
			{
				// Cost-weighted mean: facilities costing 100 with CI 80 and 300 with CI 60 give
				// (8000 + 18000) / 400 = 65.
				Org_Bldg.Bldg_CI = inspectedFacilities.Sum(f => (double?)(f.CI * (double)(f.Replacement_Cost == null ? 0 : f.Replacement_Cost))) / (double)Org_Bldg.Bldg_NONEMPTY_PRV;
				Org_Bldg.Bldg_PI = inspectedFacilities.Sum(f => (double?)(f.PI * (double)(f.Replacement_Cost == null ? 0 : f.Replacement_Cost))) / (double)Org_Bldg.Bldg_NONEMPTY_PRV;
				Org_Bldg.Bldg_FCI = inspectedFacilities.Sum(f => (double?)(f.FCI * (double)(f.Replacement_Cost == null ? 0 : f.Replacement_Cost))) / (double)Org_Bldg.Bldg_NONEMPTY_PRV;

			}
			else
			{
				Org_Bldg.Bldg_CI = 0;
				Org_Bldg.Bldg_PI = 0;
				Org_Bldg.Bldg_FCI = 0;
			}
			// A null index becomes -1, which UpdatePerformanceRecord drops, so no record is
			// written for it.
			this.UpdatePerformanceRecord(Org_Bldg, (double)((Org_Bldg.Bldg_CI != null) ? Org_Bldg.Bldg_CI : -1), "CI");
			this.UpdatePerformanceRecord(Org_Bldg, (double)((Org_Bldg.Bldg_PI != null) ? Org_Bldg.Bldg_PI : -1), "PI");
			this.UpdatePerformanceRecord(Org_Bldg, (double)((Org_Bldg.Bldg_FCI != null) ? Org_Bldg.Bldg_FCI : -1), "FCI");

		}

		private void UpdateOrgBldgMetrics(OrganizationHeirarchy org)
		{
			var childOrgs = org.ChildOrganizationHierarchies;
			Organization_Building Org_Bldg = org.Organization_Building;
			// Reads the children's Organization_Building totals, so every child must already be
			// rolled up.
			Org_Bldg.Bldg_NONEMPTY_PRV = org.ChildOrganizationHierarchies.Sum(o => (decimal?)o.Organization_Building.Bldg_NONEMPTY_PRV) ?? 0;
			if ((double)Org_Bldg.Bldg_NONEMPTY_PRV != 0)
			{
				// Each child index is weighted by the child's own inspected replacement value. The
				// parent therefore equals the cost-weighted mean over all the facilities pooled
				// together.
				Org_Bldg.Bldg_CI = childOrgs.Sum(o => (o.Organization_Building.Bldg_CI * (double)o.Organization_Building.Bldg_NONEMPTY_PRV)) / (double)Org_Bldg.Bldg_NONEMPTY_PRV;
				Org_Bldg.Bldg_PI = childOrgs.Sum(o => (o.Organization_Building.Bldg_PI * (double)o.Organization_Building.Bldg_NONEMPTY_PRV)) / (double)Org_Bldg.Bldg_NONEMPTY_PRV;
				Org_Bldg.Bldg_FCI = childOrgs.Sum(o => (o.Organization_Building.Bldg_FCI * (double)o.Organization_Building.Bldg_NONEMPTY_PRV)) / (double)Org_Bldg.Bldg_NONEMPTY_PRV;
			}
			else
			{
				Org_Bldg.Bldg_CI = 0;
				Org_Bldg.Bldg_PI = 0;
				Org_Bldg.Bldg_FCI = 0;
			}
			this.UpdatePerformanceRecord(Org_Bldg, (double)((Org_Bldg.Bldg_CI != null) ? Org_Bldg.Bldg_CI : -1), "CI");
			this.UpdatePerformanceRecord(Org_Bldg, (double)((Org_Bldg.Bldg_PI != null) ? Org_Bldg.Bldg_PI : -1), "PI");
			this.UpdatePerformanceRecord(Org_Bldg, (double)((Org_Bldg.Bldg_FCI != null) ? Org_Bldg.Bldg_FCI : -1), "FCI");

		}

		private void UpdateOrgMetrics(OrganizationHeirarchy org)
		{
			// set the ORG metrics themselves (for a quicker query)
			org.ORG_CI = org.Organization_Building.Bldg_CI;
			org.ORG_PI = org.Organization_Building.Bldg_PI;
			org.ORG_FCI = org.Organization_Building.Bldg_FCI;
			org.ORG_NONEMPTY_PRV = org.Organization_Building.Bldg_NONEMPTY_PRV;
			this.UpdatePerformanceRecord(org, (double)((org.Organization_Building.Bldg_CI != null) ? org.Organization_Building.Bldg_CI : -1), "CI");
			this.UpdatePerformanceRecord(org, (double)((org.Organization_Building.Bldg_PI != null) ? org.Organization_Building.Bldg_PI : -1), "PI");
			this.UpdatePerformanceRecord(org, (double)((org.Organization_Building.Bldg_FCI != null) ? org.Organization_Building.Bldg_FCI : -1), "FCI");
		}
		/// <summary>
		/// Sequential variant that refits curves at the given date without writing performance
		/// records.
		/// </summary>
		private void RollupSections(List<Component_Section> componentSections, DateTime rollupDate)
		{
			componentSections.ForEach(cs => { RecalculateSectionCurvesRSLAndConditionIndexes(cs, rollupDate, _configManager.BetaShiftFactor); });
		}

		private void RollupComplexComponents(Complex complex)
		{
			// Flattens every component of every facility in the complex into one list.
			ComponentRollup(complex.Facilities.SelectMany(f => { return f.Building_System.SelectMany(s => { return s.System_Component; }); }).ToList());
		}

        private void ComponentRollup(List<System_Component> components)
        {
            int iCount = 0;
            foreach (System_Component component in components)
            {
                iCount++;
                if (this.StatusChange != null)
                { this.StatusChange("", PercentComplete + ((double)iCount / components.Count) * .30); }
                // Only sections with latest inspection data count, and each one's ProjectedCI is
                // weighted by ReplacementCost. Costs 10 and 30 with CI 90 and 50 give (900 + 1500)
                // / 40 = 60. A zero total cost gives a CI of 0.
                double DCost = (double)component.Component_Section.Where(s => s.LatestInspectionData(_currentDate) != null).Sum(s => s.ReplacementCost);
                component.SYS_COMP_CI = DCost != 0
                                                ? component.Component_Section.Where(s => s.LatestInspectionData(_currentDate) != null).Sum(s => (s.ReplacementCost * s.ProjectedCI)) / DCost
                                                : 0d;
                component.SYS_COMP_REPLACE_COST = DCost;

                UpdatePerformanceRecord(component, (double)((component.SYS_COMP_CI.HasValue) ? (component.SYS_COMP_CI) : -1), "CI");
            }
            PercentComplete = .70;
        }


		private void RollupComplexSystems(Complex complex)
		{
			foreach (Facility building in complex.Facilities)
			{
				// Each facility takes 1/count of the system phase, and PercentComplete rises by
				// 0.05/count per facility. Four facilities add 0.0125 each, 0.05 in all.
				this.SystemRollup(building.Building_System.ToList(), 1 / Convert.ToDouble(complex.Facilities.Count));
				this.PercentComplete += (0.05 * (1 / Convert.ToDouble(complex.Facilities.Count)));
			}
		}

		private void SystemRollup(List<Building_System> systems, double stepPercentage = 0)
		{
			double PCompletion = 0;
			int iCount = 0;
			foreach (Building_System system in systems)
			{
				iCount++;
				if (stepPercentage == 0)
				{
					PCompletion = PercentComplete + (((double)iCount / systems.Count) * .20);
				}
				else
				{
					PCompletion = PercentComplete + (((double)iCount / systems.Count) * .20 * stepPercentage);
				}

				if (this.StatusChange != null)
				{ this.StatusChange("", PCompletion); }
				// Uses the cost and CI that ComponentRollup just stored, so it must run after it.
				double DCost = (double)system.System_Component.Sum(c => c.SYS_COMP_REPLACE_COST);
				system.BLDG_SYS_CI = DCost != 0
																 ? system.System_Component.Sum(c => (c.SYS_COMP_REPLACE_COST * c.SYS_COMP_CI)) / DCost
																 : 0d;
				system.BLDG_SYS_REPLACE_COST = DCost;
				this.UpdatePerformanceRecord(system, (double)((system.BLDG_SYS_CI != null) ? system.BLDG_SYS_CI : -1), "CI");
			}
		}

		private void RollupComplexFunctionalAreas(Complex complex)
		{
			FunctionalAreaRollup(complex.Facilities.SelectMany(f=>f.FunctionalAreas).ToList());
		}

		private void FunctionalAreaRollup(List<FunctionalArea> funcAreas)
		{
			foreach (FunctionalArea area in funcAreas)
			{
				this.RecalculateScenarioFunctionalAreaAssessmentMetric(area);
				UpdatePerformanceRecord(area, area.CI != null ? (double)area.CI : -1, "CI");
				UpdatePerformanceRecord(area, area.FI != null ? (double)area.FI : -1, "FI");
			}
		}

		public void RecalculateScenarioFunctionalAreaAssessmentMetric(FunctionalArea functionalArea)
		{

			// Only functional-area assessments with Result_Type 0 take part.
			var fa_assessments = _lookupManager.Assessments.Where(a => a.TargetType == (int)(AssessmentTargetTypeEnum.FunctionalArea) && a.Result_Type == 0);
			var latest_assessment_set = ManagerHelper.GetScenarioLatestAssessmentSet(functionalArea, _currentDate, fa_assessments);
			// Yields one row per assessment per inspected section. Each row carries that
			// assessment's overall result, the one with no question, from the latest assessment
			// set.
			var all_results = fa_assessments.SelectMany(assessment =>
			{
				var instance = latest_assessment_set.AssessmentInstances.FirstOrDefault(ai => ai.Assessment_ID == assessment.ID);
				var result = instance == null ? null : instance.AssessmentResults.Where(ar => ar.Assessment_Question == null).FirstOrDefault();
				return functionalArea.Component_Sections.Where(s=>s.LatestInspectionData(_currentDate)!=null).Select(section => { return new { functionalArea, section, assessment, instance, result }; });
			});


			// With no matching assessments or no inspected sections there are no rows, and CI is
			// -1, which writes no record. Each section appears once per assessment, so the
			// repetition cancels out in the cost-weighted mean.
			if ((Double)all_results.Sum(x => x.section.ReplacementCost) == 0 || all_results.Sum(x => x.section.ReplacementCost) == null)
				functionalArea.CI = -1;
			else
				functionalArea.CI = (Double)all_results.Sum(x => x.section.CI * x.section.ReplacementCost) / all_results.Sum(x => x.section.ReplacementCost);
			functionalArea.FI = 100;
			// AreaSize is the same on every row, so FI reduces to the plain mean of the row
			// results, with a missing result counting as 100: results 80 and missing give 90. A
			// zero or null size gives 0, and no rows leaves FI at 100.
			if (all_results.Count() != 0)
			{
				if (functionalArea.AreaSize == 0 || functionalArea.AreaSize == null)
					functionalArea.FI = 0;
				else
					functionalArea.FI = all_results.Sum(x => (x.result == null ? 100D : (double)(x.result.Result_Numeric ?? 100)) * (double)functionalArea.AreaSize) / (double)all_results.Sum(x => x.functionalArea.AreaSize);
			}
		}

		private void RollupComplexBuildings(Complex complex)
		{
			// Only facilities with at least one section are rolled up; the others are not touched
			// here.
			var buildings = complex.Facilities.Where(f => f.Building_System.SelectMany(s => s.System_Component.SelectMany(c => c.Component_Section)).Count() > 0).ToList();
			this.BuildingRollup(buildings, 1 / (double)buildings.Count);
		}

		private void BuildingRollup(List<Facility> facilities, double StepPercentage = 0)
		{
			int iCount = 0;
			foreach (Facility facility in facilities)
			{
				iCount++;
				if (StepPercentage == 0)
				{
					if (this.StatusChange != null)
					{ this.StatusChange("", PercentComplete + ((double)iCount / facilities.Count) * .05); }
				}
				else
				{
					if (this.StatusChange != null)
					{ this.StatusChange("", PercentComplete + ((double)iCount / facilities.Count) * .05 * StepPercentage); }
				}
				// System totals come from SystemRollup, which must already have run.
				double DCost = (double)(facility.Building_System.Sum(s => s.BLDG_SYS_REPLACE_COST) != null ? facility.Building_System.Sum(s => s.BLDG_SYS_REPLACE_COST) : 0);
				facility.CI = DCost != 0
																 ? (facility.Building_System.Sum(s => (s.BLDG_SYS_REPLACE_COST * s.BLDG_SYS_CI)) / DCost)
																 : 0d;
				// RCI is cleared, so the RCI call below writes no record.
				facility.RCI = null;
				// FI must be set before PI, which blends FI with CI. CalculateBuildingPI also sets
				// FCI, which is why the FCI record comes after it.
				facility.FI = CalculateScenarioBuildingFI(facility);
				facility.PI = CalculateBuildingPI(facility);
				UpdatePerformanceRecord(facility, (double)((facility.CI != null) ? facility.CI : -1), "CI");
				UpdatePerformanceRecord(facility, (double)((facility.FCI != null) ? facility.FCI : -1), "FCI");
				UpdatePerformanceRecord(facility, (double)((facility.FI != null) ? facility.FI : -1), "FI");
				UpdatePerformanceRecord(facility, (double)((facility.PI != null) ? facility.PI : -1), "PI");
				UpdatePerformanceRecord(facility, (double)((facility.RCI != null) ? facility.RCI : -1), "RCI");

			}
			this.PercentComplete = .95;
		}

		/// <summary>
		/// The lower of CI and FI gets weight 0.71 and the higher 0.29: CI 80 and FI 60 give 0.71 *
		/// 60 + 0.29 * 80 = 65.8. If only one is present it is used alone; if neither is, the
		/// result is 0.
		/// </summary>
		public double CalculateBuildingPI(Facility facility)
		{

			double FI_CI = 0;
			if (facility.CI == null && facility.FI == null)
				FI_CI = 0;
			else if (facility.CI == null && facility.FI != null)
				FI_CI = (double)facility.FI;
			else if (facility.CI != null && facility.FI == null)
				FI_CI = (double)facility.CI;
			else if ((double)facility.CI > (double)facility.FI)
				FI_CI = 0.71 * (double)facility.FI + 0.29 * (double)facility.CI;
			else
				FI_CI = 0.71 * (double)facility.CI + 0.29 * (double)facility.FI;
			#region work items
			// Sums the estimated cost of work items that are identified, awarded, completed or
			// programmed in the current fiscal year; a null status counts as 0.
			double? GeneralFundings = (from work_item in facility.FacilityWorkItems.ToList()
																 where (new int[] { (int)RO_Status.StatusType.Identified, (int)RO_Status.StatusType.Awarded, (int)RO_Status.StatusType.Completed, (int)RO_Status.StatusType.Programmed }).Contains(work_item.Status ?? 0)
																 && (int?)work_item.FundingFY == FiscalYear
																 select work_item.EstimatedCost).Sum();
			#endregion

			// FCI is the share of replacement cost not taken by that funding: 20,000 against
			// 200,000 gives 90. A zero or missing replacement cost gives 0.
			facility.FCI = GeneralFundings != null
				? (((facility.Replacement_Cost ?? 0) != 0) ? (double?)((1d - (GeneralFundings / (double)facility.Replacement_Cost)) * 100d) : 0d)
				: (double?)100;
			return FI_CI;
		}

		/// <summary>
		/// Blends the two FIs by the facility target type's Child_Rollup_Proportion p as assessment
		/// * (1 - p) + area * p. With p 0.4, area 90 and assessment 70 the result is 78. If one is
		/// missing the other is used, and if both are missing the result is 100. First throws when
		/// no facility target type exists.
		/// </summary>
		public double CalculateScenarioBuildingFI(Facility facility)
		{
			double? AreaFICalc = CalculateScenarioBuildingFunctionalAreadFI(facility);
			double? AssessmentFICalc = CalculateScenarioBuildingAssessmentFI(facility);
			double ChildRollupProp = _lookupManager.AssessmentTargetTypes.First(att => att.ID == (int)AssessmentTargetTypeEnum.Facility).Child_Rollup_Proportion ?? 0;
			double? AFI = 100D;


			if (AreaFICalc != null && AssessmentFICalc != null)
			{
				AssessmentFICalc = AssessmentFICalc * (1 - ChildRollupProp);
				AreaFICalc = AreaFICalc * ChildRollupProp;

				AFI = AssessmentFICalc + AreaFICalc;
			}
			else if (AreaFICalc != null) AFI = AreaFICalc;
			else if (AssessmentFICalc != null) AFI = AssessmentFICalc;

			return (double)AFI;
		}

		/// <summary>
		/// Averages the FI of the functional areas of a building, weighted by area size.
		/// </summary>
		/// <param name="facility"></param>
		/// <returns name="score">area-weighted FI, or null when the building has no functional areas or none with a size</returns>
		public double? CalculateScenarioBuildingFunctionalAreadFI(Facility facility)
		{

			if (facility.FunctionalAreas.Count != 0)
			{
				// An area with no FI counts as 100: areas of 100 with FI 80 and 300 with no FI
				// give (8000 + 30000) / 400 = 95.
				var sumAreas = facility.FunctionalAreas.Sum(fa => ((fa.FI ?? 100) * fa.AreaSize));
				var sum = facility.FunctionalAreas.Sum(fa => fa.AreaSize);
				return sum != 0 ? sumAreas / sum : null;
			}
			else
			{
				return null;
			}
		}

		public double? CalculateScenarioBuildingAssessmentFI(Facility facility)
		{

			// Only facility assessments that have a Sequence take part; when there are none, the
			// result is null and the caller ignores this source.
			var bldg_assessments = _lookupManager.Assessments.Where(a => a.TargetType == (int)(AssessmentTargetTypeEnum.Facility) && a.Sequence != null);
			if (!bldg_assessments.Any()) return null;
			var latest_assessment_set = ManagerHelper.GetScenarioLatestAssessmentSet(facility, _currentDate, bldg_assessments);

			var all_results = bldg_assessments.Select(assessment =>
			{
				var result = default(AssessmentResult);
				var instance = latest_assessment_set.AssessmentInstances.FirstOrDefault(ai => ai.Assessment_ID == assessment.ID);
				if (instance != null)
					result = instance.AssessmentResults.Where(ar => ar.Assessment_Question_ID == null).FirstOrDefault();
				return new { facility, assessment, instance, result };
			});
			// Each assessment's overall result, or 100 when missing, is weighted by its Weight, or
			// 1 when null. Weights 2 and 1 with results 70 and missing give (140 + 100) / 3 = 80.
			return (double?)(all_results.Sum(x => (x.result != null ? x.result.Result_Numeric ?? 100m : 100m) * (x.assessment.Weight ?? 1m)) / all_results.Sum(x => (x.assessment.Weight ?? 1m)));
		}

		/// <summary>
		/// Refits one section's curve from its latest inspection and derives Beta, Alpha, remaining
		/// life, projected CI and, for painted sections, paint figures. Throws when the design life
		/// or the inspection CI is missing.
		/// </summary>
		public static void RecalculateSectionCurvesRSLAndConditionIndexes(Component_Section section, DateTime eventDate, double betaShiftFactor)
		{
			var building = section.Component.System.Facility.Site.Organization_Building;
			var set = building.RSL_Set;
			var latestInspection = section.LatestInspectionData(eventDate);
			var designLife = section.DesignLife;
			if (designLife == null)
				throw new Exception("Calculating CI error: RSL not found for RSL_Set " + set.RSLSet_Name + ", CMC ID " + section.RO_CMC.ID + " and HVAC Zone " + building.HVAC_Zone);
			if (latestInspection == null)
			{
				// With no inspection, initial inspection data is created and read back so the fit
				// always has a point.
				section.CreateInitialInspectionData(false, false);
				latestInspection = section.LatestInspectionData(eventDate);
			}
			
			var ci = latestInspection.CI();
			if (!ci.HasValue)
				throw new Exception("Calculating CI error: CI not found for latest inspection done on  " + latestInspection.InspectionDate + " for " + section.DisplayLabel(true) + " " + section.ID);
			section.CI = ci.HasValue ? (double?)ci.Value : null;
			// CCI falls back to the design life's terminal CI when the inspection has none.
			section.CCI = latestInspection.CCI().HasValue ? (double?)latestInspection.CCI().Value : (designLife.TerminalCI.HasValue ? (double?)designLife.TerminalCI.Value : null);

			var yearBuilt = section.YearBuilt.Value;
			// Age is taken at the run date for the projection, and AgeData at the inspection date
			// for the fit.
			double Age = CI_CurveFitting.ComputeSectionAge(yearBuilt , eventDate);

			double AgeData = CI_CurveFitting.ComputeSectionAge(yearBuilt, latestInspection.InspectionDate.Value);

			double ageDataRatio = AgeData / (double)designLife.ServiceLife;


			#region CALC beta
			double beta;

			double numerator1 = -System.Math.Log((double)section.CI / 100);
			double denominator1 = System.Math.Log(100 / (double)designLife.TerminalCI );
			// beta is the age ratio at inspection minus how far along the curve the measured CI
			// sits. A CI of 100 makes the second term 0, so a perfect section at half its life
			// gives 0.5. A CI equal to the terminal CI makes it 1, so at full life beta is 0. A
			// non-positive CI or service life gives 0.
			beta = section.CI != null && section.CI > 0 && designLife.ServiceLife != null && designLife.ServiceLife > 0 ? ageDataRatio - System.Math.Pow(numerator1 / denominator1, 0.3787878787878788) : 0;


			#endregion

			section.A = 100;

			// The stored Beta is 1 + beta, so those examples give 1.5 and 1. For Input-dated
			// sections a positive beta is first scaled by betaShiftFactor.
			section.Beta = (section.DateSource == "Input" && beta > 0) ? 1 + beta * betaShiftFactor : 1 + beta;
			section.Alpha = CI_CurveFitting.ComputeAlpha((double?)section.CI !=null?(double)section.CI:0,
											ageDataRatio, (double)section.A, (double)section.Beta,  (double)designLife.TerminalCI);

			// Remaining life is service life stretched by Beta minus current age: life 20, Beta
			// 1.5 and age 10 give 30 - 10 = 20. It can be negative here.
			section.RemainingServiceLife = ((double)(designLife.ServiceLife * section.Beta) - Age);

			// A CI already below terminal, or a non-positive Beta, is kept as measured instead of
			// being projected along the curve.
			if (section.Beta <= 0 || section.CI < designLife.TerminalCI)
				section.ProjectedCI = (section.CI);
			else
			{
				section.ProjectedCI = (CI_CurveFitting.ComputeCI(
					(double)section.A, (double)section.Alpha,
					(double)section.Beta, (int)section.YearBuilt,
					eventDate, (double)designLife.ServiceLife, (short)designLife.TerminalCI));
			}


			//Paint Calculations
			if (section.Painted)
			{
				// A non-positive paint life turns painting off and returns; the CI results above
				// are already set.
				if (designLife.PaintLife <= 0)
				{
					section.Painted = false;
					return;
				}

				if (!(section.YearPainted > 0))
					section.YearPainted = section.YearBuilt;
				// A CCI of 1 tells ComputeCCI there is no paint inspection, so the years since
				// YearPainted drive the result.
				short CCI = 1;
				int YearOfCCI = 0;
				var latestPaintInspection = section.LatestPaintInspectionData(eventDate);
				if (latestPaintInspection != null)
				{
					YearOfCCI = latestPaintInspection.InspectionDate.HasValue ? latestPaintInspection.InspectionDate.Value.Year : 0;
					if (latestPaintInspection.CCI() != null)
					{
						CCI = (short)(latestPaintInspection.CCI());
					}
				}
				section.PaintRSL = CI_CurveFitting.ComputePaintRPL(
					CCI, PaintTermination, (short)designLife.PaintLife,
					YearOfCCI, eventDate.Year, section.YearPainted.Value);
				// ProjectedCCI and NextYearCCI differ only in the year. With paint life 10, paint
				// five years old and no inspection they give 70 now and 64 next year.
				section.ProjectedCCI = CI_CurveFitting.ComputeCCI(
					CCI, PaintTermination, (short)designLife.PaintLife,
					YearOfCCI, eventDate.Year, section.YearPainted.Value);
				section.NextYearCCI = CI_CurveFitting.ComputeCCI(
					CCI, PaintTermination, (short)designLife.PaintLife,
					YearOfCCI, eventDate.Year + 1, section.YearPainted.Value);
			}
		}

		#region Performance Record Management
		private void UpdatePerformanceRecord(IHavePerformanceRecords owner, double dIndex, string sMetric)
		{
			// Negative values are never recorded, which is how every -1 for a missing index is
			// dropped.
			if (dIndex < 0) return;
			// GetObjectType maps an Entity Framework proxy type to its entity type, so OwnerClass
			// holds the entity name.
			var owner_type = System.Data.Entity.Core.Objects.ObjectContext.GetObjectType(owner.GetType());
			var ownerClass = owner_type.Name;
			// Every call appends a new record with a fresh ID; existing records are never
			// replaced.
			Performance_Record rec = new Performance_Record()
			{
				PerfRecID = Guid.NewGuid(),
				OwnerLink = owner.ID,
				OwnerClass = ownerClass,
				Metric = sMetric,
				Year = (short)this.FiscalYear
			};
			rec.Value = dIndex;
			owner.PerformanceRecords.Add(rec);
		}
		#endregion

		#region Convenience Methods
		private object FixNull(object oRecord, object oReturn)
		{
			if (oRecord == null) { return oReturn; }
			return oRecord;
		}

		private object FixNullString(object oValue)
		{
			if (oValue == null) { return " NULL "; }
			return oValue;
		}

		private object FixNullValue(object oValue)
		{
			if (oValue == null) { return -1; }
			return oValue;
		}
		#endregion
		private int CurrentYear
		{
			// Falls back to the clock year until a rollup sets it.
			get
			{
				if (m_iCY == 0)
				{
					m_iCY = DateTime.Now.Year;
				}
				return m_iCY;
			}
			set { m_iCY = value; }
		}

		private double PercentComplete
		{
			get { return m_dPercentComp; }
			set { m_dPercentComp = value; }
		}

		private string StatusMsg
		{
			get { return m_StatusMsg; }
			set { m_StatusMsg = value; }
		}
	}
}
