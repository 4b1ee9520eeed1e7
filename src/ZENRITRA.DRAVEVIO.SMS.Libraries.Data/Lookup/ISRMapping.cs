/*
 * Represents a writable row of the ISRMapping table keyed by a Guid. Each property reads or writes
 * one named cell through the base CellValue accessors. Twenty-one numbered columns, named simply
 * "1" to "21", appear as Field1 to Field21 alongside Book and ISRSCat.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Runtime.CompilerServices;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
	public class ISRMapping : LookupDBAccess
	{
		public ISRMapping()
		{
		}

		public ISRMapping(Guid gID) : base(gID, "ISRMapping")
		{
		}

		protected override string IdColumnName
		{
			get
			{
				return ISRMapping.ID_COL;
			}
		}

		protected override string TableName
		{
			get
			{
				return ISRMapping.TABLE;
			}
		}

		public Guid ID
		{
			get
			{
				// A missing cell yields Guid.Empty instead of failing the unbox. Any non-null
				// value must already be a boxed Guid, or the cast throws InvalidCastException.
				object cellValue = base.get_CellValue(ISRMapping.ID_COL);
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
		/// Gives a text view of the key. The getter returns the Guid's string form or null. The
		/// setter parses text with new Guid, which throws FormatException on malformed text and
		/// ArgumentNullException on null.
		/// </summary>
		private string IDString
		{
			get
			{
				return Conversions.ToString(RuntimeHelpers.GetObjectValue(Interaction.IIf(Information.IsNothing(RuntimeHelpers.GetObjectValue(base.get_CellValue(ISRMapping.ID_COL))), null, base.get_CellValue(ISRMapping.ID_COL).ToString())));
			}
			set
			{
				base.set_CellValue(ISRMapping.ID_COL, new Guid(value));
			}
		}

		/// <summary>
		/// Column names are bare numbers, so Field1 reads column "1". The properties are declared
		/// in string order (1, 10 to 19, 2, 20, 21, 3 to 9), not numeric order.
		/// </summary>
		public short Field1
		{
			get
			{
				// ToShort parses strings and narrows numbers, and throws OverflowException outside
				// -32768 to 32767. The same holds for every numbered field and for Book.
				return Conversions.ToShort(base.get_CellValue("1"));
			}
			set
			{
				// The short is boxed as it is into the cell; the only range check is the one the
				// type itself imposes.
				base.set_CellValue("1", value);
			}
		}

		public short Field10
		{
			get
			{
				return Conversions.ToShort(base.get_CellValue("10"));
			}
			set
			{
				base.set_CellValue("10", value);
			}
		}

		public short Field11
		{
			get
			{
				return Conversions.ToShort(base.get_CellValue("11"));
			}
			set
			{
				base.set_CellValue("11", value);
			}
		}

		public short Field12
		{
			get
			{
				return Conversions.ToShort(base.get_CellValue("12"));
			}
			set
			{
				base.set_CellValue("12", value);
			}
		}

		public short Field13
		{
			get
			{
				return Conversions.ToShort(base.get_CellValue("13"));
			}
			set
			{
				base.set_CellValue("13", value);
			}
		}

		public short Field14
		{
			get
			{
				return Conversions.ToShort(base.get_CellValue("14"));
			}
			set
			{
				base.set_CellValue("14", value);
			}
		}

		public short Field15
		{
			get
			{
				return Conversions.ToShort(base.get_CellValue("15"));
			}
			set
			{
				base.set_CellValue("15", value);
			}
		}

		public short Field16
		{
			get
			{
				return Conversions.ToShort(base.get_CellValue("16"));
			}
			set
			{
				base.set_CellValue("16", value);
			}
		}

		public short Field17
		{
			get
			{
				return Conversions.ToShort(base.get_CellValue("17"));
			}
			set
			{
				base.set_CellValue("17", value);
			}
		}

		public short Field18
		{
			get
			{
				return Conversions.ToShort(base.get_CellValue("18"));
			}
			set
			{
				base.set_CellValue("18", value);
			}
		}

		public short Field19
		{
			get
			{
				return Conversions.ToShort(base.get_CellValue("19"));
			}
			set
			{
				base.set_CellValue("19", value);
			}
		}

		public short Field2
		{
			get
			{
				return Conversions.ToShort(base.get_CellValue("2"));
			}
			set
			{
				base.set_CellValue("2", value);
			}
		}

		public short Field20
		{
			get
			{
				return Conversions.ToShort(base.get_CellValue("20"));
			}
			set
			{
				base.set_CellValue("20", value);
			}
		}

		public short Field21
		{
			get
			{
				return Conversions.ToShort(base.get_CellValue("21"));
			}
			set
			{
				base.set_CellValue("21", value);
			}
		}

		public short Field3
		{
			get
			{
				return Conversions.ToShort(base.get_CellValue("3"));
			}
			set
			{
				base.set_CellValue("3", value);
			}
		}

		public short Field4
		{
			get
			{
				return Conversions.ToShort(base.get_CellValue("4"));
			}
			set
			{
				base.set_CellValue("4", value);
			}
		}

		public short Field5
		{
			get
			{
				return Conversions.ToShort(base.get_CellValue("5"));
			}
			set
			{
				base.set_CellValue("5", value);
			}
		}

		public short Field6
		{
			get
			{
				return Conversions.ToShort(base.get_CellValue("6"));
			}
			set
			{
				base.set_CellValue("6", value);
			}
		}

		public short Field7
		{
			get
			{
				return Conversions.ToShort(base.get_CellValue("7"));
			}
			set
			{
				base.set_CellValue("7", value);
			}
		}

		public short Field8
		{
			get
			{
				return Conversions.ToShort(base.get_CellValue("8"));
			}
			set
			{
				base.set_CellValue("8", value);
			}
		}

		public short Field9
		{
			get
			{
				return Conversions.ToShort(base.get_CellValue("9"));
			}
			set
			{
				base.set_CellValue("9", value);
			}
		}

		/// <summary>
		/// Book shares the short conversion of the numbered fields but uses its own named column.
		/// </summary>
		public short Book
		{
			get
			{
				return Conversions.ToShort(base.get_CellValue("Book"));
			}
			set
			{
				base.set_CellValue("Book", value);
			}
		}

		/// <summary>
		/// ISRSCat is free text, and the setter passes the string through unchanged.
		/// </summary>
		public string ISRSCat
		{
			get
			{
				return Conversions.ToString(base.get_CellValue("ISRSCat"));
			}
			set
			{
				base.set_CellValue("ISRSCat", value);
			}
		}

		/// <summary>
		/// The table name has no RO_ prefix, unlike the lookups in this folder whose properties
		/// have no setters.
		/// </summary>
		private const string TABLE = "ISRMapping";

		private const string ID_COL = "ID";
	}
}
