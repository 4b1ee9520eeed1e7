/*
 * Wraps a row of RO_Material_Category: an integer key, a read-only description and the CMC objects
 * linked to it, which load on first use. GetByID builds an instance holding only the key and hands
 * it to the persistence manager to fill. Both CompareTo overloads order instances alphabetically
 * by description.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
	public class Material_Category : LookupDBAccess, IComparable, IComparable<Material_Category>
	{
		private const string TABLE = "RO_Material_Category";
		private const string ID_COL = "MAT_CAT_ID";
		private const string CMC_SQL = "select [CMC_ID] from [RO_CMC] where [CMC_MCAT_LINK] = ";
		
		/// <summary>
		/// Cache for CMCs, where null means not yet loaded. Once filled it is never cleared, so
		/// this instance does not see later changes to RO_CMC.
		/// </summary>
		private List<CMC> m_CMCs;
		
		public Material_Category()
		{
			m_CMCs = null;
		}
		public Material_Category(int iID) : base(iID, "Material_Category")
		{
			m_CMCs = null;
		}
		
		public static Material_Category GetByID(IPersistenceManager PM, int nID)
		{
			Material_Category obj = new Material_Category(nID);
			return PM.GetObject<Material_Category>(ref obj);
		}
		
		protected override string IdColumnName {
			get { return ID_COL; }
		}
		protected override string TableName {
			get { return TABLE; }
		}
		
		public int ID {
			get { return Conversions.ToInteger(this[ID_COL]); }
		}
		public string Description {
			get { return Conversions.ToString(this["MAT_CAT_DESC"]); }
		}
		
		/// <summary>
		/// The first read appends the numeric ID to CMC_SQL and keeps the result. For example, ID 7
		/// gives "... where [CMC_MCAT_LINK] = 7".
		/// </summary>
		public List<CMC> CMCs {
			get {
				if (m_CMCs == null) {
					m_CMCs = PM.GetAllObjects<CMC>(CMC_SQL + Conversions.ToString(this.ID));
				}
				return m_CMCs;
			}
		}
		
		/// <summary>
		/// Any argument that is not a Material_Category, including null, compares as equal and
		/// returns 0.
		/// </summary>
		public int CompareTo(object obj)
		{
			int function_return_value = default(int);
			if (obj is Material_Category) {
				Material_Category comp = (Material_Category)obj;
				function_return_value = string.Compare(this.Description, comp.Description);
			}
			return function_return_value;
		}
		/// <summary>
		/// other must not be null, because its Description is read directly.
		/// </summary>
		public int CompareTo(Material_Category other)
		{
			return string.Compare(this.Description, other.Description);
		}
	}
}
