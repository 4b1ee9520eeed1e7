/*
 * Describes one measure type row, keyed by a Guid in MT_ID, as a set of read-only settings plus
 * two related objects loaded on first use. These are the Interval rows matched by the IntervalLink
 * text and the MeasureDataType named by MeasureDataTypeId. Both are cached in fields and reused on
 * every later read. GetByID returns null for a null id and otherwise loads the row through the
 * persistence manager. Instances sort by Name.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
	public class MeasureType : LookupDBAccess, IComparable
	{
		private const string TABLE = "MeasureType";
		private const string ID_COL = "MT_ID";
		private const string INTR_SQL = "select [IntervalID] from [Interval] where [IntervalType] = ";
		
		private List<Interval> m_Intervals;
		private MeasureDataType m_DataType;
		
		public MeasureType()
		{
			m_Intervals = null;
		}
		public MeasureType(Guid gID) : base(gID, "MeasureType")
		{
			m_Intervals = null;
		}
		
		public static MeasureType GetByID(IPersistenceManager PM, Guid? id)
		{
			// A null id returns at once, with no call to the persistence manager.
			if (id == null) {
				return null;
			}
			MeasureType obj = new MeasureType(id.Value);
			return PM.GetObject<MeasureType>(ref obj);
		}
		
		protected override string IdColumnName {
			get { return ID_COL; }
		}
		protected override string TableName {
			get { return TABLE; }
		}
		
		public Guid ID {
			get {
				object val = this[ID_COL];
				return val == null ? new Guid() : (Guid)val;
			}
		}
		/// <summary>
		/// Text form of the Guid ID, for callers that need a string key.
		/// </summary>
		public string GridID {
			get { return ID.ToString(); }
		}
		/// <summary>
		/// The setter throws FormatException when the text is not a Guid.
		/// </summary>
		private string IDString {
			set { this[ID_COL] = new Guid(value); }
			get { return Conversions.ToString(this[ID_COL] == null ? null : this[ID_COL].ToString()); }
		}
		
		public string Name {
			get { return Conversions.ToString(this["Name"]); }
		}
		public string Category {
			get { return Conversions.ToString(this["Category"]); }
		}
		public int ClassLevel {
			get { return Conversions.ToInteger(this["ClassLevel"]); }
		}
		public bool IsPartOf {
			get { return Conversions.ToBoolean(this["IsPartOf"]); }
		}
		public string KeyField {
			get { return Conversions.ToString(this["KeyField"]); }
		}
		public string MaxValue {
			get { return Conversions.ToString(this["MaxValue"]); }
		}
		public string MinValue {
			get { return Conversions.ToString(this["MinValue"]); }
		}
		public string SysIDField {
			get { return Conversions.ToString(this["SysIDField"]); }
		}
    public string QueryLookUp
    {
      get { return Conversions.ToString(this["QueryLookUp"]); }
    }
    public string QueryValue
    {
      get { return Conversions.ToString(this["QueryValue"]); }
    }
    public bool TimeSeries {
			get { return Conversions.ToBoolean(this["TimeSeries"]); }
		}
		public string DataMemberField {
			get { return Conversions.ToString(this["DataMemberField"]); }
		}
		public string DataValueField {
			get { return Conversions.ToString(this["DataValueField"]); }
		}
		public bool HasUII {
			get { return Conversions.ToBoolean(this["HasUII"]); }
		}
		
		/// <summary>
		/// Single quotes in IntervalLink are doubled before the value is wrapped in quotes. A link
		/// of O'X becomes the literal 'O''X', so it stays one SQL string.
		/// </summary>
		public List<Interval> Intervals {
			get {
				if (m_Intervals == null) {
					m_Intervals = PM.GetAllObjects<Interval>(INTR_SQL + "'" + Convert.ToString(this["IntervalLink"]).Replace("'", "''") + "'");
				}
				return m_Intervals;
			}
		}
		public MeasureDataType DataType {
			get {
				// Builds a MeasureDataType holding only its key and lets base.GetObject fill it.
				// The copy into a DataObject local is needed because a ref argument must have
				// exactly the parameter's type.
				if (m_DataType == null) {
					m_DataType = new MeasureDataType(Conversions.ToInteger(this["MeasureDataTypeId"]));
					DataObject obj = m_DataType;
					m_DataType = (MeasureDataType)base.GetObject(ref obj);
				}
				return m_DataType;
			}
		}
		/// <summary>
		/// Keeps the cached object and the MeasureDataTypeId column in step. Assigning null clears
		/// the column, and the next DataType read then builds an object from key 0.
		/// </summary>
		protected MeasureDataType DataTypeItem {
			set {
				m_DataType = value;
				if (m_DataType == null) {
					this["MeasureDataTypeId"] = null;
				} else {
					this["MeasureDataTypeId"] = m_DataType.ID;
				}
			}
		}
		
		public int CompareTo(object obj)
		{
			int function_return_value = default(int);
			// An argument that is not a MeasureType compares as 0.
			if (obj is MeasureType) {
				MeasureType other = (MeasureType)obj;
				function_return_value = string.Compare(this.Name, other.Name);
			}
			return function_return_value;
		}
	}
}
