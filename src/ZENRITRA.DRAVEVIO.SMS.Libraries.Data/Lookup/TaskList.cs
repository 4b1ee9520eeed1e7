/*
 * Represents one task list row and links it upward to its CMC and downward to its tasks. It also
 * holds a classification text ID read from the inventory database. Each link is fetched once and
 * cached. The private CMCLink setter updates the cache and the CMC_TASKLIST_LINK cell together.
 * Task.TaskList resolves back to this type, so a task and its list can be navigated in both
 * directions.
 */
using System.Data;
using System.Collections.Generic;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup {
	public class TaskList : LookupDBAccess {
		private const string TABLE = "RO_Task_List";
		private const string ID_COL = "TaskListID";
		private const string TASK_SQL = "select [TaskID] from [RO_Task] where [TaskTaskListLink] = ";

		#region Privates
		private CMC m_CMC;
		private List<Task> m_Task;
		#endregion

		#region Constructors
		public TaskList() {
			m_Task = null;
			_attributeObjectClassificationId = null;
		}

		public TaskList(int iID) : base(iID, "TaskList") {
			m_Task = null;
			_attributeObjectClassificationId = null;
		}
		#endregion

		#region Static Methods
		public static TaskList GetByID(IPersistenceManager PM, int nID) {
			TaskList oTaskList = new TaskList(nID);
			return PM.GetObject<TaskList>(ref oTaskList);
		}
		#endregion

		#region Properties
		protected override string IdColumnName {
			get { return ID_COL; }
		}

		protected override string TableName {
			get { return TABLE; }
		}

		protected override int RetValueWhenNumericIsNull {
			get { return 0; }
		}

		public int ID {
			get { return Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(this.get_CellValue(ID_COL)); }
		}

		public CMC CMC {
			get {
				if (m_CMC == null) {
					// CMC_TASKLIST_LINK is read on first access and passed to CMC.GetByID; the
					// result is cached and not refreshed when the cell changes.
					m_CMC = ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup.CMC.GetByID(this.PM, Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(this.get_CellValue("CMC_TASKLIST_LINK")));
				}
				return m_CMC;
			}
		}

		private CMC CMCLink {
			set {
				m_CMC = value;
				if (value == null) {
					this.set_CellValue("CMC_TASKLIST_LINK", null);
					return;
				}
				// Unlike Task.TaskListLink, which stores text, this stores the ID as a number.
				this.set_CellValue("CMC_TASKLIST_LINK", m_CMC.ID);
			}
		}

		public List<ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup.Task> Tasks {
			get {
				if (m_Task == null) {
					// Tasks whose TaskTaskListLink equals this ID, loaded once and kept.
					m_Task = this.PM.GetAllObjects<ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup.Task>(TASK_SQL + Microsoft.VisualBasic.CompilerServices.Conversions.ToString(ID));
				}
				return m_Task;
			}
		}
		#endregion

		#region Xml Features
		public override global::System.Collections.Hashtable this[global::System.Xml.XmlDocument oXmlDoc] {
			get { return base[oXmlDoc]; }
		}

		public global::System.Xml.XmlNode GetXmlGroupingNode(global::System.Xml.XmlDocument oXmlDoc) {
			// Returns a new element named CMCInfo that is not attached to the document.
			return oXmlDoc.CreateElement("CMCInfo");
		}

		protected override void FillXmlNodes(global::System.Xml.XmlDocument oXmlDoc) {
			global::System.Collections.Hashtable XmlNodes = this.m_oXmlNodes;
			// Cleared first so that a second fill does not make Hashtable.Add throw on the
			// existing "ID" key.
			XmlNodes.Clear();
			XmlNodes.Add("ID", CreateNewNode(oXmlDoc, "ID", this.ID.ToString(), DataObject.NodeType.Data));
		}
		#endregion

		#region AttributeObjectClassificationId
		private const string ATTRIBUTEOBJECTCLASSIFICATION_SQL = "Select [Attribute_ObjectClassificationTextId] from [RO_Task_List_AttributeObjectClassification] where [TaskListID]= ";
		private string _attributeObjectClassificationId;
		/// <summary>
		/// Same caching rule as System: only the first matching row is used, and "" marks a
		/// finished lookup that found no row, so the query does not run again for this instance.
		/// </summary>
		public string AttributeObjectClassificationId {
			get {
				if (_attributeObjectClassificationId == null) {
					using (IDataReader dr = PM.InventoryDB.GetDataReader(ATTRIBUTEOBJECTCLASSIFICATION_SQL + this.ID)) {
						if (dr.Read()) {
							_attributeObjectClassificationId = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(dr[0]);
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
