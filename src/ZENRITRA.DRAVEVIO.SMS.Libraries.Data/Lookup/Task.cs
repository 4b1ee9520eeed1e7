/*
 * Wraps one task row keyed by TaskID with its description and its parent task list. The parent is
 * found lazily from TaskTaskListLink and cached. The private TaskListLink setter keeps that cache
 * and the link cell in step. XML export emits only the task ID.
 */
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup {
	public class Task : LookupDBAccess {
		private const string TABLE = "RO_Task";
		private const string ID_COL = "TaskID";

		Lookup.TaskList m_TaskList = null;

		#region Constructors
		public Task() {
		}

		public Task(int iID) : base(iID, "TaskID") {
		}
		#endregion

		#region Static Methods
		public static Task GetByID(IPersistenceManager PM, int nID) {
			Task oTask = new Task(nID);
			return PM.GetObject<Task>(ref oTask);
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

		public string Description {
			get { return Microsoft.VisualBasic.CompilerServices.Conversions.ToString(this.get_CellValue("TaskDescription")); }
		}

		/// <summary>
		/// Builds a shell from the link cell, swaps in the instance GetObject returns, and keeps it
		/// after that, even if the link cell later changes.
		/// </summary>
		public TaskList TaskList {
			get {
				if (m_TaskList == null) {
					m_TaskList = new TaskList(Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(this.get_CellValue("TaskTaskListLink")));
					DataObject oTaskList = m_TaskList;
					m_TaskList = (TaskList)this.GetObject(ref oTaskList);
				}
				return m_TaskList;
			}
		}

		/// <summary>
		/// Writes the parent's ID as text, or null to clear the link; the cache is updated in the
		/// same step so TaskList does not return a stale parent.
		/// </summary>
		private TaskList TaskListLink {
			set {
				m_TaskList = value;
				if (value == null) {
					this.set_CellValue("TaskTaskListLink", null);
					return;
				}
				this.set_CellValue("TaskTaskListLink", m_TaskList.ID.ToString());
			}
		}
		#endregion

		#region Xml Features
		public override global::System.Collections.Hashtable this[global::System.Xml.XmlDocument oXmlDoc] {
			get { return base[oXmlDoc]; }
		}

		/// <summary>
		/// Returns a new TaskInfo element that is not yet attached to the document.
		/// </summary>
		public global::System.Xml.XmlNode GetXmlGroupingNode(global::System.Xml.XmlDocument oXmlDoc) {
			return oXmlDoc.CreateElement("TaskInfo");
		}

		protected override void FillXmlNodes(global::System.Xml.XmlDocument oXmlDoc) {
			global::System.Collections.Hashtable XmlNodes = this.m_oXmlNodes;
			// Cleared before adding because Hashtable.Add rejects a key that is already present
			// when the table is filled again.
			XmlNodes.Clear();
			XmlNodes.Add("ID", CreateNewNode(oXmlDoc, "ID", this.ID.ToString(), DataObject.NodeType.Data));
		}
		#endregion

	}
}
