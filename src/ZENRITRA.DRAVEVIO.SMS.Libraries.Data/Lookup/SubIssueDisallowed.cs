/*
 * Records one disallowed pairing of a SubIssue and a FunctionalUseType by holding both foreign
 * keys. Each side is loaded on first read through the base GetObject and cached, while the
 * protected Parent setters set the cache and the key column together, so a parent assigned here is
 * returned without a database read.
 */
using System;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
	public class SubIssueDisallowed : LookupDBAccess
	{
		private const string TABLE = "RO_SubIssueDisallowed";
		private const string ID_COL = "ID";

		private FunctionalUseType m_FunctionalUseType;
		private SubIssue m_SubIssue;

		protected override string IdColumnName => ID_COL;
		protected override string TableName => TABLE;
		public int ID => Convert.ToInt32(base[ID_COL]);

		public SubIssue SubIssue
		{
			get
			{
				if (m_SubIssue == null)
				{
					// A stub carrying only the key is built first, then replaced by the loaded
					// object that GetObject returns.
					m_SubIssue = new SubIssue(Convert.ToInt32(base["SubIssueID"]));
					// A ref argument has to be exactly DataObject, so the stub goes through a
					// DataObject local and is cast back.
					DataObject subIssue = m_SubIssue;
					m_SubIssue = (SubIssue) GetObject(ref subIssue);
				}
				return m_SubIssue;
			}
		}

		protected SubIssue ParentSubIssue
		{
			set
			{
				m_SubIssue = value;
				if (value == null)
				{
					// Clearing the parent clears the key column as well, so the next getter read
					// loads from an empty key.
					base["SubIssueID"] = null;
				}
				else
				{
					// The key is stored as the id's text form, unlike SubIssue_Model, which stores
					// the int.
					base["SubIssueID"] = m_SubIssue.ID.ToString();
				}
			}
		}

		public FunctionalUseType FunctionalUseType
		{
			get
			{
				if (m_FunctionalUseType == null)
				{
					m_FunctionalUseType = new FunctionalUseType(Convert.ToInt32(base["FunctionalUseTypeID"]));
					DataObject functionalUseType = m_FunctionalUseType;
					m_FunctionalUseType = (FunctionalUseType) GetObject(ref functionalUseType);
				}
				return m_FunctionalUseType;
			}
		}

		protected FunctionalUseType ParentFunctionalUseType
		{
			set
			{
				m_FunctionalUseType = value;
				if (value == null)
				{
					base["FunctionalUseTypeID"] = null;
				}
				else
				{
					base["FunctionalUseTypeID"] = m_FunctionalUseType.ID.ToString();
				}
			}
		}

		public SubIssueDisallowed() { }
		public SubIssueDisallowed(int iID) : base(iID, "SubIssueDisallowed") { }
	}
}
