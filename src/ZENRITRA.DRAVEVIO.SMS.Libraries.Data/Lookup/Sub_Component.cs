/*
 * Sub-component row with a description and a unit-of-measure link held in SUB_COMP_UNITS_ID. The
 * Units_Conversion it points to is loaded on first read and cached, and the private setter keeps
 * the cache and the key column in step.
 */
using System;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
	public class Sub_Component : LookupDBAccess
	{
		private const string TABLE = "RO_Sub_Component";
		private const string ID_COL = "SUB_COMP_ID";

		private Units_Conversion m_UoM;

		protected override string IdColumnName => ID_COL;
		protected override string TableName => TABLE;
		public int ID => Convert.ToInt32(base[ID_COL]);
		public string Description => Convert.ToString(base["SUB_COMP_DESC"]);

		public Units_Conversion UnitConversion
		{
			get
			{
				if (m_UoM == null)
				{
					// A key-only stub is built and then swapped for the object GetObject loads;
					// Convert.ToInt32 turns a null key into 0, so 0 is the id looked up.
					m_UoM = new Units_Conversion(Convert.ToInt32(base["SUB_COMP_UNITS_ID"]));
					DataObject unitConversion = m_UoM;
					m_UoM = (Units_Conversion) GetObject(ref unitConversion);
				}
				return m_UoM;
			}
		}

		private Units_Conversion UnitConversionLink
		{
			set
			{
				// Caching the assigned object first means the getter returns it at once, without a
				// load.
				m_UoM = value;
				if (value == null)
				{
					base["SUB_COMP_UNITS_ID"] = null;
				}
				else
				{
					base["SUB_COMP_UNITS_ID"] = m_UoM.ID;
				}
			}
		}

		public Sub_Component() {}

		public Sub_Component(int iID) : base(iID, "Sub_Component") {}
	}
}
