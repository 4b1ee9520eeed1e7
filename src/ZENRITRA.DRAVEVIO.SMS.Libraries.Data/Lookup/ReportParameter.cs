/*
 * One parameter of a report, keyed by an integer, linked upward to its Report and downward to its
 * ReportOption rows. Both links load on first read and stay cached in fields for the life of the
 * instance. Parameters order by Sequence. The options list is sorted the same way by
 * ReportOption's CompareTo before it is returned.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
	public class ReportParameter : LookupDBAccess, IComparable<ReportParameter>
	{
		private Report m_Report;//report that this parameter belongs to
		private List<ReportOption> moOptions;
		
		private const string ID_COL = "Parameter_ID";
		private const string TABLE = "ReportParameter";
		
		public ReportParameter()
		{
		}
		public ReportParameter(int ID) : base(ID, "ReportParameter")
		{
		}
		
		public static ReportParameter GetByID(IPersistenceManager PM, int nID)
		{
			ReportParameter obj = new ReportParameter(nID);
			return PM.GetObject<ReportParameter>(ref obj);
		}
		
		protected override string IdColumnName {
			get { return ID_COL; }
		}
		protected override string TableName {
			get { return TABLE; }
		}
		
		public int ID {
			get { return Conversions.ToInteger(this["PARAMETER_ID"]); }
		}
		public int Sequence {
			get { return Conversions.ToInteger(this["SEQUENCE"]); }
		}
		public string DisplayParamName {
			get { return Conversions.ToString(this["DISPLAY_NAME"]); }
		}
		
		/// <summary>
		/// Looks up the owning report by the Report_ID column through Report.GetByID. A null result
		/// is not cached, so the lookup runs again on the next read.
		/// </summary>
		public Report Report {
			get {
                if (m_Report == null)
                {
                    m_Report = Report.GetByID(PM, Conversions.ToInteger(this["Report_ID"]));
                }
				return m_Report;
			}
		}
		/// <summary>
		/// The filter text is built from the ID, so ID 12 gives "[Parameter_ID]=12". Sort then puts
		/// the options in ascending Sequence order, once, when the list is first loaded.
		/// </summary>
		public List<ReportOption> Options {
			get {
                if (moOptions == null)
                {
                    moOptions = PM.GetAllObjects<ReportOption>("[Parameter_ID]=" + Conversions.ToString(this.ID));
                    moOptions.Sort();
                }
				return moOptions;
			}
		}
		
		/// <summary>
		/// Ascending by Sequence. other must not be null.
		/// </summary>
		public int CompareTo(ReportParameter other)
		{
			return this.Sequence.CompareTo(other.Sequence);
		}
	}
}
