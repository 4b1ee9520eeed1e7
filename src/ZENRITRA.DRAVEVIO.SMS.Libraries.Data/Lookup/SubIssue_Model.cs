/*
 * Per-sub-issue model row holding a severity, a type code and four numeric parameters, linked to
 * its SubIssue through SIM_SI_ID. The SubIssue is loaded on first read and cached; the protected
 * setter updates both the cache and the key column.
 */
using System;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
	public class SubIssue_Model : LookupDBAccess
	{
		private const string TABLE = "RO_SubIssue_Model";
		private const string ID_COL = "SIM_ID";
		private SubIssue m_SubIssue;

		protected override string IdColumnName => ID_COL;
		protected override string TableName => TABLE;

		public int ID => Convert.ToInt32(base[ID_COL]);
		/// <summary>
		/// The stored integer is cast straight to FunctionalitySubIssueRating with no range check.
		/// </summary>
		public FunctionalitySubIssueRating Severity => (FunctionalitySubIssueRating)Convert.ToInt32(base["SIM_Severity"]);
		public int Type => Convert.ToInt32(base["SIM_Type"]);
		/// <summary>
		/// The parameters are numbered from zero, while the columns start at one: A0 is SIM_1 and
		/// A3 is SIM_4.
		/// </summary>
		public double A0 => Convert.ToDouble(base["SIM_1"]);
		public double A1 => Convert.ToDouble(base["SIM_2"]);
		public double A2 => Convert.ToDouble(base["SIM_3"]);
		public double A3 => Convert.ToDouble(base["SIM_4"]);

		public SubIssue SubIssue
		{
			get
			{
				if (m_SubIssue == null)
				{
					// The key-only stub is filled by GetObject through a DataObject local, since a
					// ref argument must match DataObject exactly.
					m_SubIssue = new SubIssue(Convert.ToInt32(base["SIM_SI_ID"]));
					DataObject subIssue = m_SubIssue;
					m_SubIssue = (SubIssue) GetObject(ref subIssue);
				}
				return m_SubIssue;
			}
		}

		protected SubIssue ParentSubissue
		{
			set
			{
				m_SubIssue = value;
				if (value == null)
				{
					base["SIM_SI_ID"] = null;
				}
				else
				{
					// Unlike SubIssueDisallowed, the id is stored as an int, not as text.
					base["SIM_SI_ID"] = m_SubIssue.ID;
				}
			}
		}

		public SubIssue_Model() {}
		public SubIssue_Model(int iID) : base(iID, "SubIssue_Model") {}
	}
}
