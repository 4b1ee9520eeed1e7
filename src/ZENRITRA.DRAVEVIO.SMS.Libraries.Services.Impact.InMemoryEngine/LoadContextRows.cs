/*
 * Target classes for rows read by column name, so each property must match the name of a returned
 * column. Rows that only need to be tied to a facility derive from FacilityDataRow. Rows for
 * buildings, sections and work items derive from those entity classes instead, so a row fills the
 * entity's properties directly. Where they need a facility id, those classes declare their own
 * FacID.
 */
using System;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    // Row shapes of the stored procedure bn_LoadPriMan_GetFacilityData, one for each selector that
    // ScenarioManager.LoadContext reads (Database.SqlQuery<T> fills them by column name).
    // Every row of a facility's data carries the facility's id (FacID).
    public class FacilityDataRow
    {
        /// <summary>
        /// Nullable, so a NULL facility id reads as null rather than failing the read.
        /// </summary>
        public Guid? FacID { get; set; }
    }

    /// <summary>Selector 1: the organizations above each facility, with their books and budget usage.</summary>
    public class Building_OrganizationHeirarchy_BudgetUsage : FacilityDataRow { }

    /// <summary>Selector 2: the facilities (buildings) with their organizations.</summary>
    public class Facility_Building_OrganizationHeirarchy : Building
    {
        /// <summary>
        /// Declared here because this class derives from Building rather than FacilityDataRow.
        /// </summary>
        public Guid? FacID { get; set; }
    }

    /// <summary>Selector 3: the systems of each facility.</summary>
    public class Facility_System_OrganizationHeirarchy : FacilityDataRow { }

    /// <summary>Selector 4: the houses of each facility.</summary>
    public class Facility_House_OrganizationHeirarchy : FacilityDataRow { }

    /// <summary>Selector 5: the functional areas of each facility.</summary>
    public class FunctionalArea_OrganizationHeirarchy : FacilityDataRow { }

    /// <summary>Selector 8: the components of each system.</summary>
    public class Component_System_Section_OrganizationHeirarchy : FacilityDataRow { }

    /// <summary>Selector 9: the sections of each component.</summary>
    public class Component_Section_OrganizationHeirarchy : Component_Section
    {
        /// <summary>
        /// Declared here because this class derives from Component_Section rather than
        /// FacilityDataRow.
        /// </summary>
        public Guid? FacID { get; set; }
    }

    /// <summary>Selectors 10 and 110: the inspections of each section.</summary>
    public class InspectionData_Section_OrganizationHeirarchy : FacilityDataRow { }

    /// <summary>Selector 11: each inspection with its section and the inspection before it.</summary>
    public class InspectionData
    {
        public Guid ID { get; set; }
        /// <summary>
        /// Nullable, so a row whose previous inspection or section link is NULL reads as null.
        /// </summary>
        public Guid? PreviousInspectionID { get; set; }
        public Guid? SectionLink { get; set; }
    }

    /// <summary>Selector 12: the samples of the inspections.</summary>
    public class Sample
    {
        public Guid ID { get; set; }
    }

    /// <summary>Selector 130: the samples ordered by inspection.</summary>
    public class SampleBranch_OrganizationHeirarchy_BudgetUsage_Sample : FacilityDataRow { }

    /// <summary>Selectors 13 and 14: the work items of the first and the previous fiscal years.</summary>
    public class WorkItem_Complex_House_System_SubSection_Section_Component : WorkItem { }

    /// <summary>Selector 15: the sample locations.</summary>
    public class SampleLocation_Sample_InspectionData_FunctionalArea_Section : FacilityDataRow { }
}
