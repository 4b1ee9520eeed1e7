/*
 * Wraps one system row from the system lookup table together with the data linked to it. That data
 * is its components, the CMC IDs reachable through those components, and a classification text ID
 * read from the inventory database. Components and the classification ID are loaded on first
 * access and cached, while the CMC list is queried again on every call. For XML export,
 * FillXmlNodes puts only the ID and description into the base class's node table. Systems sort by
 * description.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Data;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup {
	/// <summary>
	/// Because this type is named System, framework types inside this namespace need the global::
	/// qualifier, as used below.
	/// </summary>
	public class System : LookupDBAccess, IComparable, IComparable<System> {
		private const string TABLE = "RO_System";
		private const string ID_COL = "SYS_ID";
		private const string COMP_SQL = "select [COMP_ID] from [RO_component] where [COMP_SYS_LINK] = ";

		#region Privates
		private List<Component> m_Components;
		#endregion

		#region Constructors
		public System() {
			m_Components = null;
			_attributeObjectClassificationId = null;
		}

		public System(int iID) : base(iID, "System") {
			m_Components = null;
			_attributeObjectClassificationId = null;
		}
		#endregion

		#region Static Methods
		public static System GetByID(IPersistenceManager PM, int nID) {
			System oSystem = new System(nID);
			return PM.GetObject<System>(ref oSystem);
		}
		#endregion

		#region Properties
		protected override string IdColumnName {
			get { return ID_COL; }
		}

		protected override string TableName {
			get { return TABLE; }
		}

		public int ID {
			get { return Conversions.ToInteger(this.get_CellValue(ID_COL)); }
		}

		public string Description {
			get { return Conversions.ToString(this.get_CellValue("SYS_DESC")); }
		}

		public string UIICode {
			get { return Conversions.ToString(this.get_CellValue("UII_Code")); }
		}

		public bool IsUniformatII {
			get { return Conversions.ToBoolean(this.get_CellValue("IS_UII")); }
		}

		public List<Component> Components {
			get {
				if (m_Components == null) {
					// Loaded once with the components whose COMP_SYS_LINK equals this ID, and kept
					// after that.
					m_Components = this.PM.GetAllObjects<Component>(COMP_SQL + Conversions.ToString(this.ID));
				}
				return m_Components;
			}
		}

		#endregion

		#region IComparable

		public int CompareTo(object obj) {
			int returnVal = 0;
			if (obj is System) {
				System oSys = (System)obj;
				// A non-System argument compares as 0; the comparison is culture-sensitive, and a
				// null description sorts first.
				returnVal = string.Compare(this.Description, oSys.Description);
			}
			return returnVal;
		}



		public int CompareTo(System other) {
			return string.Compare(this.Description, other.Description);
		}

		#endregion

		/// <summary>
		/// Returns a new SystemInfo element that is not yet attached to the document; CreateElement
		/// only creates it.
		/// </summary>
		public global::System.Xml.XmlNode GetXmlGroupingNode(global::System.Xml.XmlDocument oXmlDoc) {
			return oXmlDoc.CreateElement("SystemInfo");
		}

		/// <summary>
		/// Passes straight through to the base node table; overriding it does not change its
		/// behaviour.
		/// </summary>
		public override global::System.Collections.Hashtable this[global::System.Xml.XmlDocument oXmlDoc] {
			get { return base[oXmlDoc]; }
		}

		#region Data Protected Methods
		protected override void FillXmlNodes(global::System.Xml.XmlDocument oXmlDoc) {
			global::System.Collections.Hashtable XmlNodes = this.m_oXmlNodes;
			// Cleared first because Hashtable.Add throws on a duplicate key, which a second fill
			// of the same table would otherwise cause.
			XmlNodes.Clear();
			XmlNodes.Add("ID", CreateNewNode(oXmlDoc, "ID", this.ID.ToString(), DataObject.NodeType.Data));
			XmlNodes.Add("Description", CreateNewNode(oXmlDoc, "Description", this.Description.ToString(), DataObject.NodeType.Data));
		}
		#endregion

		#region SystemCMC
		/// <summary>
		/// The join column depends on the classification scheme: Uniformat joins on
		/// CMC_COMP_UII_LINK and anything else on CMC_COMP_LINK. Both are filtered by this system's
		/// ID, e.g. system 3 gives "WHERE [RO_Component].[COMP_SYS_LINK] = 3". The first column of
		/// each row, the CMC ID, is returned as a boxed value.
		/// </summary>
		public global::System.Collections.ArrayList SystemCMCs(bool bUsingUniformat) {
			DataTable dtRecords = null;
			string strQuery = "SELECT [RO_CMC].[CMC_ID] FROM [RO_Component] ";
			if (bUsingUniformat) {
				strQuery += "INNER JOIN [RO_CMC] ON [RO_Component].[COMP_ID] = [RO_CMC].[CMC_COMP_UII_LINK] ";
			} else {
				strQuery += "INNER JOIN [RO_CMC] ON [RO_Component].[COMP_ID] = [RO_CMC].[CMC_COMP_LINK] ";
			}

			strQuery += "WHERE [RO_Component].[COMP_SYS_LINK] = " + this.ID;
			global::System.Collections.ArrayList aryCMCs = new global::System.Collections.ArrayList();
			try {
				dtRecords = this.DataBase.GetDataTable(strQuery);
				foreach (DataRow drRecord in dtRecords.Rows) {
					aryCMCs.Add(drRecord[0]);
				}
			} finally {
				// Runs in finally, so the table is released even if the query or the loop throws.
				DBExtensions.SafeDispose(ref dtRecords);
			}
			return aryCMCs;
		}
		#endregion

		#region AttributeObjectClassificationId
		private const string ATTRIBUTEOBJECTCLASSIFICATION_SQL = "select [Attribute_ObjectClassificationTextId] from [RO_System_AttributeObjectClassification] where [SYS_ID]= ";
		private string _attributeObjectClassificationId;
		/// <summary>
		/// Only the first matching row is read. When there is no row, the cache is set to "", so
		/// later reads skip the query: null means not looked up yet, and "" means looked up and
		/// nothing found.
		/// </summary>
		public string AttributeObjectClassificationId {
			get {
				if (_attributeObjectClassificationId == null) {
					using (IDataReader dr = PM.InventoryDB.GetDataReader(ATTRIBUTEOBJECTCLASSIFICATION_SQL + this.ID)) {
						if (dr.Read()) {
							_attributeObjectClassificationId = Conversions.ToString(dr[0]);
							IDataReader drRead = dr;
							DBExtensions.SafeDispose(ref drRead);
						}
					}

					if (_attributeObjectClassificationId == null) {
						_attributeObjectClassificationId = string.Empty;
					}
				}
				return _attributeObjectClassificationId;
			}
		}
		#endregion

	}
}
