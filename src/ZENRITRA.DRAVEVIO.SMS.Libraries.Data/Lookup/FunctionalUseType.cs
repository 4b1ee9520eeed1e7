/*
 * Wraps one row of the functional use type lookup table and links it to the disallowed sub-issue
 * table. The base class reads cells by column name, and the two overrides supply the table and key
 * column it uses to find the row. Disallowed sub-issues are fetched once through the persistence
 * manager and cached. Available sub-issues are queried again on every call. Instances order by
 * description.
 */
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
	public class FunctionalUseType : LookupDBAccess, IComparable
	{
		public FunctionalUseType()
		{
			this.m_SubIssueDisallowed = null;
		}

		public FunctionalUseType(int iID) : base(iID, "FunctionalUseType")
		{
			this.m_SubIssueDisallowed = null;
		}

		protected override string IdColumnName
		{
			get
			{
				return FunctionalUseType.ID_COL;
			}
		}

		protected override string TableName
		{
			get
			{
				return FunctionalUseType.TABLE;
			}
		}

		/// <summary>
		/// Builds a shell keyed by the given ID and lets the persistence manager fill it; callers
		/// should use the returned object.
		/// </summary>
		public static FunctionalUseType GetByID(IPersistenceManager PM, int nID)
		{
			FunctionalUseType obj = new FunctionalUseType(nID);
			return PM.GetObject<FunctionalUseType>(ref obj);
		}

		public int ID
		{
			get
			{
				return Conversions.ToInteger(base.get_CellValue(FunctionalUseType.ID_COL));
			}
		}

		public string Description
		{
			get
			{
				return Conversions.ToString(base.get_CellValue("Description"));
			}
		}

		/// <summary>
		/// An argument of any other type, or null, compares as 0, so it is treated as equal rather
		/// than causing an exception.
		/// </summary>
		public int CompareTo(object obj)
		{
			int result = default(int);
			FunctionalUseType obj2;
			if (obj is FunctionalUseType)
			{
				obj2 = (FunctionalUseType)obj;
				result = string.Compare(this.Description, obj2.Description);
			}
			return result;
		}

		/// <summary>
		/// Loaded on first read and then kept, so later changes to the disallowed table are not
		/// seen by this instance.
		/// </summary>
		public List<SubIssueDisallowed> DisallowedSubIssues
		{
			get
			{
				if (this.m_SubIssueDisallowed == null)
				{
					// The ID is appended as text, e.g. ID 4 gives "... where [FunctionalUseTypeID]
					// = 4".
					this.m_SubIssueDisallowed = base.PM.GetAllObjects<SubIssueDisallowed>(FunctionalUseType.SID_SQL + Conversions.ToString(this.ID));
				}
				return this.m_SubIssueDisallowed;
			}
		}

		/// <summary>
		/// Returns every sub-issue whose ID has no disallowed row for this type; nothing is cached,
		/// so each call runs the query.
		/// </summary>
		public List<SubIssue> GetAvailableSubIssues()
		{
			return base.PM.GetAllObjects<SubIssue>("[ID] not in (select [SubIssueID] from [RO_SubissueDisallowed] where [FunctionalUseTypeID] = " + Conversions.ToString(this.ID) + ")");
		}

		private const string TABLE = "RO_Functional_UseType";

		private const string ID_COL = "ID";

		private const string SID_SQL = "select [ID] from [RO_SubissueDisallowed] where [FunctionalUseTypeID] = ";

		private List<SubIssueDisallowed> m_SubIssueDisallowed;
	}
}
