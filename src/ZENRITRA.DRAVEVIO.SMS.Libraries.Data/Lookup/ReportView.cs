/*
 * Wraps a ReportView row as a read-only lookup. ID, view name and report level come straight from
 * columns. The owning Report is fetched once through PM by the row's ReportID and then kept in
 * m_Report.
 */
using Microsoft.VisualBasic.CompilerServices;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
    public class ReportView : LookupDBAccess
    {

        private const string TABLE = "ReportView";
        private const string ID_COL = "ReportViewID";

        public ReportView()
        {
        }

        public ReportView(int iID) : base(iID, TABLE)
        {
        }

        protected override string IdColumnName
        {
            get { return ID_COL; }
        }

        protected override string TableName
        {
            get { return TABLE; }
        }

        public int ID
        {
            get { return Conversions.ToInteger(get_CellValue(ID_COL)); }
        }

        public string ViewName
        {
            get { return Conversions.ToString(get_CellValue("ViewName")); }
        }

        public ReportLevel.Level ReportLevel
        {
            // The stored ReportLevelID is cast to the enum without a range check, so an unlisted
            // number yields an unnamed enum value.
            get { return (ReportLevel.Level)Conversions.ToInteger(get_CellValue("ReportLevelID")); }
        }

        private Report m_Report;

        public Report Report
        {
            get
            {
                // A null result is not cached, so each later access queries again.
                m_Report = m_Report ?? Report.GetByID(PM, Conversions.ToInteger(get_CellValue("ReportID")));
                return m_Report;
            }
        }
    }

}
