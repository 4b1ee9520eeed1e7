/*
 * Exposes one location row from the location table, keyed by LOC_ID, as read-only typed
 * properties. Each property converts a named cell with the VB conversion helpers, so a cell that
 * cannot be converted throws when it is read. DisplayLabel combines the description with INSNO.
 * The two CompareTo overloads order locations by description.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
	public class Location : LookupDBAccess, IComparable, IComparable<Location>
	{
		public Location()
		{
		}

		public Location(int iID) : base(iID, "Location")
		{
		}

		/// <summary>
		/// Creates a shell keyed by the given ID and asks the persistence manager to fill it.
		/// </summary>
		public static Location GetByID(IPersistenceManager PM, int nID)
		{
			Location obj = new Location(nID);
			return PM.GetObject<Location>(ref obj);
		}

		protected override string IdColumnName
		{
			get
			{
				return Location.ID_COL;
			}
		}

		protected override string TableName
		{
			get
			{
				return Location.TABLE;
			}
		}

		public string Description
		{
			get
			{
				return Conversions.ToString(base.get_CellValue("LOC_DESC"));
			}
		}

		public int ID
		{
			get
			{
				return Conversions.ToInteger(base.get_CellValue(Location.ID_COL));
			}
		}

		public double ACF
		{
			get
			{
				return Conversions.ToDouble(base.get_CellValue("LOC_ACF"));
			}
		}

		public int CLIMATE
		{
			get
			{
				return Conversions.ToInteger(base.get_CellValue("LOC_CLIMATE"));
			}
		}

		public string FULLNAME
		{
			get
			{
				return Conversions.ToString(base.get_CellValue("LOC_FULLNAME"));
			}
		}

		public int HVAC
		{
			get
			{
				return Conversions.ToInteger(base.get_CellValue("LOC_HVAC"));
			}
		}

		public string INSNO
		{
			get
			{
				return Conversions.ToString(base.get_CellValue("LOC_INSNO"));
			}
		}

		public int SEISMIC
		{
			get
			{
				return Conversions.ToInteger(base.get_CellValue("LOC_SEISMIC"));
			}
		}

		public string LOC_STATE
		{
			get
			{
				return Conversions.ToString(base.get_CellValue("LOC_STATE"));
			}
		}

		public string State
		{
			get
			{
				return Conversions.ToString(base.get_CellValue("State"));
			}
		}

		public string Country
		{
			get
			{
				return Conversions.ToString(base.get_CellValue("Country"));
			}
		}

		public string UserType
		{
			get
			{
				return Conversions.ToString(base.get_CellValue("UserType"));
			}
		}

		/// <summary>
		/// Shows the description alone when INSNO is empty; otherwise it adds INSNO in brackets,
		/// e.g. "Main Hall" with INSNO "12" gives "Main Hall (12)".
		/// </summary>
		public string DisplayLabel
		{
			get
			{
				string result;
				// VB string comparison treats a null string as equal to "", so a null INSNO also
				// takes the plain-description path.
				if (Operators.CompareString(this.INSNO, "", false) == 0)
				{
					result = this.Description;
				}
				else
				{
					result = this.Description + " (" + this.INSNO + ")";
				}
				return result;
			}
		}

		/// <summary>
		/// A non-Location argument compares as 0; description order uses culture-sensitive
		/// string.CompareTo.
		/// </summary>
		public int CompareTo(object obj)
		{
			int result = default(int);
			Location location;
			if (obj is Location)
			{
				location = (Location)obj;
				result = this.Description.CompareTo(location.Description);
			}
			return result;
		}

		/// <summary>
		/// Typed overload used by generic sorts; it compares the same description text as the
		/// object overload.
		/// </summary>
		public int CompareTo(Location other)
		{
			return this.Description.CompareTo(other.Description);
		}

		private const string TABLE = "RO_Location";

		private const string ID_COL = "LOC_ID";
	}
}
