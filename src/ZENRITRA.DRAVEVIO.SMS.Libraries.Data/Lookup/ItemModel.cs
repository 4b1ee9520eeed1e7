/*
 * Wraps a row of the ItemModel table keyed by an integer ID. Every other property is a settable
 * cell, converted to int, short, bool, double or string on read and passed through unchanged on
 * write. Nothing here ties fields together, so pairs such as MinYrBlt and MaxYrBlt are stored
 * independently.
 */
using Microsoft.VisualBasic.CompilerServices;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
	public class ItemModel : LookupDBAccess
	{
		public ItemModel()
		{
		}

		public ItemModel(int iID) : base(iID, "ItemModel")
		{
		}

		protected override string IdColumnName
		{
			get
			{
				return ItemModel.ID_COL;
			}
		}

		protected override string TableName
		{
			get
			{
				return ItemModel.TABLE;
			}
		}

		public int ID
		{
			get
			{
				return Conversions.ToInteger(base.get_CellValue(ItemModel.ID_COL));
			}
		}

		public int CMC_ID
		{
			get
			{
				return Conversions.ToInteger(base.get_CellValue("CMC_ID"));
			}
			set
			{
				base.set_CellValue("CMC_ID", value);
			}
		}

		public short BldgSystem
		{
			get
			{
				// Short-typed cells such as BldgSystem, Floors, HVACZone and the year bounds throw
				// OverflowException on read if the stored value is outside the short range.
				return Conversions.ToShort(base.get_CellValue("BldgSystem"));
			}
			set
			{
				base.set_CellValue("BldgSystem", value);
			}
		}

		public string Category
		{
			get
			{
				return Conversions.ToString(base.get_CellValue("Category"));
			}
			set
			{
				base.set_CellValue("Category", value);
			}
		}

		public short Floors
		{
			get
			{
				return Conversions.ToShort(base.get_CellValue("Floors"));
			}
			set
			{
				base.set_CellValue("Floors", value);
			}
		}

		public bool Historic
		{
			get
			{
				// Conversions.ToBoolean accepts numeric values, where nonzero means true, and
				// strings such as "True" or "False". Other text throws InvalidCastException.
				return Conversions.ToBoolean(base.get_CellValue("Historic"));
			}
			set
			{
				base.set_CellValue("Historic", value);
			}
		}

		public short HVACZone
		{
			get
			{
				return Conversions.ToShort(base.get_CellValue("HVACZone"));
			}
			set
			{
				base.set_CellValue("HVACZone", value);
			}
		}

		public short MaxYrBlt
		{
			get
			{
				return Conversions.ToShort(base.get_CellValue("MaxYrBlt"));
			}
			set
			{
				base.set_CellValue("MaxYrBlt", value);
			}
		}

		public short MinYrBlt
		{
			get
			{
				return Conversions.ToShort(base.get_CellValue("MinYrBlt"));
			}
			set
			{
				base.set_CellValue("MinYrBlt", value);
			}
		}

		public string MModel
		{
			get
			{
				return Conversions.ToString(base.get_CellValue("MModel"));
			}
			set
			{
				base.set_CellValue("MModel", value);
			}
		}

		public double Multiplier
		{
			get
			{
				// Multiplier is read as a double, so integer cells widen without loss.
				return Conversions.ToDouble(base.get_CellValue("Multiplier"));
			}
			set
			{
				base.set_CellValue("Multiplier", value);
			}
		}

		public string UM
		{
			get
			{
				return Conversions.ToString(base.get_CellValue("UM"));
			}
			set
			{
				base.set_CellValue("UM", value);
			}
		}

		public int DOD_CMC_ID
		{
			get
			{
				// DOD_CMC_ID sits beside CMC_ID as a separate int cell, and setting one does not
				// touch the other.
				return Conversions.ToInteger(base.get_CellValue("DOD_CMC_ID"));
			}
			set
			{
				base.set_CellValue("DOD_CMC_ID", value);
			}
		}

		private const string TABLE = "ItemModel";

		private const string ID_COL = "ID";
	}
}
