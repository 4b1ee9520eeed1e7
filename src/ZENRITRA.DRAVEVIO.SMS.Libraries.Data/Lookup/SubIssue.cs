/*
 * Represents one sub-issue row with its rating flags, type and description. It links the row to
 * its parent issue, its wizard settings, its models and the functional use types that exclude it.
 * The parent and the wizard are found lazily through GetObject and cached. Models and disallowed
 * rows are loaded once through the persistence manager. The availability checks run fresh queries
 * against the disallowed table, so they always reflect its current contents.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
	public class SubIssue : LookupDBAccess
	{
		public enum SubIssueType
		{
			Default = 1,
			Wizard = 2,
			Level2CR = 3
		}

		private const string TABLE = "RO_SubIssue";
		private const string ID_COL = "ID";
		private const string SIMODEL_SQL = "select [SIM_ID] from [RO_SubIssue_Model] where [SIM_SI_ID] = ";
		private const string SID_SQL = "select [ID] from [RO_SubIssueDisallowed] where [SubIssueID] = ";

		private Issue m_Issue;
		private SubIssue_Wizard m_Wizard;
		private List<SubIssue_Model> m_SubIssueModels;
		private List<SubIssueDisallowed> m_SubIssueDisallowed;

		protected override string IdColumnName => ID_COL;
		protected override string TableName => TABLE;
		public int ID => Convert.ToInt32(base[ID_COL]);
		[IndexerName("Description")]
		public string this[bool bHasCulturalResources = false] => Convert.ToString(base["Description"]);
		public SubIssueType Type => (SubIssueType)Convert.ToInt32(base["Type"]);
		public bool HasGreen => Convert.ToBoolean(base["HasGreen"]);
		public bool HasAmber => Convert.ToBoolean(base["HasAmber"]);
		public bool HasRed => Convert.ToBoolean(base["HasRed"]);
		public bool HasNA => Convert.ToBoolean(base["HasNA"]);
		public int DensityChoices => Convert.ToInt32(base["DensityValues"]);
		public string HelpTopicID => Convert.ToString(base["HelpTopicID"]);
		/// <summary>
		/// Description holds two texts separated by the first "|": for "Present|Absent" this
		/// returns "Present", and DescriptionIfFalse returns "Absent".
		/// </summary>
		public string DescriptionIfTrue => Strings.Left(this[false], Strings.InStr(this[false], "|", CompareMethod.Binary) - 1);
		public string DescriptionIfFalse => Strings.Mid(this[false], Strings.InStr(this[false], "|", CompareMethod.Binary) + 1);

		public Issue Issue
		{
			get
			{
				if (m_Issue == null)
				{
					// Builds a shell keyed by Issue_ID and then swaps in the object GetObject
					// returns; the DataObject local is needed because a ref argument must match
					// the parameter type exactly.
					m_Issue = new Issue( Convert.ToInt32(base["Issue_ID"]));
					DataObject issue = m_Issue;
					m_Issue = (Issue)GetObject(ref issue);
				}
				return m_Issue;
			}
		}

		internal Issue ParentIssue
		{
			set
			{
				// Setting null clears both the cache and the Issue_ID cell; otherwise the cell
				// takes the issue's ID, so the link and the cache stay in step.
				m_Issue = value;
				if (value == null)
				{
					base["Issue_ID"] = null;
				}
				else
				{
					base["Issue_ID"] = m_Issue.ID;
				}
			}
		}

		public List<SubIssue_Model> Models
		{
			get
			{
				if (m_SubIssueModels == null)
				{

					// The integer ID is appended by string concatenation, e.g. ID 12 gives "...
					// where [SIM_SI_ID] = 12".
					m_SubIssueModels = PM.GetAllObjects<SubIssue_Model>(SIMODEL_SQL + ID);
				}
				return m_SubIssueModels;
			}
		}

		public List<SubIssueDisallowed> DisallowedSubIssues
		{
			get
			{
				if (m_SubIssueDisallowed == null)
				{
					m_SubIssueDisallowed = PM.GetAllObjects<SubIssueDisallowed>(SID_SQL + ID);
				}
				return m_SubIssueDisallowed;
			}
		}

		public SubIssue_Wizard WizardInfo
		{
			get
			{
				if (m_Wizard == null)
				{
					// Same shell-then-GetObject pattern as Issue, keyed by the Wizard_Link cell.
					m_Wizard = new SubIssue_Wizard(Convert.ToInt32(base["Wizard_Link"]));
					DataObject wizard = m_Wizard;
					m_Wizard = (SubIssue_Wizard) GetObject(ref wizard);
				}
				return m_Wizard;
			}
		}

		public SubIssue() 
		{
			m_SubIssueModels = null;
			m_SubIssueDisallowed = null;
		}
		public SubIssue(int iID) : base(iID, "SubIssue") 
		{
			m_SubIssueModels = null;
			m_SubIssueDisallowed = null;
		}

		/// <summary>
		/// Counterpart of FunctionalUseType.GetAvailableSubIssues: returns the functional use types
		/// that have no disallowed row for this sub-issue, queried again on each call.
		/// </summary>
		public List<FunctionalUseType> GetAvailableFunctionalAreas()
		{
			return PM.GetAllObjects<FunctionalUseType>("[ID] not in (select [FunctionalUseTypeID] from [RO_SubIssueDisallowed] where [SubIssueID] = " + ID + ")");
		}

		/// <summary>
		/// Returns false when any disallowed row pairs this sub-issue with the given type, and true
		/// otherwise, including for a type ID with no rows; the table is disposed after the count.
		/// </summary>
		public bool IsSubIssueAllowedForFuncUseType(int iFuncUseTypeId)
		{
			using (var dt =
				DataBase.GetDataTable("select * from [RO_SubIssueDisallowed] where [SubIssueID] = " + ID + " and [FunctionalUseTypeID] = " + iFuncUseTypeId))
			{
				if (dt.Rows.Count > 0)
				{
					return false;
				}
				return true;

			}
		}
	}
}
