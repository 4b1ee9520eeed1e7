/*
 * Project status lookup over RO_Status: the StatusType enum values are the StatusID keys, so a
 * status can be loaded, and its Type read, by enum or by raw id. Type and ID read the same column,
 * one cast to the enum. Statuses sort by StatusName.
 */
using System;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
	public class Status : LookupDBAccess, IComparable
	{
		public enum StatusType
		{
			Funded = 1,
			InProgress = 2,
			InDesign = 3,
			Completed = 4,
			Canceled = 5,
			Deferred = 6,
            OnHold = 7,
            AwaitingFunds = 8,
            AwaitingContractAward = 9,
            Budgeted = 10,
			Funded_ServiceCall = 11,
			Funded_SpecialProject = 12,
			AwaitingFunds_SpecialProject = 13
		}
		private const string TABLE = "RO_Status";
		private const string ID_COL = "StatusID";

		public Status()
		{
		}
		public Status(int iID) : base(iID, "Status")
		{
		}
		public Status(StatusType eType) : base((int) eType, "Status")
		{
		}

		/// <summary>
		/// Builds an unloaded Status with the key and lets PM.GetObject fill it from the table; the
		/// result is returned without a null check.
		/// </summary>
		public static Status GetByID(IPersistenceManager PM, int nID)
		{
			var status = new Status(nID);
			return PM.GetObject(ref status);
		}
		public static Status GetByID(IPersistenceManager PM, StatusType eType)
		{
			var status = new Status(eType);
			return PM.GetObject(ref status);
		}

		protected override string IdColumnName => ID_COL;
		protected override string TableName => TABLE;
		public int ID => Convert.ToInt32(base[ID_COL]);
		/// <summary>
		/// An id outside the enum still casts, giving an unnamed StatusType value rather than an
		/// error.
		/// </summary>
		public StatusType Type => (StatusType)Convert.ToInt32(base[ID_COL]);
		public string Name => Convert.ToString(base["StatusName"]);

		public int CompareTo(object obj)
		{
			var result = 0;
			if (obj is Status)
			{
				var s = (Status) obj;
				// Culture-aware name order; any other argument type gives 0.
				result = string.Compare(Name, s.Name);
			}
			return result;
		}
	}
}
