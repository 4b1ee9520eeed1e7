/*
 * A house entry belonging to a building, identified by its own key and a building key. It holds
 * class, type, number, multi-unit and comment fields.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    using System;
    
    public class Building_House
    {
        public System.Guid BLDG_HOUSE_ID { get; set; }
        public System.Guid BLDG_HOUSE_BLDG_ID { get; set; }
        public Nullable<short> BLDG_HOUSE_CLASS_LINK { get; set; }
        public string BLDG_HOUSE_TYPE { get; set; }
        public string BLDG_HOUSE_NO { get; set; }
        public string BLDG_HOUSE_MULTI { get; set; }
        public Nullable<short> BLDG_HOUSE_MULTI_NO { get; set; }
        public string BLDG_HOUSE_COMMENTS { get; set; }
    
        /// <summary>
        /// Nothing here keeps this reference in step with BLDG_HOUSE_BLDG_ID.
        /// </summary>
        public virtual Facility Facility { get; set; }
    }
}
