/*
 * Wraps one RSL_Model row, keyed by a Guid, with read/write numeric properties for age and CI
 * bounds, a model number and two values. Each getter converts the named column on read, and each
 * setter writes the new value into the same column of the base's store.
 */
using System;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
	public class RSL_Model : LookupDBAccess
	{
		private const string TABLE = "RSL_Model";
		private const string ID_COL = "ID";
		protected override string IdColumnName => ID_COL;
		protected override string TableName => TABLE;

		public RSL_Model()
		{
		}
		public RSL_Model(Guid gID) : base(gID, TABLE)
		{
		}

		public Guid ID
		{
			get
			{
				// A missing key gives Guid.Empty instead of a failed cast.
				if (base[ID_COL] == null)
				{
					return new Guid();
				}
				return (Guid) base[ID_COL];
			}
		}

		private string IDString {
			get
			{
				return base[ID_COL].ToString();
			}
			set
			{
				base[ID_COL] = new Guid(value);
			}
		}

		public double AgeLower
		{
			get
			{
				return Convert.ToDouble(base["AgeLower"]);
			}
			set
			{
				base["AgeLower"] = value;
			}
		}
		public double AgeUpper
		{
			get
			{
				return Convert.ToDouble(base["AgeUpper"]);
			}
			set
			{
				base["AgeUpper"] = value;
			}
		}

		public int CILower
		{
			get
			{
				return Convert.ToInt32(base["CILower"]);
			}
			set
			{
				base["CILower"] = value;
			}
		}
		public int CIUpper
		{
			get
			{
				return Convert.ToInt32(base["CIUpper"]);
			}
			set
			{
				base["CIUpper"] = value;
			}
		}
		public int ModelNumber
		{
			get
			{
				return Convert.ToInt32(base["ModelNumber"]);
			}
			set
			{
				base["ModelNumber"] = value;
			}
		}
		public double Value
		{
			get
			{
				return Convert.ToDouble(base["Value"]);
			}
			set
			{
				base["Value"] = value;
			}
		}
		public double Value_A
		{
			get
			{
				return Convert.ToDouble(base["Value_A"]);
			}
			set
			{
				base["Value_A"] = value;
			}
		}
	}
}
