/*
 * Read-only seismic code row whose ID is exposed as a string; instances sort by Code.
 */
using System;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
	public class SeismicCode : LookupDBAccess, IComparable
	{
		private const string TABLE = "RO_SeismicCode";
		private const string ID_COL = "ID";
		protected override string IdColumnName => ID_COL;
		protected override string TableName => TABLE;

		public string Description => Convert.ToString(base["Description"]);
		public string ID => Convert.ToString(base[ID_COL]);
		public string Code => Convert.ToString(base["Code"]);
		public string CodeType => Convert.ToString(base["CodeType"]);

		public SeismicCode()
		{
		}
		public SeismicCode(int iID) : base(iID, "SeismicCode")
		{
		}

		/// <summary>
		/// string.Compare accepts null codes, and a non-SeismicCode argument gives 0; being
		/// virtual, a subclass can replace the order.
		/// </summary>
		public virtual int CompareTo(object obj)
		{
			var result = 0;
			if (obj is SeismicCode)
			{
				var sc = (SeismicCode) obj;
				result = string.Compare(Code, sc.Code);
			}
			return result;
		}
	}
}
