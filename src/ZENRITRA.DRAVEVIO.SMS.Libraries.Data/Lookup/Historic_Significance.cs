/*
 * Exposes one row of RO_Historic_Significance, keyed by a string ID rather than a number. Its
 * description, caption and ID are read from named columns, and instances sort by caption.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
	public class Historic_Significance : LookupDBAccess, IComparable
	{
		public Historic_Significance()
		{
		}

		public Historic_Significance(string sID) : base(sID, "Historic_Significance")
		{
		}

		protected override string IdColumnName
		{
			get
			{
				return Historic_Significance.ID_COL;
			}
		}

		protected override string TableName
		{
			get
			{
				return Historic_Significance.TABLE;
			}
		}

		public string Description
		{
			get
			{
				return Conversions.ToString(base.get_CellValue("HIST_SIG_DESC"));
			}
		}

		public string ID
		{
			get
			{
				// The key is text, so it goes through ToString and not ToInteger as in the
				// int-keyed lookups.
				return Conversions.ToString(base.get_CellValue(Historic_Significance.ID_COL));
			}
		}

		public string Caption
		{
			get
			{
				return Conversions.ToString(base.get_CellValue("HIST_SIG_CAPTION"));
			}
		}

		/// <summary>
		/// Compares captions with string.Compare, which places a null caption before any non-null
		/// one. A non-Historic_Significance argument returns 0.
		/// </summary>
		public int CompareTo(object obj)
		{
			int result = default(int);
			Historic_Significance historic_Significance;
			if (obj is Historic_Significance)
			{
				historic_Significance = (Historic_Significance)obj;
				result = string.Compare(this.Caption, historic_Significance.Caption);
			}
			return result;
		}

		private const string TABLE = "RO_Historic_Significance";

		private const string ID_COL = "HIST_SIG_ID";
	}
}
