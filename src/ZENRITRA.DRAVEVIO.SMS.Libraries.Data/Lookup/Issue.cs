/*
 * Reads a row of RO_Issue by integer ID and lazily loads the SubIssue rows that point at it. The
 * first SubIssues access runs a query through the base PM and caches the list for later calls.
 */
using System;
using System.Collections.Generic;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;
using Microsoft.VisualBasic.CompilerServices;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
	public class Issue : LookupDBAccess
	{
		public Issue()
		{
			this.m_SubIssues = null;
		}

		public Issue(int iID) : base(iID, "Issue")
		{
			this.m_SubIssues = null;
		}

		protected override string IdColumnName
		{
			get
			{
				return Issue.ID_COL;
			}
		}

		protected override string TableName
		{
			get
			{
				return Issue.TABLE;
			}
		}

		public int ID
		{
			get
			{
				return Conversions.ToInteger(base.get_CellValue(Issue.ID_COL));
			}
		}

		public string Description
		{
			get
			{
				return Conversions.ToString(base.get_CellValue("Description"));
			}
		}

		public string ShortDescription
		{
			get
			{
				return Conversions.ToString(base.get_CellValue("ShortDescription"));
			}
		}

		public Issue.IssueType Type
		{
			get
			{
				// The int is cast straight to IssueType. A stored value other than 1 or 2 still
				// casts and gives an unnamed enum value.
				return (Issue.IssueType)Conversions.ToInteger(base.get_CellValue("Type"));
			}
		}

		public List<SubIssue> SubIssues
		{
			get
			{
				if (this.m_SubIssues == null)
				{
					// The ID is appended to the SQL text; for example, ID 7 gives "... where
					// [Issue_ID] = 7". Later calls return this same list, so rows added afterwards
					// are not seen.
					this.m_SubIssues = base.PM.GetAllObjects<SubIssue>(Issue.SUBISSUE_SQL + Conversions.ToString(this.ID));
				}
				return this.m_SubIssues;
			}
		}

		private const string TABLE = "RO_Issue";

		private const string ID_COL = "ID";

		private const string SUBISSUE_SQL = "select [ID] from [RO_SubIssue] where [Issue_ID] = ";

		private List<SubIssue> m_SubIssues;

		public enum IssueType
		{
			Building = 1,
			FunctionalArea
		}
	}
}
