/*
 * Maps a row of RO_House_Appliance and can also render itself as XML. The GetXmlNodes indexer
 * returns the base class's node table, FillXmlNodes fills that table with a single ID node, and
 * GetXmlGroupingNode supplies the ApplianceInfo wrapper element. Instances sort by description.
 */
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Xml;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
	public class House_Appliance : LookupDBAccess, IComparable
	{
		public House_Appliance()
		{
		}

		public House_Appliance(int iID) : base(iID, "House_Appliance")
		{
		}

		protected override string IdColumnName
		{
			get
			{
				return House_Appliance.ID_COL;
			}
		}

		protected override string TableName
		{
			get
			{
				return House_Appliance.TABLE;
			}
		}

		public int ID
		{
			get
			{
				return Conversions.ToInteger(base.get_CellValue(House_Appliance.ID_COL));
			}
		}

		public string Description
		{
			get
			{
				return Conversions.ToString(base.get_CellValue("HOUSE_APPL_DESC"));
			}
		}

		public int CompareTo(object obj)
		{
			int result = default(int);
			House_Appliance house_Appliance;
			if (obj is House_Appliance)
			{
				house_Appliance = (House_Appliance)obj;
				result = string.Compare(this.Description, house_Appliance.Description);
			}
			return result;
		}

		/// <summary>
		/// The indexer is named GetXmlNodes so callers reach it by that name; it only forwards the
		/// document to the base getter.
		/// </summary>
		[IndexerName("GetXmlNodes")]
		public override Hashtable this[XmlDocument oXmlDoc]
		{
			get
			{
				return base.get_GetXmlNodes(oXmlDoc);
			}
		}

		public XmlNode GetXmlGroupingNode(XmlDocument oXmlDoc)
		{
			// CreateElement returns a detached element, so the caller must append it where it
			// belongs.
			return oXmlDoc.CreateElement("ApplianceInfo");
		}

		protected override void FillXmlNodes(XmlDocument oXmlDoc)
		{
			Hashtable xmlNodes = this.m_oXmlNodes;
			// The table is cleared first because Hashtable.Add throws on a duplicate key. Without
			// this, a second fill would fail on the existing "ID" entry.
			xmlNodes.Clear();
			xmlNodes.Add("ID", this.CreateNewNode(oXmlDoc, "ID", this.ID.ToString(), ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess.DataObject.NodeType.Normal));
		}

		private const string TABLE = "RO_House_Appliance";

		private const string ID_COL = "HOUSE_APPL_ID";
	}
}
