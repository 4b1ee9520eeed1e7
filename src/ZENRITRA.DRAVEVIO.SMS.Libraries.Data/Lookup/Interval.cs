/*
 * Wraps a writable row of the Interval table keyed by a Guid in IntervalID. Each row is a named
 * numeric range between Minimum and Maximum, with a type, a color and an order. Instances sort by
 * Order, not by name.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Runtime.CompilerServices;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
	public class Interval : LookupDBAccess, IComparable
	{
		public Interval()
		{
		}

		public Interval(Guid gID) : base(gID, "Interval")
		{
		}

		protected override string IdColumnName
		{
			get
			{
				return Interval.ID_COL;
			}
		}

		protected override string TableName
		{
			get
			{
				return Interval.TABLE;
			}
		}

		public Guid ID
		{
			get
			{
				// A null cell gives Guid.Empty, and any non-Guid value throws on the unbox.
				object cellValue = base.get_CellValue(Interval.ID_COL);
				Guid result;
				if (cellValue == null)
				{
					result = default(Guid);
				}
				else
				{
					result = (Guid)cellValue;
				}
				return result;
			}
		}

		/// <summary>
		/// The getter returns the key's string form or null. The setter parses the text with new
		/// Guid and throws FormatException if it is malformed.
		/// </summary>
		private string IDString
		{
			get
			{
				return Conversions.ToString(RuntimeHelpers.GetObjectValue(Interaction.IIf(Information.IsNothing(RuntimeHelpers.GetObjectValue(base.get_CellValue(Interval.ID_COL))), null, base.get_CellValue(Interval.ID_COL).ToString())));
			}
			set
			{
				base.set_CellValue(Interval.ID_COL, new Guid(value));
			}
		}

		public string Name
		{
			get
			{
				return Conversions.ToString(base.get_CellValue("IntervalName"));
			}
			set
			{
				base.set_CellValue("IntervalName", value);
			}
		}

		public int Color
		{
			get
			{
				return Conversions.ToInteger(base.get_CellValue("Color"));
			}
			set
			{
				base.set_CellValue("Color", value);
			}
		}

		public short Order
		{
			get
			{
				// IntervalOrder is narrowed to short, so values outside -32768 to 32767 throw
				// OverflowException.
				return Conversions.ToShort(base.get_CellValue("IntervalOrder"));
			}
			set
			{
				base.set_CellValue("IntervalOrder", value);
			}
		}

		public string Type
		{
			get
			{
				return Conversions.ToString(base.get_CellValue("IntervalType"));
			}
			set
			{
				base.set_CellValue("IntervalType", value);
			}
		}

		/// <summary>
		/// Maximum and Minimum are independent double cells, and each setter stores its value
		/// unchanged.
		/// </summary>
		public double Maximum
		{
			get
			{
				return Conversions.ToDouble(base.get_CellValue("Maximum"));
			}
			set
			{
				base.set_CellValue("Maximum", value);
			}
		}

		public double Minimum
		{
			get
			{
				return Conversions.ToDouble(base.get_CellValue("Minimum"));
			}
			set
			{
				base.set_CellValue("Minimum", value);
			}
		}

		public virtual int CompareTo(object oObject)
		{
			int result = default(int);
			if (oObject is Interval)
			{
				Interval interval = (Interval)oObject;
				// Orders numerically by the short Order. For example, Order 2 against Order 5
				// returns a negative value, so the first sorts earlier. A non-Interval argument
				// returns 0.
				result = this.Order.CompareTo(interval.Order);
			}
			return result;
		}

		private const string TABLE = "Interval";

		private const string ID_COL = "IntervalID";
	}
}
