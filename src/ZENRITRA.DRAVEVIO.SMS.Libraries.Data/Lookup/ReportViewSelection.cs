/*
 * Describes one selectable field of a report view: its column name, display text, data type,
 * order, and sorting and input flags. Comparisons decodes a bit-mask column against every
 * ReportViewSelectionComparison row. ComparisonDefault then picks from that decoded list, so a
 * default only resolves when its bit is in the mask. Report, ReportLevel, UoM and Comparisons each
 * load on first access and are cached in their fields. Instances order by Sequence.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{

    public class ReportViewSelection : LookupDBAccess, IComparable
    {

        private const string TABLE = "ReportViewSelection";
        private const string ID_COL = "ID";

        public ReportViewSelection()
        {
        }

        public ReportViewSelection(int iID) : base(iID, TABLE)
        {
        }

        public static new ReportViewSelection GetByID(IPersistenceManager PM, int nID)
        {
            var obj = new ReportViewSelection(nID);
            return PM.GetObject(ref obj);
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

        /// <summary>
        /// Conversions.ToChar takes the first character of the stored text.
        /// </summary>
        public char DataType
        {
            get { return Conversions.ToChar(get_CellValue("DataType")); }
        }

        public string FieldName
        {
            get { return Conversions.ToString(get_CellValue("FieldName")); }
        }

        public string DisplayName
        {
            get { return Conversions.ToString(get_CellValue("DisplayName")); }
        }

        public int Sequence
        {
            get { return Conversions.ToInteger(get_CellValue("Sequence")); }
        }

        public bool AllowSorting
        {
            get { return Conversions.ToBoolean(get_CellValue("AllowSort")); }
        }

        public bool UserInput
        {
            get { return Conversions.ToBoolean(get_CellValue("UserInput")); }
        }

        /// <summary>
        /// Searches Comparisons, not every comparison row, for the ID stored in ComparisonDefault.
        /// With a mask of 3 and a default of 4 it finds nothing and returns null.
        /// </summary>
        public ReportViewSelectionComparison ComparisonDefault
        {
            get
            {
                int iValue = Conversions.ToInteger(get_CellValue("ComparisonDefault"));
                ReportViewSelectionComparison rc = null;
                foreach (ReportViewSelectionComparison cmp in Comparisons)
                {
                    if (cmp.ID == iValue)
                    {
                        rc = cmp;
                        break;
                    }
                }
                return rc;
            }
        }

        public string CompareValueDefault
        {
            // The stored text goes through LookupBridge.DynamicParameter.Evaluate, so callers get
            // the evaluated value rather than the raw column.
            get { return LookupBridge.DynamicParameter.Evaluate(Conversions.ToString(get_CellValue("CompareValueDefault"))); }
        }

        private Report m_Report;

        public Report Report
        {
            get
            {
                if (m_Report is null)
                    m_Report = Report.GetByID(PM, Conversions.ToInteger(get_CellValue("Report_ID")));
                return m_Report;
            }
        }

        private ReportLevel m_ReportLevel;

        public ReportLevel ReportLevel
        {
            get
            {
                if (m_ReportLevel is null)
                {
                    // Typed as DataObject so it can be passed by ref to GetObject, whose result is
                    // then cast back to ReportLevel.
                    DataObject obj = new ReportLevel(Conversions.ToInteger(get_CellValue("Report_Level")));
                    m_ReportLevel = (ReportLevel)GetObject(ref obj);
                }
                return m_ReportLevel;
            }
        }

        private List<ReportViewSelectionComparison> m_Comparisons;

        public List<ReportViewSelectionComparison> Comparisons
        {
            get
            {

                // The list is built once and the same instance is returned afterwards, so a caller
                // that modifies it changes what later calls see.
                if (m_Comparisons is null)
                {
                    m_Comparisons = new List<ReportViewSelectionComparison>();
                    List<ReportViewSelectionComparison> lstAll = PM.GetAllObjects<ReportViewSelectionComparison>();
                    int iVal = Conversions.ToInteger(get_CellValue("Comparisons"));
                    // A mask of -1 means every comparison. Otherwise each comparison whose ID
                    // shares a bit with the mask is kept, so a mask of 5 keeps IDs 1 and 4 and
                    // drops 2.
                    if (iVal == -1)
                    {
                        m_Comparisons.AddRange(lstAll);
                    }
                    else
                    {
                        foreach (var comp in lstAll)
                        {
                            if ((iVal & comp.ID) > 0)
                                m_Comparisons.Add(comp);
                        }
                    }
                }
                return m_Comparisons;
            }
        }

        private Units_Conversion m_UoM;

        public Units_Conversion UoM
        {
            get
            {
                if (m_UoM is null)
                {
                    DataObject obj = new Units_Conversion(Conversions.ToInteger(get_CellValue("UoM_ID")));
                    m_UoM = (Units_Conversion)GetObject(ref obj);
                }
                return m_UoM;
            }
        }

        /// <summary>
        /// The argument must be a ReportViewSelection, since anything else fails at the cast. Lower
        /// Sequence values sort first.
        /// </summary>
        public int CompareTo(object obj)
        {
            return Sequence.CompareTo(((ReportViewSelection)obj).Sequence);
        }
    }

}
