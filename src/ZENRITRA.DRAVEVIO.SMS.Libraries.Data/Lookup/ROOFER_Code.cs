/*
 * Exposes one row of the ROOFER_Codes lookup table as a read-only IROOFER_Code, converting each
 * column on access and lazily loading the linked RoofType and RooferCodeType through the
 * persistence manager the row was loaded with. GetByID never returns null: a missing row is
 * replaced by a shared placeholder whose members return "N/A", -1, true/false or null. Instances
 * sort by Sequence.
 */
using System;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;
using Microsoft.VisualBasic.CompilerServices;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
	public class ROOFER_Code : LookupDBAccess, IComparable, IComparable<ROOFER_Code>, IROOFER_Code
	{
		private const string TABLE = "ROOFER_Codes";
		private const string ID_COL = "RC_ID";
		protected override string IdColumnName => ID_COL;
		protected override string TableName => TABLE;

		private RooferCodeType m_CodeType;

		private RoofType m_RoofType;

		/// <summary>
		/// PM.GetObject fills the object built from the id and returns it, or null when no row
		/// exists, in which case the shared Empty placeholder is returned.
		/// </summary>
		public static IROOFER_Code GetByID(IPersistenceManager PM, int id)
		{
			var newCode = new ROOFER_Code(id);
			var code = PM.GetObject(ref newCode);
			return code ?? Empty;
		}
		public ROOFER_Code()
		{
		}
		public ROOFER_Code(int id) : base(id, "ROOFER_Code")
		{
		}

		public static IROOFER_Code Empty => ROOFER_Code_Empty.Empty;

		private class ROOFER_Code_Empty : IROOFER_Code
		{
			/// <summary>
			/// Created on first read and then reused, so every missing lookup yields the same
			/// instance.
			/// </summary>
			private static IROOFER_Code SingletonEmpty = null;
			public static IROOFER_Code Empty
			{
				get
				{
					if (SingletonEmpty == null)
					{
						SingletonEmpty = new ROOFER_Code_Empty();
					}
					return SingletonEmpty;
				}
			}
			public bool AllowVisualInspection => true;
			public string Code => "N/A";
			public string Description => "N/A";
			public string Division => "N/A";
			public bool Exclusive => false;
			public int Family => -1;
			public string FullCode => "N/A";
			public int ID => -1;
			public RoofType RoofType => null;
			public int Sequence => -1;
			public Units_Conversion.UnitType? UoM => null;

			public RooferCodeType RooferCodeType => null;

			public ROOFER_Code_Empty()
			{
			}
		}

		public int ID => Convert.ToInt32(base[ID_COL]);
		public string Description => Convert.ToString(base["Description"]);
		public int Sequence => Convert.ToInt32(base["Sequence"]);
		public bool AllowVisualInspection => Convert.ToBoolean(base["AllowVisualInspection"]);
		public bool Exclusive => Convert.ToBoolean(base["ExclusiveFlag"]);
		public string Division => Convert.ToString(base["Division"]);
		public string Code => Convert.ToString(base["Code"]);
		/// <summary>
		/// Joins Division and Code with no separator, so Division "07" and Code "12" give "0712".
		/// </summary>
		public string FullCode => Convert.ToString(Operators.ConcatenateObject(base["Division"], base["Code"]));
		public int Family => Convert.ToInt32(base["Family"]);
		public Units_Conversion.UnitType? UoM
		{
			get
			{
				Units_Conversion.UnitType? retVal;
				var value = base["UoM_ID"];
				// A null, or a value equal to the base's RetValueWhenNumericIsNull marker, means
				// no unit; anything else is cast straight to the enum, so a stored 3 becomes
				// (UnitType)3.
				if (value == null || Operators.ConditionalCompareObjectEqual(value, RetValueWhenNumericIsNull, false))
					retVal = null;
				else
					retVal = (Units_Conversion.UnitType)Convert.ToInt32(value);
				return retVal;
			}
		}

		public RoofType RoofType
		{
			get
			{
				// The loaded RoofType is kept for later reads; if the lookup returns null, the
				// next read queries again.
				m_RoofType = m_RoofType ?? RoofType.GetByID(base.PM, Convert.ToInt32(base["RoofType"]));
				return m_RoofType;
			}
		}

		public RooferCodeType RooferCodeType
		{
			get
			{
				if (m_CodeType == null)
				{
					m_CodeType = RooferCodeType.GetByID(base.PM, (RooferCodeType.CodeType) Convert.ToInt32(base["CodeType_ID"]));
				}
				return m_CodeType;
			}
		}

		public int CompareTo(object other)
		{
			var result = 0;
			// Anything that is not a ROOFER_Code, null included, counts as equal (0) rather than
			// throwing.
			if (other is ROOFER_Code)
			{
				var o = (ROOFER_Code)other;
				result = Sequence.CompareTo(o.Sequence);
			}
			return result;
		}

		public int CompareTo(ROOFER_Code other)
		{
			return Sequence.CompareTo(other.Sequence);
		}
	}
}
