/*
 * Describes one measure: its name, data type, category and class level, and string fields for a
 * query, its key, lookup, member, value and system id fields. It also keeps string bounds, an
 * interval link, and flags for where the measure is shown or used. It points to its
 * MeasureDataType and owns a set of QueryLine entries.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    using System;
    using System.Collections.Generic;
    
    public class MeasureType
    {
        /// <summary>
        /// Creates QueryLines as an empty HashSet so a new instance can take lines at once.
        /// </summary>
        public MeasureType()
        {
            this.QueryLines = new HashSet<QueryLine>();
        }
    
        public System.Guid MT_ID { get; set; }
        public string Name { get; set; }
        public Nullable<int> MeasureDataTypeId { get; set; }
        public string Category { get; set; }
        public Nullable<int> ClassLevel { get; set; }
        public string QueryValue { get; set; }
        public string KeyField { get; set; }
        public string QueryLookUp { get; set; }
        public string DataMemberField { get; set; }
        public string DataValueField { get; set; }
        /// <summary>
        /// The bounds are strings, so any numeric comparison has to parse them first.
        /// </summary>
        public string MinValue { get; set; }
        public string MaxValue { get; set; }
        public bool IsPartOf { get; set; }
        public string IntervalLink { get; set; }
        public bool TimeSeries { get; set; }
        public bool HasUII { get; set; }
        public bool Display_Policy { get; set; }
        public bool Display_Prioritization { get; set; }
        public bool Display_GIS { get; set; }
        public bool Display_Funding { get; set; }
        public bool BUILDER_Use { get; set; }
        public bool ROOFER_Use { get; set; }
        public string SysIDField { get; set; }
    
        /// <summary>
        /// This class does not keep this reference in step with MeasureDataTypeId.
        /// </summary>
        public virtual MeasureDataType MeasureDataType { get; set; }
        public virtual ICollection<QueryLine> QueryLines { get; set; }
    }
}
