/*
 * Serves as the abstract base for every lookup row class here. It forwards an int, string or Guid
 * key, with a type name, to DataObject and fixes three settings shared by all lookups.
 */
using System;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
	[Serializable]
	public abstract class LookupDBAccess : DataObject
	{
		protected LookupDBAccess()
		{
		}

		protected LookupDBAccess(int iID, string sTypeName) : base(iID, sTypeName)
		{
		}

		protected LookupDBAccess(string sID, string sTypeName) : base(sID, sTypeName)
		{
		}

		protected LookupDBAccess(Guid gID, string sTypeName) : base(gID, sTypeName)
		{
		}

		protected override bool ValidateConcurrencyObject
		{
			get
			{
				return true;
			}
		}

		protected override DataObject.DatabaseType DBType
		{
			get
			{
				return DataObject.DatabaseType.LookupDatabase;
			}
		}

		protected override int RetValueWhenNumericIsNull
		{
			get
			{
				// Every lookup returns -1 for this setting, and none of the subclasses here
				// override it.
				return -1;
			}
		}
	}
}
