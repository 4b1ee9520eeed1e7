/*
 * One selectable option of a report parameter, read-only and keyed by an integer. The display
 * value and input bounds pass through DynamicParameter.Evaluate on every read, so their text is
 * worked out again each time. The owning ReportParameter is fetched once by PARAMETER_ID and
 * cached. Options order by their Sequence number, and ReportParameter.Options relies on this when
 * it sorts them.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.LookupBridge;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
    public class ReportOption : LookupDBAccess, IComparable<ReportOption>
    {
        private ReportParameter m_ReportParm;//report parameter
		private const string ID_COL = "Option_ID";
		private const string TABLE = "ReportOption";

		public ReportOption()
		{
		}
		public ReportOption(int iID) : base(iID, "ReportOption")
		{
		}
		
		protected override string IdColumnName {
			get { return ID_COL; }
		}
		protected override string TableName {
			get { return TABLE; }
		}
		
		public int ID {
			get { return Conversions.ToInteger(this["OPTION_ID"]); }
		}
		public int Sequence {
			get { return Conversions.ToInteger(this["SEQUENCE"]); }
		}
		public string Name {
			get { return Conversions.ToString(this["NAME"]); }
		}
		public string DisplayOptionName {
			get { return Conversions.ToString(this["DISPLAY_NAME"]); }
		}
		public string DisplayValue {
			get { return DynamicParameter.Evaluate(Conversions.ToString(this["DISPLAY_VALUE"])); }
		}
		public string DataType {
			get { return Conversions.ToString(this["DATA_TYPE"]); }
		}
		public string MinInput {
			get { return DynamicParameter.Evaluate(Conversions.ToString(this["MIN_INPUT"])); }
		}
		public string MaxInput {
			get { return DynamicParameter.Evaluate(Conversions.ToString(this["MAX_INPUT"])); }
		}
		
		/// <summary>
		/// The first read looks up the parameter by the PARAMETER_ID column and caches it. If the
		/// lookup returns null, the field stays null and the next read tries again.
		/// </summary>
		public ReportParameter ReportParameter {
			get {
                if (m_ReportParm == null)
                {
                    m_ReportParm = ReportParameter.GetByID(PM, Conversions.ToInteger(this["PARAMETER_ID"]));
                }
				return m_ReportParm;
			}
		}
		
		/// <summary>
		/// Compares the integer Sequence values, lowest first. other must not be null.
		/// </summary>
		public int CompareTo(ReportOption other)
		{
			return Sequence.CompareTo(other.Sequence);
		}
	}
}
