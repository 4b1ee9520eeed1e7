/*
 * Maps one row of the MIClass table onto typed properties. Each property reads or writes a named
 * column through the base class indexer, and the two overrides tell the base class which table and
 * key column to use. The Guid constructor sets up an instance for a row identified by that key.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
	public class MIClass : LookupDBAccess
	{
		private const string TABLE = "MIClass";
		private const string ID_COL = "MIClassID";
		
		public MIClass()
		{
		}
		
		public MIClass(Guid gID) : base(gID, "MIClass")
		{
		}
		
		protected override string IdColumnName {
			get { return ID_COL; }
		}
		protected override string TableName {
			get { return TABLE; }
		}
		
		/// <summary>
		/// A null key column comes back as a new default Guid instead of failing the cast.
		/// </summary>
		public Guid ID {
			get {
				object val = this[ID_COL];
				return val == null ? new Guid() : (Guid)val;
			}
		}
		/// <summary>
		/// The setter parses the text with new Guid, so text that is not a Guid throws
		/// FormatException and nothing is stored.
		/// </summary>
		private string IDString {
			set { this[ID_COL] = new Guid(value); }
			get { return Convert.ToString(this[ID_COL] == null ? null : this[ID_COL].ToString()); }
		}
		public string Name {
			set { this["MIClassName"] = value; }
			get { return Conversions.ToString(this["MIClassName"]); }
		}
		/// <summary>
		/// Conversions.ToBoolean reads a null column as false.
		/// </summary>
		public bool Available {
			set { this["MIAvailable"] = value; }
			get { return Conversions.ToBoolean(this["MIAvailable"]); }
		}
		public string ClassContainment {
			set { this["MIClassContainment"] = value; }
			get { return Conversions.ToString(this["MIClassContainment"]); }
		}
		public string QryTable {
			set { this["MIClassQryTable"] = value; }
			get { return Conversions.ToString(this["MIClassQryTable"]); }
		}
		public bool Present {
			set { this["MIPresent"] = value; }
			get { return Conversions.ToBoolean(this["MIPresent"]); }
		}
	}
}
