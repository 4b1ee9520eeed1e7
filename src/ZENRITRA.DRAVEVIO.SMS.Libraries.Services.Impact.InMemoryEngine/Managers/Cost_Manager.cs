/*
 * Prices building and component-section work from a cost book, and rescales stored costs for
 * inflation. ComputeBldgCosts and ComputeSectCosts fill in defaults (the current year, the
 * organization's cost book, the house multi number) and call CostWithUnits. CostWithUnits finds
 * the activity and its cost record, then multiplies unit cost by area cost factor, quantity, size
 * factor, specific multipliers, general multiplier and an inflation-index ratio; for Repair it
 * also applies a condition curve. The Compute methods round results up with RoundToNearest.
 * InflationIndexByYear supplies the indexes for both pricing and the in-place inflation updates,
 * and apart from the constructor's lookup manager all state lives in the entities passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine.Managers
{
    public class Cost_Manager
    {

        #region Enumerations
        /// <summary>
        /// Member names become lookup strings through ToString, and CostWithUnits turns the
        /// underscore into a hyphen for the two section levels, so Component_Section looks up
        /// "Component-Section".
        /// </summary>
        public enum ActivityLevel
        {
            Building = 0,
            System = 1,
            Component = 2,
            Component_Section = 3,
            Roof_Section = 4,
            Defect = 5
        }

        public enum ActivityName
        {
            Demolish=0,
            Add_Install=1,
            Alter=2,
            Replace=3,
            Remove=4,
            Paint=5,
            Repair=6,
            Corrective_Maintenance=7
        }

        /// <summary>
        /// Values match ActivityName so that a cast keeps the activity (Replace 3, Demolish 0).
        /// Modernize never reaches that cast, because ComputeBldgCosts_ prices it as a building
        /// Replace.
        /// </summary>
        public enum BldgCostActivity
        {
            Replace=3,
            Demolish=0,
            Modernize=7
        }

        /// <summary>
        /// Each value equals the ActivityName value of the same name, which is what lets
        /// ComputeSectCosts_ cast one to the other.
        /// </summary>
        public enum SectCostActivity
        {
            Add_Install=1,
            Alter=2,
            Replace=3,
            Remove=4,
            Paint=5,
            Repair=6
        }

        public enum RoofSectCostActivity
        {
            Replace=3,
            Repair=6
        }

        class ReplaceCost
        {
            int iLookupId;
            double dQuantity;
            bool bHousing;
            bool bHistoric;
            int iNumFloors;
            int iMultiNum;
            double dCI;
            double dReplaceCost;
            public double CI
            {
                get { return dCI; }
            }
            public int HouseMultiNumber
            {
                get { return iMultiNum; }
            }
            public int NumberOfFloors
            {
                get { return iNumFloors; }
            }
            public bool IsHistoric
            {
                get { return bHistoric; }
            }
            public bool IsHousing
            {
                get { return bHousing; }
            }
            public int LookupId
            {
                get { return iLookupId; }
            }
            public double Quantity
            {
                get { return dQuantity; }
            }
            public double ReplacementCost
            {
                get { return dReplaceCost; }
                set { dReplaceCost = value; }
            }
        }
        #endregion

        const int iBaseIndex = 2000;

        LookupDataManager _LookupManager;
        /// <summary>
        /// The lookup manager is stored on the instance, while the static methods take theirs as a
        /// parameter instead.
        /// </summary>
        public Cost_Manager(LookupDataManager lookupManager)
        {
            _LookupManager = lookupManager;
        }


        #region Public Methods
        public static double ComputeBldgCosts(LookupDataManager lookupManager, Facility oBldg, BldgCostActivity eActivity)
        {
            return ComputeBldgCosts_(lookupManager, oBldg, eActivity);
        }
        public static double ComputeBldgCosts(LookupDataManager lookupManager, Facility oBldg, BldgCostActivity eActivity, int iYear,Cost_MOA oCostBook)
        {
            return ComputeBldgCosts_(lookupManager, oBldg, eActivity, iYear, oCostBook);
        }
        public static double ComputeBldgCosts(LookupDataManager lookupManager, Facility oBldg, BldgCostActivity eActivity, int iYear)
        {
            return ComputeBldgCosts_(lookupManager, oBldg, eActivity, iYear);
        }
        /// <summary>
        /// Returns 0 when the facility has no use type or when no cost book is found. A year of -1
        /// means the current calendar year, and a null cost book means the organization's own.
        /// Every priced result passes through RoundToNearest.
        /// </summary>
        private static double ComputeBldgCosts_(LookupDataManager lookupManager, Facility oBldg, BldgCostActivity eActivity, int iYear = -1, Cost_MOA oCostBook = null)
        {
            var oUseType = oBldg.RO_Usetype;
            // If no use type we can return 0
            if (oUseType == null)
            {
                return 0;
            }

            int iMultiNum = 0;
            // If we are a house we want the
            // the multi number.
            if (oBldg.BLDG_HOUSE == true)
            {
                // Only the first house record for this facility counts. Its multi number feeds the
                // PERDWELLINGUNIT multiplier; with no record it stays 0, which
                // CalcSpecificMultiplier treats as no adjustment.
                var house = oBldg.BuildingHouses.Where(bh => bh.BLDG_HOUSE_BLDG_ID == oBldg.ID).FirstOrDefault();
                if (house == null)
                {
                    iMultiNum = 0;
                }
                else
                {
                    iMultiNum = (int)house.BLDG_HOUSE_MULTI_NO;
                }
            }

            if (iYear == -1)
            {
                iYear = DateTime.Now.Year;
            }
            // The site's organization building is dereferenced before the cost book check, so it
            // must be present even when a cost book is passed in.
            Organization_Building oOrgBldg = oBldg.Site.Organization_Building;
            if (oCostBook == null)
            {
                oCostBook = oOrgBldg.Cost_MOA;
            }

            if (oCostBook == null)
            {
                return 0;
            }

            // Modernize is priced as a building Replace with Key2 set to -1, so the record is
            // matched on Key1 only. The result is then multiplied by (100 - FI) / 100, with FI
            // defaulting to 0, before rounding.
            if (eActivity == BldgCostActivity.Modernize)
            {
                return RoundToNearest(CostWithUnits(lookupManager,
                                                    oOrgBldg.Inflation_Set,
                                                    ActivityLevel.Building,
                                                    ActivityName.Replace,
                                                    oCostBook,
                                                    oOrgBldg.RSL_Set,
                                                    (oOrgBldg.HVAC_Zone ?? 0),
                                                    iYear,
                                                    oUseType.USETYPE_ID,
                                                    -1,
                                                 // Get the ACF from the ORG
                                                    oBldg.Site.ORG_ACF ?? 1.0,
                                                    oBldg.Quantity,
                                                    oUseType.HOUSING,
                                                    oBldg.BLDG_HIST,
                                                    oBldg.BLDG_ADD_ACC,
                                                    oBldg.BLDG_HSEC,
                                                    oBldg.BLDG_NO_FLOORS ?? 1,
                                                    iMultiNum,
                                                    oBldg.CI,
                                                    oUseType.USETYPE_AND_DESC) * ((100 - (oBldg.FI ?? 0)) / 100));
            }
            else if (eActivity == BldgCostActivity.Replace)
            {
                // Replace matches the cost record on both the use type id and this building type
                // link. A null link becomes Key2 0, not the -1 that would skip the Key2 match.
                int iPerDwellingUnit = 0;
                if (oBldg.BuildingType_Link != null)
                {
                    iPerDwellingUnit = (int)oBldg.BuildingType_Link;
                }
                else
                {
                    iPerDwellingUnit = 0;
                }
                return RoundToNearest(CostWithUnits(lookupManager,
                                oOrgBldg.Inflation_Set,
                                ActivityLevel.Building,
                                ActivityName.Replace,
                                oCostBook,
                                oOrgBldg.RSL_Set,
                                (oOrgBldg.HVAC_Zone ?? 0),
                                iYear,
                                oUseType.USETYPE_ID,
                                iPerDwellingUnit,
                                 // Get the ACF from the ORG
                                oBldg.Site.ORG_ACF ?? 1.0,
                                oBldg.Quantity,
                                oUseType.HOUSING,
                                oBldg.BLDG_HIST,
                                oBldg.BLDG_ADD_ACC,
                                oBldg.BLDG_HSEC,
                                oBldg.BLDG_NO_FLOORS ?? 1,
                                iMultiNum,
                                oBldg.CI,
                                oUseType.USETYPE_AND_DESC));
            }
            else
            {
                // The remaining activity, Demolish, casts straight to ActivityName and is matched
                // on Key1 only.
                return RoundToNearest(CostWithUnits(lookupManager,
                                                    oOrgBldg.Inflation_Set,
                                                    ActivityLevel.Building,
                                                    (ActivityName)eActivity,
                                                    oCostBook,
                                                    oOrgBldg.RSL_Set,
                                                    (oOrgBldg.HVAC_Zone ?? 0),
                                                    iYear,
                                                    oUseType.USETYPE_ID,
                                                    -1,
                                                 // Get the ACF from the ORG
                                                    oBldg.Site.ORG_ACF ?? 1.0,
                                                    oBldg.Quantity,
                                                    oUseType.HOUSING,
                                                    oBldg.BLDG_HIST,
                                                    oBldg.BLDG_ADD_ACC,
                                                    oBldg.BLDG_HSEC,
                                                    oBldg.BLDG_NO_FLOORS ?? 1,
                                                    iMultiNum,
                                                    oBldg.CI,
                                                    oUseType.USETYPE_AND_DESC));
            }
        }


        /// <summary>
        /// Prices the section with its own quantity and CMC link. Modifier totals apply only when
        /// IsSection is true and the dictionary has an entry for the section id.
        /// </summary>
        public static double ComputeSectCosts(LookupDataManager lookupManager, Component_Section oSect, SectCostActivity eActivity, int iYear, Cost_MOA oCostBook, Dictionary<Guid, CostModifierTotals> modValues = null, bool IsSection = false)
        {
            return ComputeSectCosts_(lookupManager, oSect, eActivity, modValues, iYear, -1, -1, oCostBook, IsSection);
        }
        /// <summary>
        /// Prices with a quantity and CMC id chosen by the caller, and never applies modifier
        /// totals.
        /// </summary>
        public static double ComputeSectCosts(LookupDataManager lookupManager, Component_Section oSect, SectCostActivity eActivity, int iYear, double dQuantity, int iCmcId, Cost_MOA oCostBook)
        {
            return ComputeSectCosts_(lookupManager, oSect, eActivity, null, iYear, dQuantity, iCmcId, oCostBook);
        }
        /// <summary>
        /// A quantity or CMC id of -1 means "take it from the section". Quantity then falls back to
        /// the section's Quantity or 0, and the CMC id reads SEC_CMC_LINK.Value, which throws
        /// InvalidOperationException when the link is null. Returns 0 when there is no use type or
        /// no cost book.
        /// </summary>
        private static double ComputeSectCosts_(LookupDataManager lookupManager, Component_Section oSect, SectCostActivity eActivity, Dictionary<Guid, CostModifierTotals> modValues, int iYear = -1, double dQuantity = -1, int iCmcId = -1, Cost_MOA oCostBook = null, bool IsSection = false)
        {
            var oBldg = oSect.System_Component.Building_System.Facility;
            var oUseType = oBldg.RO_Usetype;
            // If the building is a house, get the multi num.
            int iMultiNum = 0;
            if (oBldg.BLDG_HOUSE == true)
            {
                var house = oBldg.BuildingHouses.Where(bh => bh.BLDG_HOUSE_BLDG_ID == oBldg.ID).FirstOrDefault();
                if (house == null)
                {
                    iMultiNum = 0;
                }
                else
                {
                    iMultiNum = (int)house.BLDG_HOUSE_MULTI_NO;
                }
            }

            if (oUseType == null)
            {
                return 0;
            }

            if (iYear == -1)
            {
                iYear = DateTime.Now.Year;
            }

            if (dQuantity == -1)
            {
                dQuantity = oSect.Quantity ?? 0;
            }

            if (iCmcId == -1)
            {
                iCmcId = (int)oSect.SEC_CMC_LINK.Value;
            }
            Organization_Building oOrgBldg = oBldg.Site.Organization_Building;
            if (oCostBook == null)
            {
                oCostBook = oOrgBldg.Cost_MOA;
            }

            if (oCostBook == null)
            {
                return 0;
            }

            // Key2 0 is ignored at section level, because CostWithUnits matches on Key1 only
            // there. The housing flag here is the building's BLDG_HOUSE, and the empty use type
            // text keeps the size factor on the ratio path. The section's DesignLife, when set,
            // drives the repair curve instead of the RSL set.
            var currentcosts = CostWithUnits(lookupManager,
                                                            oOrgBldg.Inflation_Set,
                                                            ActivityLevel.Component_Section,
                                                            (ActivityName)eActivity,
                                                            oCostBook,
                                                            oOrgBldg.RSL_Set,
                                                            (oOrgBldg.HVAC_Zone ?? 0),
                                                            iYear,
                                                            iCmcId,
                                                            0,
                                                            oBldg.Site.ORG_ACF ?? 1,
                                                            dQuantity,
                                                            oBldg.BLDG_HOUSE,
                                                            oBldg.BLDG_HIST,
                                                            oBldg.BLDG_ADD_ACC,
                                                            oBldg.BLDG_HSEC,
                                                            oBldg.BLDG_NO_FLOORS ?? 1,
                                                            iMultiNum,
                                                            oSect.CI,
                                                            "",
                                                            oSect.DesignLife);
            // The defaults of adder 0 and multiplier 1 leave the cost unchanged. Modifiers apply
            // in decimal as cost × multiplier + adder: 1000 × 1.1 + 50 = 1150, which
            // RoundToNearest keeps because it is already a multiple of 50.
            decimal modifiertotal = 0;
            decimal multiplierTotal = 1;
            if (IsSection && modValues != null && modValues.ContainsKey(oSect.ID))
            {
                var modSum = modValues[oSect.ID];
                modifiertotal = modSum.TotalAdderValue;
                multiplierTotal = modSum.TotalMultiplierValue;
            }
           
            // Round the values up.
            return RoundToNearest(Convert.ToDouble(Convert.ToDecimal(currentcosts)*multiplierTotal + modifiertotal));
        }

       
        /// <summary>
        /// Applies one ratio from InflationAdjustment to each stored cost level independently:
        /// section replacement and paint costs, facility replacement cost (a null becomes 0), and
        /// component and system replace costs. Totals are not re-summed. Each call multiplies
        /// again, so applying the same year span twice compounds.
        /// </summary>
        public void UpdateCostsForInflation(IHaveScenarios asset, int iYearFrom, int iYearTo)
        {
            double dAdj = InflationAdjustment(asset.Organization_Building.Inflation_Set, iYearFrom, iYearTo);

            // Update The Building
            (from f in asset.AllFacilities
             from bs in f.Building_System
             from sc in bs.System_Component
             from s in sc.Component_Section
             select s).ToList().ForEach(
                 s => s.ReplacementCost = s.ReplacementCost * dAdj);

            (from f in asset.AllFacilities
             select f).ToList().ForEach(
                 f => f.Replacement_Cost = (f.Replacement_Cost ?? 0) * (decimal) dAdj );

            // Update the paint costs
            (from f in asset.AllFacilities
             from bs in f.Building_System
             from sc in bs.System_Component
             from s in sc.Component_Section
             select s).ToList().ForEach(
                 s => s.PaintCost = s.PaintCost * dAdj);

            // Update System Component C:R
            (from f in asset.AllFacilities
             from bs in f.Building_System
             from c in bs.System_Component
             select c).ToList().ForEach(
                 c => c.SYS_COMP_REPLACE_COST = c.SYS_COMP_REPLACE_COST * dAdj);

            // Update Building System C:R
            (from f in asset.AllFacilities
             from s in f.Building_System
             select s).ToList().ForEach(
                 s => s.BLDG_SYS_REPLACE_COST = s.BLDG_SYS_REPLACE_COST * dAdj);

        }
        #endregion Public Methods

        /// <summary>
        /// Returns Inflation Adjustment given two years and an Inflation Set
        /// </summary>
        public static double InflationAdjustment(Inflation_Set oIS, int iYearFrom, int iYearTo)
        {
            // Returns the ratio of the two year indexes, or 1 when either index is not positive.
            // For example, indexes of 150 for iYearFrom and 180 for iYearTo give 1.2.
            double dTemp = 0;
            double dIndexFrom = 0;
            double dIndexTo = 0;
            dTemp = 1;

            dIndexFrom = InflationIndexByYear(oIS, iYearFrom);
            dIndexTo = InflationIndexByYear(oIS, iYearTo);

            if ((dIndexFrom > 0) & (dIndexTo > 0))
            {
                dTemp = dIndexTo / dIndexFrom;
            }
            return dTemp;
        }

        /// <summary>
        /// CostWithUnits
        /// </summary>
        public double CostWithUnits(LookupDataManager lookupManager, Inflation_Set oIS, ActivityLevel eActLevel, ActivityName eActName, Cost_MOA moa, RSL_Set rslSet, int iHVACZone, int iYear, int iKey1, int iKey2, double dACF, double dQuantity, bool bIsHousing, bool bIsHistoric, bool bIsAdditionalAccess, bool bIsHighSecurity, int iNumberOfFloors, int iBldgHouseMultiNo)
        {
            // Forwards to the static overload with 9999 as dCI and with no use type text or design
            // life. In the Repair path, any dCI of 100 or more yields a repair factor of 0 once an
            // RSL record is found, so the cost falls to the cost book minimum.
            return CostWithUnits(lookupManager, oIS, eActLevel, eActName, moa, rslSet, iHVACZone, iYear, iKey1, iKey2, dACF, dQuantity, bIsHousing, bIsHistoric, bIsAdditionalAccess, bIsHighSecurity, iNumberOfFloors, iBldgHouseMultiNo, 9999);

        }

        public static double CostWithUnits(LookupDataManager lookupManager, Inflation_Set oIS, ActivityLevel eActLevel, ActivityName eActName, Cost_MOA moa, RSL_Set rslSet, int iHvacZone, int iYear, int iKey1, int iKey2, double dAcf, double dQuantity, bool bIsHousing, bool bIsHistoric, bool bIsAdditionalAccess, bool bIsHighSecurity, int iNumberOfFloors, int iBldgHouseMultiNo, double? dCI, string sUseTypeDesc = "", RSL_Record sectionDesignLife=null)
        {
            if (oIS == null)
            {
                throw new Exception("The Inflation Set must be provided in order to calculate costs.");
            }

            var sActLevel = eActLevel.ToString();
            var sActName = eActName.ToString();

            // Lookup strings differ from the member names: the section levels use a hyphen, and
            // two activity names use a slash or a space.
            if (eActLevel == ActivityLevel.Component_Section || eActLevel == ActivityLevel.Roof_Section)
            {
                sActLevel = sActLevel.Replace("_", "-");
            }

            if (eActName == ActivityName.Add_Install)
            {
                sActName = "Add/Install";
            }
            else if (eActName == ActivityName.Corrective_Maintenance)
            {
                sActName = "Corrective Maintenance";
            }

            
            // A missing activity for this name and level gives a cost of 0 rather than an error.
            // This check runs before the Repair swap, so Repair must also exist as an activity.
            Cost_Activity oActivity = CostActivity(lookupManager, sActName, sActLevel);
            double dCost = 0;
            if (oActivity == null)
            {
                return dCost;
            }

            bool b_Is_CostRepairFactor = false;
            // Repair is priced from the Replace activity's cost record, general and specific
            // multipliers and size setting, and is then scaled by the repair adjustment further
            // down.
            if (sActName == "Repair")
            {
                oActivity = CostActivity(lookupManager, "Replace", sActLevel);
                b_Is_CostRepairFactor = true;
            }

            Cost_Record oCostRec;
            // At building level Key2 is matched too, unless the caller passed -1. Every other
            // level matches on Key1 alone, whatever iKey2 is.
            if (eActLevel == ActivityLevel.Building )
            {
                oCostRec = GetCostRecordbyActivityId(moa,oActivity.ID,iKey1,iKey2);
            }
            else
            {
                oCostRec = GetCostRecordbyActivityId(moa, oActivity.ID, iKey1, -1);

            } 
            
            // Unlike a missing activity, a missing cost record throws, and the message names the
            // activity, level, keys and cost book.
            if (oCostRec == null)
            {
                throw new Exception("Cost_Record not found for Activity: {0}, ActivityLevel: {1}, Key1: {2}, Key2: {3}, Cost_Book: {4}".Replace("{0}", sActName).Replace("{1}", eActLevel.ToString()).Replace("{2}", iKey1.ToString()).Replace("{3}", iKey2.ToString()).Replace("{4}", moa.MOA_ID.ToString()));
            }

            // The record's cost year is the base of the inflation ratio, so it must be set.
            if (oCostRec.Cost_Year == null)
            {
                throw new Exception(string.Format("Year cannot be null for Cost_Record: {0}", oCostRec.Cost_ID));
            }

            if (oCostRec != null)
            {

                double dMinCost = 0;
                double dEstFactor = 0;
                double dYearIndex = 0;
                double dCurrIndex = 0;
                double dUnitCost = 0;
                double dMultiCost = 0;
                double dSizeFactor = 0;
                string eBranch = null;


                // The minimum cost comes from the record's own cost book and is applied only on
                // the Repair path.
                dMinCost = oCostRec.Cost_MOA.Min_Cost??0;
                dUnitCost = oCostRec.Unit_Cost??0;
                
                // These are the indexes for the record's cost year and for the target year. A
                // record indexed 100, priced for a year indexed 110, is scaled by 1.1.
                dYearIndex = InflationIndexByYear(oIS, oCostRec.Cost_Year.Value);
                dCurrIndex = InflationIndexByYear(oIS, iYear);
                eBranch = "";

                // Get Roof Branch
                if ((sActLevel == "Building") & (sActName == "Replace"))
                {
                    if (oCostRec.Branch != null)
                    {
                        eBranch = oCostRec.Branch.ToString();
                    }
                }


                // Only the first general multiplier for the activity is used, and none, null or 0
                // gives 1.
                Cost_GeneralMultiplier oGenMulti = moa.Cost_GeneralMultipliers.Where(cm => cm.Activity_Link == oActivity.ID).FirstOrDefault();
                if (oGenMulti == null)
                {
                    dEstFactor = 1;
                }
                else
                {
                    dEstFactor = oGenMulti.GMultiplier_Value ?? 1;
                }

                // ---------DETERMINE SIZE ADJUSTMENT-------------------------------------------------------
                dSizeFactor = 1;
                // Size adjustment runs only when the activity asks for it. It compares the
                // record's standard Size with the quantity and passes the first two characters of
                // the use type text.
                if (oActivity.SizeAdjustment == true)
                {
                    dSizeFactor = SizeFactor(lookupManager, oCostRec.Size ?? 0, dQuantity, sUseTypeDesc.Substring(0, Math.Min(2, sUseTypeDesc.Length)));
                }

                // ---------DETERMINE SPECIFIC MULTIPLIERS---------------------------------------------------
                dMultiCost = 1;

                // Each specific multiplier of the activity may multiply dMultiCost, matched by
                // name without regard to case, and unknown names are ignored. The flag-based
                // multipliers pass the building flag, while PERFLOOR and PERDWELLINGUNIT pass a
                // count with the flag false, so they take effect only as type "P".
                foreach (var oSpecMulti in lookupManager.CostSpecificMultipliers.Where(csm=>csm.Activity_Link == oActivity.ID).ToList())
                {
                    switch (oSpecMulti.SMultiplier_Name.ToUpper())
                    {
                        case "HISTORIC":
                            CalcSpecificMultiplier(ref dMultiCost, oSpecMulti, oCostRec, bIsHistoric);
                            break;
                        case "HOUSING":
                            CalcSpecificMultiplier(ref dMultiCost, oSpecMulti, oCostRec, bIsHousing);
                            break;
                        case "PERFLOOR":
                            CalcSpecificMultiplier(ref dMultiCost, oSpecMulti, oCostRec, false, iNumberOfFloors);
                            break;
                        case "PERDWELLINGUNIT":
                            CalcSpecificMultiplier(ref dMultiCost, oSpecMulti, oCostRec, false, iBldgHouseMultiNo);
                            break;
                        case "HIGHSECURITY":
                            CalcSpecificMultiplier(ref dMultiCost, oSpecMulti, oCostRec, bIsHighSecurity);
                            break;
                        case "ADDITIONALACCESS":
                            CalcSpecificMultiplier(ref dMultiCost, oSpecMulti, oCostRec, bIsAdditionalAccess);
                            break;
                    }
                }

                // Branches A, F and N bypass the size factor in the cost formula.
                bool bRoofAycApps = (eBranch == "A" || eBranch == "F" || eBranch == "N");

                // Non-positive area cost factors and zero multipliers fall back to 1, so none of
                // them zeroes the product.
                if (dAcf <= 0)
                {
                    dAcf = 1;
                }

                if (dMultiCost == 0)
                {
                    dMultiCost = 1;
                }

                if (dEstFactor == 0)
                {
                    dEstFactor = 1;
                }

                // The cost is unit cost × ACF × quantity × size factor × specific × general ×
                // index ratio, where the ratio is 1 when the base-year index is 0. For example, 10
                // × 1.1 × 1000 × 0.95 × 1.2 × 1 × 1.1 = 13794.
                dCost = Convert.ToDouble(dUnitCost * dAcf * dQuantity * (bRoofAycApps ? 1 : dSizeFactor) * dMultiCost * dEstFactor * (dYearIndex > 0 ? dCurrIndex / dYearIndex : 1));

                // Repair scales the Replace price by the repair adjustment. Building level uses 0,
                // so its cost always becomes the minimum cost. Section levels use the section
                // design life when one is given, and otherwise the RSL record found by the cost
                // record's Key1 and the HVAC zone. The minimum cost is enforced only here.
                if (b_Is_CostRepairFactor)
                {
                    double PctBase = 0;
                    if (sActLevel == "Building")
                    {
                        PctBase = 0;
                    }
                    else
                    {
                        if(sectionDesignLife == null)
                        {
                            PctBase = RepairAdjustment((int)oCostRec.Key1, dCI, oCostRec.CostRepairFactor != null ? (double)oCostRec.CostRepairFactor : 0, rslSet, iHvacZone);

                        }
                        else
                        {
                            PctBase = RepairAdjustment(sectionDesignLife, dCI, oCostRec.CostRepairFactor != null ? (double)oCostRec.CostRepairFactor : 0);

                        }
                    }

                    dCost = Convert.ToDouble(dCost * PctBase);

                    if (dCost < dMinCost)
                    {
                        dCost = dMinCost;
                    }
                }
            }
            // The cost is returned unrounded; the Compute methods round it.
            return dCost;
        }

        /// <summary>
        /// CalcSpecificMultiplier
        /// </summary>
        private static void CalcSpecificMultiplier(ref double dMultiplier, Cost_SpecificMultiplier oSpecMulti, Cost_Record oCostRec, bool bUseMutli = false, int iMultiVal = 1)
        {
            double MultiVal = 0;
            string sType = oSpecMulti.SMultiplier_Type;

            switch(sType)
            {
                case "B":
                    if (bUseMutli)
                    {
                        MultiVal = GetCostRecordPropertyByName(oSpecMulti.SMultiplier_Name, oCostRec);
                        dMultiplier = dMultiplier * (MultiVal == 0 ? 1 : MultiVal);
                    }
                    break;
                case "P":
                    MultiVal = GetCostRecordPropertyByName(oSpecMulti.SMultiplier_Name, oCostRec) * iMultiVal;
                    dMultiplier = dMultiplier * (MultiVal == 0 ? 1 : MultiVal);
                    break;
                default:
                    break;

            }
        }

        /// <summary>
        /// Reads the cost record field of the same name, without regard to case. A null field or an
        /// unknown name gives 0, which CalcSpecificMultiplier treats as 1.
        /// </summary>
        private static double GetCostRecordPropertyByName(string strCostRecField, Cost_Record oCostRec)
        {
            switch (strCostRecField.ToUpper())
            {
                case "HISTORIC":
                    return oCostRec.Historic ?? 0;
                case "HOUSING":
                    return oCostRec.Housing ?? 0;
                case "PERFLOOR":
                    return oCostRec.PerFloor ?? 0;
                case "PERDWELLINGUNIT":
                    return oCostRec.PerDwellingUnit ?? 0;
                case "HIGHSECURITY":
                    return oCostRec.HighSecurity ?? 0;
                case "ADDITIONALACCESS":
                    return oCostRec.AdditionalAccess ?? 0;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// An iKey2 of -1 means matching on activity and Key1 only; otherwise Key2 must match as
        /// well. Returns the first match, or null when there is none.
        /// </summary>
        public static Cost_Record GetCostRecordbyActivityId(Cost_MOA moa, Guid activityId, int iKey1, int iKey2 = -1)
        {
            if (iKey2 == -1)
            {
                return moa.Cost_Records.Where(cr => cr.Activity_Link == activityId && iKey1 == cr.Key1)
                    .FirstOrDefault();
            }

            return moa.Cost_Records.Where(cr => cr.Activity_Link == activityId && iKey1 == cr.Key1 && iKey2 == cr.Key2)
                .FirstOrDefault();
        }

        /// <summary>
        /// Returns the first activity whose Name and Level equal the given strings, or null when
        /// there is none.
        /// </summary>
        public static Cost_Activity CostActivity(LookupDataManager lookupManager, string sName, string sLevel)
        {
            return  lookupManager.CostActivities.Where(ca => ca.Name == sName && ca.Level == sLevel).FirstOrDefault();
        }

        /// <summary>
        /// Returns the share of the replacement price that a repair costs. It is 1 when the CI is
        /// null, 0 or below, or when no design life is given; 0 when the CI is 100 or more; and 1
        /// at or below TerminalCI. Otherwise it is (1 - (CI - TerminalCI) / (100 - TerminalCI))
        /// raised to dCostRepairFactor, so TerminalCI 40, CI 70 and factor 2 give (1 - 0.5)² =
        /// 0.25.
        /// </summary>
        public static double RepairAdjustment(RSL_Record sl, double? currentCI, double dCostRepairFactor)
        {
            if ((currentCI ?? 0)> 0)
            {
            
                if (sl != null)
                {
                    if ((currentCI ?? 0) >= 100)
                    {
                        return 0;
                    }
                    else if ((currentCI ?? 0) <= (double?)sl.TerminalCI)
                    {
                        return 1;
                    }
                    else
                    {
                        double dBase = 1;
                        double? dEvalPct = currentCI - sl.TerminalCI;

                        double? dRangePct = 100 - (double?)sl.TerminalCI;

                        double? dRepairPct = dEvalPct / dRangePct;

                        double? dInitPct = dBase - dRepairPct;

                        return System.Math.Pow((double)dInitPct, dCostRepairFactor);
                    }


                }

            }

            // else return the default
            return 1;
        }
        /// <summary>
        /// Uses the same curve, but takes the RSL record from the set by CMC and HVAC zone. When no
        /// record is found, or the CI is null or not positive, the factor is 1.
        /// </summary>
        public static double RepairAdjustment(int iCmc, double? currentCI, double dCostRepairFactor, RSL_Set oRslSet, int iHvacZone)
        {
            RSL_Record oRsl = oRslSet.FindRslRecord(iCmc, iHvacZone);
            if (currentCI>0)
            {
                if (oRsl != null)
                {
                    if (currentCI >= 100)
                    {
                        return 0;
                    }
                    else if (currentCI <= (double)oRsl.TerminalCI)
                    {
                        return 1;
                    }
                    else
                    {
                        double dBase = 1;
                        double dEvalPct = (double) currentCI - (double)oRsl.TerminalCI;

                        double dRangePct = 100 - (double)oRsl.TerminalCI;

                        double dRepairPct = dEvalPct / dRangePct;

                        double dInitPct = dBase - dRepairPct;

                        return System.Math.Pow(dInitPct, dCostRepairFactor);
                    }


                }

            }
            // else return the default
            return 1;

        }

        /// <summary>
        /// UpdateCostsForInflation
        /// </summary>
        public static void UpdateCostsForInflation(List<Component_Section> sections, Inflation_Set oIS, int yearFrom, int yearTo)
        {
            // Rescales only the given sections' ReplacementCost by the ratio of the to and from
            // indexes. Unlike InflationAdjustment it checks only the from index, falling back to 1
            // when that index is not positive.
            int yearFromInflationIndex = InflationIndexByYear(oIS, yearFrom);
            int yearToInflationIndex = InflationIndexByYear(oIS, yearTo);
            double inflationMultiplier = yearFromInflationIndex > 0 ? (double)yearToInflationIndex / yearFromInflationIndex : 1;

            sections.ForEach(s => s.ReplacementCost = s.ReplacementCost * inflationMultiplier);
        }
        /// <summary>
        /// InflationIndexByYear
        /// </summary>
        private static int InflationIndexByYear(Inflation_Set oIS, int iYear)
        {
            // An exact year record returns its Index, with null read as 0, truncated to int.
            // Otherwise it starts from the latest record before the year, or from the earliest
            // record when none is earlier, and compounds that record's Rate once per year up to
            // iYear, rounding at each step. So index 200 in 2018 at rate 0.03 gives 206 for 2019
            // and 212 for 2020, and a year before all records gets the earliest index unchanged.
            var year = (from ir in oIS.Inflation_Records where ir.Inflation_Set == oIS select ir).Where(ir => ir.Year == iYear).FirstOrDefault();
            int iIndex;
            if (year == null)
            {
                // Get the InflationRate for a year BEFORE this one (the earliest year when none is before it).
                var inflationRecords = (from f in oIS.Inflation_Records where f.InflationSet_Link == oIS.InflationSet_ID select f).ToList();
                // The DefaultIfEmpty argument is evaluated even when earlier records exist, and
                // Aggregate throws InvalidOperationException on an empty list. The set therefore
                // needs at least one record whenever the exact year is missing.
                Inflation_Record iir = (inflationRecords.Where(f => f.Year < iYear).DefaultIfEmpty(inflationRecords.Aggregate((i1, i2) => i1.Year < i2.Year ? i1 : i2)).Aggregate((i1, i2) => i1.Year > i2.Year ? i1 : i2));
                iIndex = (int)(iir.Index ?? 0);

                for (int x = (int)iir.Year + 1; x <= iYear; x++)
                {
                    iIndex = (int)Math.Round(iIndex * (1 + (iir.Rate ?? 0)));
                }
               
                return iIndex;
            }
            else
            {
                return (int)(year.Index ?? 0);
            }

        }

        /// <summary>
        /// SizeFactor
        /// </summary>
        private static double SizeFactor(LookupDataManager lookupManager, double dStandard, double dCurrent, string sUseTypeDesc)
        {
            double sCompare;
            if (sUseTypeDesc == "71")
            {
                sCompare = dCurrent;
            }
            else
            {
                if (dStandard == 0)
                {
                    return 1;
                }
                else
                {
                    sCompare = dCurrent / dStandard;
                }
            }

            // Get The Multi
            var oCSF = (from cs in lookupManager.CostHSizeFactors where sCompare >= cs.Lower && sCompare <= cs.Upper select cs).FirstOrDefault();
            if (oCSF != null)
            {
                if (oCSF.Factor == null)
                {
                    return 1;
                }
                else
                {
                    return (double)oCSF.Factor;
                }
            }
            else return 1;

        }

        /// <summary>
        /// RoundToNearest
        /// </summary>
        public static double RoundToNearest(double dVal)
        {
            double dMulti = 0;

            dMulti = 1;

            if (dVal < 100)
            {
                dMulti = 1;
            }
            else if (dVal < 500)
            {
                dMulti = 5;
            }
            else if (dVal < 1000)
            {
                dMulti = 10;
            }
            else if (dVal < 5000)
            {
                dMulti = 50;
            }
            else if (dVal < 10000)
            {
                dMulti = 100;
            }
            else if (dVal < 50000)
            {
                dMulti = 500;
            }
            else
            {
                dMulti = 1000;
            }

            if ((dVal % dMulti) == 0)
            {
                return dVal < 100 ? Convert.ToInt32(dVal) : dVal;
            }
            else
            {
                return (Math.Truncate(dVal / dMulti) * dMulti) + dMulti;
            }


        }
    }

}
