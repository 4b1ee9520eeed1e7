/*
 * One inspection of a component section, with its samples and a link to the next inspection. CI
 * and CCI are read straight from their fields. Setting either also copies the value to the owning
 * section when that section reports this inspection as its latest for a given date.
 * InspectionSource maps the stored source text to an enum. CompareTo sorts inspections newest
 * first.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    using System;
    using System.Collections.Generic;
    
    public class Inspection_Data : IComparable
    {
        /// <summary>
        /// Starts with an empty sample set, so Samples is never null after construction.
        /// </summary>
        public Inspection_Data()
        {
            this.Samples = new HashSet<Sample_Data>();
        }
    
        public System.Guid INSP_DATA_ID { get; set; }
        public System.Guid INSP_DATA_SEC_ID { get; set; }
        public Nullable<System.DateTime> InspectionDate { get; set; }
        public bool Sampling { get; set; }
        public Nullable<short> INSP_DATA_CI { get; set; }
        public Nullable<short> INSP_DATA_CCI { get; set; }
        public string INSP_Source { get; set; }
        public Nullable<short> INSP_DATA_TYPE { get; set; }
        public virtual Component_Section Component_Section { get; set; }
        public System_Component Component { get; set; }
        public Inspection_Data NextInspection { get; set; }
        public virtual ICollection<Sample_Data> Samples { get; set; }

        public string Comments { get; set; }

        public bool IsSectionCritical { get; set; }

        public enum Sources
        {
            InstallDate = 0,
            Inspection = 1,
            WorkComp = 2,
            RapidInspection = 3,
            Roofer = 4,
            RooferRepairProject = 5
        }

        /// <summary>
        /// Initializes a new instance of the Inspection_Data class.
        /// </summary>
        protected internal Inspection_Data(Component_Section ParentSection, DateTime InspDate, bool bAddFirstSample) : this()
        {
            // Gives the inspection a new ID, binds it to its section and marks it as not sampled.
            // The source is stored as the text Inspection through the InspectionSource setter.
            this.INSP_DATA_ID = System.Guid.NewGuid();
            this.Component_Section = ParentSection;
            this.InspectionDate = InspDate;
            this.InspectionSource = Sources.Inspection;
            this.Sampling = false;
            this.INSP_DATA_TYPE = 2;
        }

        #region Methods
        public Nullable<short> CCI()
        {
            Nullable<short> functionReturnValue = default(Nullable<short>);

            functionReturnValue = this.INSP_DATA_CCI;
            return functionReturnValue;
        }
        public void SetCCI(Nullable<short> value, Nullable<DateTime> currentDate = null)
        {
            // The field is always written first; the section follows only when the check below
            // passes. Component_Section must be set, or the call throws NullReferenceException.
            this.INSP_DATA_CCI = value;

            // With no date given, the latest inspection is judged as of now.
            if (currentDate == null)
            {
                currentDate = DateTime.Now;
            }

            // Update parent Section CCI if this is the latest inspection for the section
            if (this.Component_Section.LatestInspectionData(currentDate) == this)
            {
                // == compares references here, since Inspection_Data defines no equality operator.
                // Only this very object updates the section, not another object with the same ID.
                this.Component_Section.CCI = value;
            }
        }
        public Nullable<short> CI()
        {
            Nullable<short> functionReturnValue = default(Nullable<short>);

            functionReturnValue = this.INSP_DATA_CI;
            return functionReturnValue;
        }
        public void SetCI(Nullable<short> value, Nullable<DateTime> currentDate = null)
        {
            // Same sequence as SetCCI, applied to CI and the section's CI.
            this.INSP_DATA_CI = value;

            if (currentDate == null)
            {
                currentDate = DateTime.Now;
            }

            // Update parent Section CI if this is the latest inspection for the section
            if (this.Component_Section.LatestInspectionData(currentDate) == this)
            {
                this.Component_Section.CI = value;
            }
        }

        public Sources InspectionSource
        {
            get
            {
                // Matching ignores case, so RAPIDINSPECTION gives RapidInspection. Null or
                // unrecognized text falls to the default, Inspection.
                switch (this.INSP_Source?.ToLower())
                {
                    case "roofer":
                        return Sources.Roofer;
                    case "installdate":
                        return Sources.InstallDate;
                    case "workcomp":
                        return Sources.WorkComp;
                    case "rapidinspection":
                        return Sources.RapidInspection;
                    case "rooferrepairproject":
                        return Sources.RooferRepairProject;
                    default:
                        return Sources.Inspection;
                }
            }
            set
            {
                // Stores the enum name, e.g. WorkComp, which the getter reads back to the same
                // value. The enum's numbers are not stored.
                this.INSP_Source = value.ToString();
            }
        }

        public int CompareTo(object obj)
        {
            if (obj is Inspection_Data)
            {
                var other = (Inspection_Data)obj;
                // Negating the date comparison makes Sort put later dates first: a later
                // inspection compared with an earlier one returns -1. Both InspectionDate values
                // must be set, or .Value throws InvalidOperationException.
                return DateTime.Compare(this.InspectionDate.Value, other.InspectionDate.Value) * -1;    // multiply by -1 to order by DESC
            }
            else
            {
                // Any other argument, null included, throws NotSupportedException.
                throw new NotSupportedException();
            }
        }
        #endregion
    }
}
