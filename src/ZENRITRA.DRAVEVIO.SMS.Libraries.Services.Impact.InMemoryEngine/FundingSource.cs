/*
 * Builds one SQL statement that selects the distinct WorkItem IDs of a fiscal year meeting this
 * funding source's query lines, and orders funding sources by Order. BuildFundingRestrictionSQL
 * first joins each criterion's table to WorkItem. It then renders each line as a condition,
 * sending plain ones to WHERE and aggregate ones to a GROUP BY with HAVING. FormatNumericLiteral
 * renders values whose data type has no quoting rule.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Globalization;
    using System.Linq;

    public class FundingSource : IComparable<FundingSource>
    {
        private const string WORKITEM_TABLE = "WorkItem";
        private const string WORKITEM_COLUMN = "WorkItemID";
        private const string WORKITEM_FACILITY_COLUMN = "MILink";
        private const string FACILITY_COLUMN = "Facility_ID";


        private List<Funding> m_Funding;

        public FundingSource()
        {
            Fundings = new HashSet<Funding>();
            Criteria = new HashSet<QueryLine>();

        }
        
        public System.Guid ID { get; set; }
        public System.Guid Org_ID { get; set; }
        public string FSName { get; set; }
        public Nullable<short> Order { get; set; }

        public virtual ICollection<Funding> Fundings { get; set; }
        public virtual OrganizationHeirarchy Organization { get; set; }
        public virtual ICollection<QueryLine> Criteria { get; set; }

        /// <summary>
        /// Returns text only and runs nothing. With one numeric line on table T, key K, operator
        /// &gt;, value 5000 and fiscal year N, the result is SELECT DISTINCT
        /// [WorkItem].[WorkItemID] from [WorkItem] inner join [T] on [T].[Facility_ID] =
        /// [WorkItem].[MILink] where ([WorkItem].[FiscalYear]=N) and ([T].[K] &gt; 5000) .
        /// </summary>
        public string BuildFundingRestrictionSQL(int iFY)
        {
            string sCriteriaPart1 = "";
            string sCriteriaPart2 = "";
            string sCriteriaPart = "";
            string sSafeCrit = "";
            string sCriteriaCombo = "";
            string sOperator = "";

            // Sorting by QL_Line fixes the order in which conditions and conjunctions are chained.
            // The sorted list also replaces the Criteria collection on this object.
            Criteria = Criteria.OrderBy(c => c.QL_Line).ToList();

            var sSQL =
                "SELECT DISTINCT [WorkItem].[WorkItemID] from [WorkItem]" ;
            
            string sTable = null;
            // Each table gets one inner join on facility id. A table already named in the
            // statement, such as WorkItem itself, adds no join.
            foreach (QueryLine QLCrit1 in Criteria)
            {
                
                sTable = QLCrit1.MeasureType.QueryValue.Trim();
                if (!sSQL.Contains(sTable))
                {
                    sSQL = sSQL + " inner join [" + sTable +  "] on [" + sTable + "].[Facility_ID] = [WorkItem].[MILink]";
                }
            }

            foreach (var QLCrit1 in Criteria)
          {
                sCriteriaPart = "[" + QLCrit1.MeasureType.QueryValue.Trim() + "].[" + QLCrit1.MeasureType.KeyField + "]";

                // Codes S, Y and G become quoted strings with single quotes doubled, so O'Neil
                // becomes 'O''Neil'. B becomes 1 or 0. Any other code goes through
                // FormatNumericLiteral.
                switch (QLCrit1.MeasureType.MeasureDataType.DataTypeCode)
                {
                    case "S":
                    case "Y":
                    case "G":
                        sSafeCrit = "'" + (QLCrit1.Value ?? "").Replace("'", "''") + "'";
                        break;
                    case "B":
                        sSafeCrit = Math.Abs(Convert.ToInt32(Convert.ToBoolean(QLCrit1.Value))).ToString();
                        break;
                    default:
                        sSafeCrit = FormatNumericLiteral(QLCrit1.Value);
                        break;
                }

                // Aggregate lines wrap the column in avg, max or min and go to HAVING, so they are
                // tested per work item after grouping, e.g. avg([T].[K]) >= 3.
                if (QLCrit1.QueryLineCondition.IsPartOf)
                {
                    if (QLCrit1.QueryLineCondition.Average)
                    {
                        sCriteriaPart2 = "avg(";
                    }
                    else if (QLCrit1.QueryLineCondition.Maximum)
                    {
                        sCriteriaPart2 = "max(";
                    }
                    else if (QLCrit1.QueryLineCondition.Minimum)
                    {
                        sCriteriaPart2 = "min(";
                    }


                    sCriteriaPart2 = sCriteriaPart2 + sCriteriaPart + ") " + QLCrit1.QueryLineCondition.Operator + " " +
                                     sSafeCrit;
                    // Conditions nest to the left: lines A and B joined by AND give ((A) ) AND (B)
                    // .
                    if (!String.IsNullOrEmpty(sCriteriaPart1) & !string.IsNullOrEmpty(sOperator))
                    {
                        sCriteriaPart1 = "(" + sCriteriaPart1 + ") " + sOperator + " (" + sCriteriaPart2 + ") ";
                    }
                    else
                    {
                        sCriteriaPart1 = "(" + sCriteriaPart2 + ") ";
                    }
                }
                else
                {
                    sCriteriaPart2 = sCriteriaPart + " " + QLCrit1.QueryLineCondition.Operator + " " + sSafeCrit;
                    if (!String.IsNullOrEmpty(sCriteriaCombo) & !String.IsNullOrEmpty(sOperator))
                    {
                        sCriteriaCombo = "(" + sCriteriaCombo + ") " + sOperator + " (" + sCriteriaPart2 + ") ";
                    }
                    else
                    {
                        sCriteriaCombo = "(" + sCriteriaPart2 + ") ";
                    }
                }
                // Read after the line is used, so a line's Conjunction joins it to the next line.
                // Both accumulators share it, so the conjunction always comes from the line just
                // before in QL_Line order, whichever kind that line was.
                sOperator = QLCrit1.Conjunction;
            }

            sSQL = sSQL + " where ([WorkItem].[FiscalYear]=" + iFY + ")";
            if (!String.IsNullOrEmpty(sCriteriaCombo))
            {
                sSQL = sSQL + " and " + sCriteriaCombo;
            }

            // The HAVING part is added only when at least one aggregate line exists.
            if (!String.IsNullOrEmpty(sCriteriaPart1))
            {
                sSQL = sSQL + " Group by [WorkItem].[WorkItemID] Having " + sCriteriaPart1;
            }
            return sSQL;
        }

        /// <summary>
        /// Parses with invariant culture and float style, so 1.5e3 renders as 1500. Text that does
        /// not parse, such as 12,5 or null, is emitted quoted ('12,5' or '') with single quotes
        /// doubled.
        /// </summary>
        private static string FormatNumericLiteral(string sValue)
        {
            decimal dValue;
            if (decimal.TryParse((sValue ?? "").Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out dValue))
            {
                return dValue.ToString(CultureInfo.InvariantCulture);
            }
            return "'" + (sValue ?? "").Replace("'", "''") + "'";
        }

        #region IComparable<FundingSource> Members

        /// <summary>
        /// Ascending by Order. Both sources need an Order value, since Nullable.Value throws
        /// InvalidOperationException when it is empty.
        /// </summary>
        public int CompareTo(FundingSource other)
        {
            return Order.Value.CompareTo(other.Order.Value);
        }

        #endregion
    }
}
