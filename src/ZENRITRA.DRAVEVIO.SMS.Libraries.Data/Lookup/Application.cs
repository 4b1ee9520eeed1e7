/*
 * Represents one row of the Application lookup table, keyed by App_ID, with read-only ID and
 * Description values read through the base class's column indexer. GetByID is the usual way to get
 * one: it seeds an instance with just the key and lets the persistence manager populate it.
 * Instances sort alphabetically by Description.
 */
using System;
using System.Linq;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
	public class Application : LookupDBAccess, IComparable, IComparable<Application>
	{
		public enum App
		{
			BUILDER = 1,
			ROOFER = 2
		}

		private const string TABLE = "Application";

		private const string ID_COL = "App_ID";

		public Application()
		{
		}

		public Application(int ID) : base(ID, TABLE)
		{
		}
		public static Application GetByID(IPersistenceManager PM, int nID)
		{
			Application O = new Application(nID);
			return PM.GetObject<Application>(ref O);
		}

		protected override string IdColumnName
		{
			get
			{
				return ID_COL;
			}
		}

		protected override string TableName
		{
			get
			{
				return TABLE;
			}
		}


		#region "Properties"

		public int ID
		{
			get { return Convert.ToInt32(this[ID_COL]); }
		}

		public string Description
		{
			get { return Convert.ToString(this["App_Description"]); }
		}
		#endregion
		#region "IComparable"
		/// <summary>
		/// Anything that is not an Application compares as equal (0) instead of throwing.
		/// </summary>
		public int CompareTo(object obj)
		{
			int result = 0;
			if (obj is Application)
			{
				Application tmp = (Application)obj;
				result = string.Compare(this.Description, tmp.Description);
			}
			return result;
		}

		public int CompareTo(Application other)
		{
			return string.Compare(this.Description, other.Description);
		}
		#endregion
	}
}
