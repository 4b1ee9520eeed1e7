/*
 * Names a data type by code and name, and collects the MeasureType entries that refer to it.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    using System.Collections.Generic;
    
    public class MeasureDataType
    {
        /// <summary>
        /// Starts MeasureTypes empty so entries can be added without a null check.
        /// </summary>
        public MeasureDataType()
        {
            this.MeasureTypes = new HashSet<MeasureType>();
        }
    
        public int MeasureDataTypeId { get; set; }
        public string DataTypeCode { get; set; }
        public string DataTypeName { get; set; }
    
        public virtual ICollection<MeasureType> MeasureTypes { get; set; }
    }
}
