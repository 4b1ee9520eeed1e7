/*
 * Represents one report definition row and the rows linked to it: its views for each reporting
 * level, its view selections, its parameters, its scope and its owning application. Linked objects
 * are fetched through the persistence manager on first access and cached in the private fields.
 * Selections filtered by level are the exception and are queried on every call. The views decide
 * name resolution: the level indexer picks the view for a level and falls back to the first view.
 * Reports sort and print by name.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
	public class Report : LookupDBAccess, IComparable, IComparable<Report>
	{
		private const string TABLE = "Report";
		private const string ID_COL = "ReportID";
		private const string VIEWS_SQL = "SELECT [ReportViewID] from [ReportView] WHERE [ReportID]=";
		private const string SELECTION_SQL = "SELECT [ID] from [ReportViewSelection] WHERE [Report_ID]=";
		private const string PARAMETER_SQL = "SELECT [Parameter_ID] FROM [ReportParameter] WHERE [Report_ID]=";
		
		private ReportScope m_ReportScope;
		private Application m_Application;
		private List<ReportView> m_ReportViews;
		private List<ReportViewSelection> m_ReportViewSelections;
		private List<ReportParameter> m_ReportParameters;
		
		public Report()
		{
		}
		public Report(int iID) : base(iID, "Report")
		{
		}
		
		public static Report GetByID(IPersistenceManager PM, int nID)
		{
			Report obj = new Report(nID);
			return PM.GetObject<Report>(ref obj);
		}
		
		protected override string IdColumnName {
			get { return ID_COL; }
		}
		protected override string TableName {
			get { return TABLE; }
		}
		
		public override string ToString()
		{
			return Name;
		}
		
		/// <summary>
		/// Returns the view name of the first view in the loaded list, or "" when the report has no
		/// views; the order is whatever the query returned.
		/// </summary>
		public string ViewNameDefault {
			get {
				foreach (ReportView rv in this.ReportViews) {
					return rv.ViewName;
				}
				return "";
			}
		}
		[global::System.Runtime.CompilerServices.IndexerName("ViewNameForLevel")]
		public string this[ReportLevel.Level iLevel] {
			get {
				foreach (ReportView rv in this.ReportViews) {
					if (rv.ReportLevel == iLevel) {
						return rv.ViewName;
					}
				}
				return this.ViewNameDefault;
			}
		}
		
		public int ID {
			get { return Conversions.ToInteger(this[ID_COL]); }
		}
		public string Name {
			get { return Conversions.ToString(this["Name"]); }
		}
		public string FileName {
			get { return Conversions.ToString(this["FileName"]); }
		}
		public ReportLevel.Level MinimumLevel {
			get { return (ReportLevel.Level)Conversions.ToInteger(this["MinimumLevelID"]); }
		}
		public ReportLevel.Level MaximumLevelID {
			get { return (ReportLevel.Level)Conversions.ToInteger(this["MaximumLevelID"]); }
		}
		public bool ConvertedFrom22 {
			get { return Conversions.ToBoolean(this["ConvertedFrom22"]); }
		}
		
		public ReportScope ReportScope {
			get {
				// ScopeID is read when first needed, and the scope found is reused after that even
				// if the cell changes.
				m_ReportScope = m_ReportScope ?? ReportScope.GetByID(PM, Conversions.ToInteger(this["ScopeID"]));
				return m_ReportScope;
			}
		}
		public Application Application {
			get {
				// The application ID cell is turned into text and then into an integer, so a
				// numeric string in the cell is accepted.
				m_Application = m_Application ?? Application.GetByID(PM, Conversions.ToInteger(Conversions.ToString(this["R_App_ID"])));
				return m_Application;
			}
		}
		
		public List<ReportView> ReportViews {
			get {
				m_ReportViews = m_ReportViews ?? PM.GetAllObjects<ReportView>(VIEWS_SQL + Conversions.ToString(ID));
				return m_ReportViews;
			}
		}
		public List<ReportViewSelection> ReportViewSelections {
			get {
				m_ReportViewSelections = m_ReportViewSelections ?? PM.GetAllObjects<ReportViewSelection>(SELECTION_SQL + Conversions.ToString(ID));
				return m_ReportViewSelections;
			}
		}
		/// <summary>
		/// Not cached; rows with no level count for every level, e.g. report 7 at level 2 gives
		/// "... WHERE [Report_ID]=7 AND ((Report_Level IS NULL) OR (Report_Level=2))".
		/// </summary>
		public List<ReportViewSelection> get_ReportViewSelectionsForLevel(ReportLevel.Level iLevel)
		{
			return PM.GetAllObjects<ReportViewSelection>(Conversions.ToString(SELECTION_SQL + Conversions.ToString(ID) + " AND ((Report_Level IS NULL) OR (Report_Level=" + Conversions.ToString((int)iLevel)) + "))");
		}
		public List<ReportParameter> ReportParameters {
			get {
				if (m_ReportParameters == null) {
					m_ReportParameters = PM.GetAllObjects<ReportParameter>(PARAMETER_SQL + Conversions.ToString(ID));
					// Sorted once, right after loading, by ReportParameter's own comparison, so
					// every caller sees the list in that order.
					m_ReportParameters.Sort();
				}
				return m_ReportParameters;
			}
		}
		
		/// <summary>
		/// A non-Report argument compares as 0; names are compared with culture-sensitive
		/// string.Compare, where a null name sorts before any string.
		/// </summary>
		public int CompareTo(object other)
		{
			int function_return_value = default(int);
			if (other is Report) {
				Report cast = (Report)other;
				function_return_value = string.Compare(this.Name, cast.Name);
			}
			return function_return_value;
		}
		public int CompareTo(Report other)
		{
			return string.Compare(this.Name, other.Name);
		}
	}
}
