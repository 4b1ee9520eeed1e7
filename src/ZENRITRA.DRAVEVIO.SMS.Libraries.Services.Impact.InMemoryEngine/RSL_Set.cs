/*
 * RSL set entity holding its records, with a lookup that finds a component-section record for a
 * CMC ID and an HVAC zone.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Spatial;
using System.Linq;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    public class RSL_Set
    {
        public RSL_Set()
        {
            RSL_Records = new HashSet<RSL_Record>();
        }

        public System.Guid RSLSet_ID { get; set; }
        public string RSLSet_Name { get; set; }
        public Guid? Owner_ID { get; set; }
        public int? Role_ID { get; set; }
        public bool? UpdateCurves { get; set; }

        public virtual ICollection<RSL_Record> RSL_Records { get; set; }

        public RSL_Record FindRslRecord(int cmcId, int iHvacZone)
        {
            var results =
                RSL_Records.Where(
                    r => (r.Key1 == cmcId && r.ReferenceLevel == (int)ReferenceLevel.Level.ComponentSection && (r.HVACZone == iHvacZone ||
                          r.HVACZone == 0)));
            // Records of the exact zone sort first and zone 0 serves as fallback: with zones 0 and
            // 3 stored, zone 3 finds the 3 record and zone 5 finds the 0 record; no match gives
            // null.
            return results.OrderByDescending(r => r.HVACZone == iHvacZone).FirstOrDefault();
        }
    }
}
