/**************************************************************************
 * The CMC object is the main lookup class that pulls together Material
 * Categories, Component Types, and Components.  See the User/Administrator
 * Manual for a summary of what interrelationships are in place for the
 * combinations of Material Categories, Components, and Component Types.
 * There are three CMC objects in SMS: One for NN (non-network), one for N
 * (network), and one for UII (alternate list of UII compliant items).
 **************************************************************************/

using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Xml;
using System.Collections;
using System.Data.SqlClient;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.LookupBridge;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
	/// <summary>
	/// This is the class that will run all of the LookUp CMC
	/// </summary>
	public class CMC : LookupDBAccess
	, IComparable
	, IComparable<CMC>
	{
		/// <summary>
		/// Returned by the TableName and IdColumnName overrides below. ID_COL is also the column
		/// that the ID property reads.
		/// </summary>
		private const string TABLE = "RO_CMC";
		private const string ID_COL = "CMC_ID";

        /// <summary>	
        /// Alternate labeling rule for the Non-component items.
        /// </summary>                                
        /// <version>1.0.0</version> 
		/// <keywords>RO_CMC</keywords>                                  
		/// <history>Date Information</history>     
		public enum UII_AltDesc
		{
            /// <summary>	
            /// Do Nothing.
            /// </summary> 
			DoNothing = 0,
            /// <summary>	
            /// Replace the Component Type Description.
            /// </summary> 
			ReplaceCompDesc = 1,
            /// <summary>	
            /// Concatenate the Component Type Description.
            /// </summary> 
			ConcatCompDesc = 2
		}
		
        /// <summary>	
        /// Get the associated Sub Components.
        /// </summary>
		/// <keywords>RO_CMC</keywords>
		/// <history>Date Information</history>
		private const string SUBCOMP_SQL = "select [CMC_SCOMP_ID] from [RO_CMC_SubComp] where [CMC_SCOMP_CMC_LINK] = ";

        /// <summary>
        /// These are caches for the related lookups. Each starts null, is filled by its getter on
        /// first read and is reused after that, so a second read runs no query. The private Link
        /// setters overwrite a cache and its link column together, which keeps the two in step.
        /// </summary>
        private Component m_Component = null;
        private Component m_Component_UII = null;
        private Material_Category m_Material_Category = null;
        private Component_Subtype m_Component_SubType = null;
        private Units_Conversion m_UoM = null;
        private List<CMC_SubComp> m_Subcomponents = null;
        private TaskList m_TaskList;
        private const string TASKLIST_SQL = "select [TaskListID] from [RO_TaskList] where [TaskListID] = ";

		/// <summary>	
		/// Table CMC_ID is the primary key.
		/// </summary>
		/// <version>1.0.0</version>
		/// <keywords>RO_CMC</keywords>
		/// <history>Date Information</history>
		public int ID
		{
			// Reads the key column of the loaded row. The same value is appended to the
			// subcomponent and classification queries below; because it is an int, the appended
			// text is always digits, for example "select ... where [CMC_SCOMP_CMC_LINK] = 42".
			get { return Convert.ToInt32(this[ID_COL]); }
		}

        /// <summary>	
        /// Get the Repair Adjustment Factor.
        /// </summary>
		/// <version>1.0.0</version>
		/// <keywords>RO_CMC</keywords>
		/// <history>Date Information</history>
		public double RepairAdjustmentFactor
		{
			// Read from CMC_Adj_Factor and converted on every access. Nothing is cached.
			get { return Convert.ToDouble(this["CMC_Adj_Factor"]); }
		}

        /// <summary>	
        /// Gets the UII Alternate Description rule.
        /// </summary>
		/// <version>1.0.0</version>
		/// <keywords>RO_CMC</keywords>
		/// <history>Date Information</history>
		public UII_AltDesc UII_AlternateDescription
		{
			// The stored integer is cast without a range check. A value other than 0, 1 or 2
			// becomes an undefined enum value, which GetUIIComponentTypeDescription later rejects
			// with NotImplementedException.
			get { return ((UII_AltDesc)Convert.ToInt32(this["CMC_USEALTDESC"])); }
		}

        /// <summary>
        /// Reads the same CMC_UoM column that UnitConversion uses as the key for its
        /// Units_Conversion lookup.
        /// </summary>
        public Units_Conversion.UnitType UoM_Type
        {
            get
            {
                // Only a failed read or conversion is caught. An integer outside the enum's
                // defined values passes the cast unchanged, because C# enum casts do not validate.
                try
                {
                    return ((Units_Conversion.UnitType)Convert.ToInt32(this["CMC_UoM"]));
                }
                catch
                {
                    // default to current conversion if there is a problem.  This won't be pretty.
                    return Units_Conversion.UnitType.EA;
                }
                    
            }
        }

        /// <summary>	
        /// Gets the Component Object for this item.
        /// </summary>
		/// <version>1.0.0</version>
		/// <keywords>RO_CMC</keywords>
		/// <history>Date Information</history>
        public Component Component
        {
            get
            {
                // Component.GetByID loads through the persistence manager. If it yields null, the
                // cache stays null and the next read queries again.
                if (m_Component == null)
                {
                    m_Component = Component.GetByID(PM, Convert.ToInt32(this["CMC_COMP_LINK"]));
                }
                return m_Component;
            }
        }

        /// <summary>	
        /// Sets the Component Key link.
        /// </summary>
        /// <value> This is a Component object type.</value>
		/// <version>1.0.0</version>
		/// <keywords>RO_CMC</keywords>
		/// <history>Date Information</history>
        private Component ComponentLink
        {
            set
            {
                m_Component = value;
                // A null value clears both the cache and the link column. Otherwise the column
                // receives the component's ID, so a fresh instance reading CMC_COMP_LINK reaches
                // the same component.
                if (value == null)
                {
                    this["CMC_COMP_LINK"] = null;
                }
                else
                {
                    this["CMC_COMP_LINK"] = m_Component.ID;
                }
            }
        }

        /// <summary>	
        /// Gets the Component object for this UII item.
        /// </summary>
		/// <version>1.0.0</version>
		/// <keywords>RO_CMC</keywords>
		/// <history>Date Information</history>
        public Component ComponentUII
        {
            get
            {
                // Reads CMC_COMP_UII_LINK rather than CMC_COMP_LINK, so this can be a different
                // component from the Component property. Component.CMCs_UII runs this link in
                // reverse.
                if( m_Component_UII == null )
                {
                    m_Component_UII = Component.GetByID(PM, Convert.ToInt32(this["CMC_COMP_UII_LINK"]));
                }

                return m_Component_UII;
            }
        }

        /// <summary>	
        /// Sets the Component key link for this UII item.
        /// </summary>
        /// <value> This is a Component object type.</value>
		/// <version>1.0.0</version>
		/// <keywords>RO_CMC</keywords>
		/// <history>Date Information</history>
        private Component ComponentUIILink
        {
            set
            {
                m_Component_UII = value;
                // Follows the same pattern as ComponentLink, applied to the UII link column.
                if (value == null)
                {
                    this["CMC_COMP_UII_LINK"] = null;
                }
                else
                {
                    this["CMC_COMP_UII_LINK"] = m_Component_UII.ID;
                }
            }
        }

        /// <summary>	
        /// Gets the Material Category Object.
        /// </summary>
		/// <version>1.0.0</version>
		/// <keywords>RO_CMC</keywords>
		/// <history>Date Information</history>
        public Material_Category MaterialCategory
        {
            get
            {
                if (m_Material_Category == null)
                {
                    // A stub holding only the key is built, then the base GetObject fills it. The
                    // ref parameter needs a DataObject variable, hence oObject, and the cast
                    // expects a Material_Category to come back.
                    m_Material_Category = new Material_Category(Convert.ToInt32(this["CMC_MCAT_LINK"]));
                    DataObject oObject = m_Material_Category;
                    m_Material_Category = (Material_Category)this.GetObject(ref oObject);
                }
                return m_Material_Category;
            }
        }

        /// <summary>	
        /// Sets the Material category key link.
        /// </summary>
        /// <value> This is a Material_Category object type.</value>
		/// <version>1.0.0</version>
		/// <keywords>RO_CMC</keywords>
		/// <history>Date Information</history>
        private Material_Category MaterialCategoryLink
        {
            set
            {
                m_Material_Category = value;
                if (value == null)
                {
                    this["CMC_MCAT_LINK"] = null;
                }
                else
                {
                    this["CMC_MCAT_LINK"] = m_Material_Category.ID;
                }
            }
        }

        /// <summary>	
        /// Gets the Component Subtype Object.
        /// </summary>
		/// <version>1.0.0</version>
		/// <keywords>RO_CMC</keywords>
		/// <history>Date Information</history>
        public Component_Subtype ComponentSubType
        {
            get
            {
                if (m_Component_SubType == null)
                {
                    // Reads CMC_CTYPE_LINK. The description of this subtype is what the display
                    // labels pass in as the component type.
                    m_Component_SubType = new Component_Subtype(Convert.ToInt32(this["CMC_CTYPE_LINK"]));
                    DataObject oObject = m_Component_SubType;
                    m_Component_SubType = (Component_Subtype)this.GetObject(ref oObject);
                }
                return m_Component_SubType;
            }
        }

        /// <summary>	
        /// Sets the Component Subtype key link.
        /// </summary>
        /// <value> This is a Component_Subtype object type.</value>
		/// <version>1.0.0</version>
		/// <keywords>RO_CMC</keywords>
		/// <history>Date Information</history>
        private Component_Subtype ComponentSubTypeLink
        {
            set
            {
                m_Component_SubType = value;
                if (value == null)
                {
                    this["CMC_CTYPE_LINK"] = null;
                }
                else
                {
                    this["CMC_CTYPE_LINK"] = m_Component_SubType.ID;
                }
            }
        }

        /// <summary>	
        /// Gets the Unit Conversion Object.
        /// </summary>
		/// <version>1.0.0</version>
		/// <keywords>RO_CMC</keywords>
		/// <history>Date Information</history>
        public Units_Conversion UnitConversion
        {
            get
            {
                if (m_UoM == null)
                {
                    // Uses the CMC_UoM value as the Units_Conversion key, the same column that
                    // UoM_Type casts to a UnitType.
                    m_UoM = new Units_Conversion(Convert.ToInt32(this["CMC_UoM"]));
                    DataObject oObject = m_UoM;
                    m_UoM = (Units_Conversion)this.GetObject(ref oObject);
                }
                return m_UoM;
            }
        }

        /// <summary>	
        /// Sets the Unit Conversion Type.
        /// </summary>
        /// <value> This is a Unit conversion object type.</value>
		/// <version>1.0.0</version>
		/// <keywords>RO_CMC</keywords>
		/// <history>Date Information</history>
        private Units_Conversion UnitConversionLink
        {
            set
            {
                m_UoM = value;
                if (value == null)
                {
                    this["CMC_UoM"] = null;
                }
                else
                {
                    this["CMC_UoM"] = m_UoM.ID;
                }
            }
        }

        /// <summary>	
        /// Gets the Lookup List of subcomponents CMC_SubComp Objects.
        /// </summary>
        /// <returns> List of CMC_SubComp objects </returns>
		/// <version>1.0.0</version>
		/// <keywords>RO_CMC</keywords>
		/// <history>Date Information</history>
        public List<CMC_SubComp> Subcomponents
        {
            get
            {
                if (m_Subcomponents == null)
                {
                    // The list is cached even when it comes back empty, so rows added to
                    // RO_CMC_SubComp later are not seen by this instance.
                    m_Subcomponents = PM.GetAllObjects<CMC_SubComp>(SUBCOMP_SQL + Convert.ToString(this.ID));
                }
                return m_Subcomponents;
            }
        }

        public TaskList TaskList
        {
            get
            {
                if (m_TaskList == null)
                {
                    // Unlike the other lookups, this one loads through PM.GetObject<TaskList>
                    // directly rather than through the base GetObject.
                    TaskList oTaskList = new TaskList(Convert.ToInt32(this["CMC_TASKLIST_LINK"]));
                    m_TaskList = this.PM.GetObject<TaskList>(ref oTaskList);
                }

                return m_TaskList;
            }
        }

		#region - Methods -
		/// <summary>	
		/// Populate the label with appropriate information.
		/// </summary>
		/// <param name="UseUniformat"> boolean of whether or not to use UII or not </param>
		/// <param name="MaterialCategory">This is the material category</param>
		/// <param name="ComponentType">This is the component type</param>
		/// <param name="AlternateNameRule">The alternative name to use</param>
		/// <param name="Component">The associated Component.</param>
		/// <returns> This is the display name field.  It is the one presented most all the time.</returns>
		/// <version>1.0.0</version>
		/// <keywords>RO_CMC</keywords>
		/// <history>Date Information</history>
		public static string DisplayName(bool UseUniformat, string MaterialCategory, string ComponentType, UII_AltDesc AlternateNameRule, string Component)
		{
			string strDisplayName;
			// "N/A" marks an absent part, and any side equal to it is dropped instead of printed.
			// Non-UII examples: "Brick" with "Wall" gives "Brick Wall", "Brick" with "N/A" gives
			// "Brick", and "N/A" with "Wall" gives "Wall". When both are "N/A", the last branch
			// returns "N/A".
			if (UseUniformat)
			{
				// In UII mode the N/A check tests the derived description, not the raw
				// ComponentType. With ConcatCompDesc, "Brick", "Wall" and Component "Exterior",
				// the description is "Wall - Exterior", giving "Brick Wall - Exterior". With
				// ReplaceCompDesc, a Component of "N/A" drops the second part even when
				// ComponentType is set.
				if (MaterialCategory != "N/A")
				{
					if (GetUIIComponentTypeDescription(ComponentType, AlternateNameRule, Component) != "N/A")
					{
						// The description is computed a second time here. It is a pure string
						// function, so both calls return the same text.
						strDisplayName = MaterialCategory + " " + GetUIIComponentTypeDescription(ComponentType, AlternateNameRule, Component);
					}
					else
					{
						strDisplayName = MaterialCategory;
					}
				}
				else
				{
					// With no material category, the UII description is returned as is, even when
					// it is "N/A".
					strDisplayName = GetUIIComponentTypeDescription(ComponentType, AlternateNameRule, Component);
				}
			}
			else if (MaterialCategory != "N/A")
			{
				if (ComponentType != "N/A")
				{
					strDisplayName = MaterialCategory + " " + ComponentType;
				}
				else
				{
					strDisplayName = MaterialCategory;
				}
			}
			else
			{
				strDisplayName = ComponentType;
			}

			return strDisplayName;
		}

		/// <summary>	
		/// Gets the description for the UII use.
		/// </summary>
		/// <param name="ComponentType">The component type value.</param>
		/// <param name="AlternateNameRule">The alternative rule to use.</param>
		/// <param name="Component">The associated Component</param>
		/// <returns> This is a string description for the Uniformat II</returns>
		/// <version>1.0.0</version>
		/// <keywords>RO_CMC</keywords>
		/// <history>Date Information</history>
		public static string GetUIIComponentTypeDescription(string ComponentType, UII_AltDesc AlternateNameRule, string Component)
		{
			string strDescription;
			// Each rule picks one of the two strings or joins them. For ComponentType "Pump" and
			// Component "Centrifugal", rules 0, 1 and 2 give "Pump", "Centrifugal" and "Pump -
			// Centrifugal".
			switch (AlternateNameRule)
			{
				case UII_AltDesc.DoNothing:
					strDescription = ComponentType;
					break;
				case UII_AltDesc.ReplaceCompDesc:
					strDescription = Component;
					break;
				case UII_AltDesc.ConcatCompDesc:
					strDescription = ComponentType + " - " + Component;
					break;
				default:
					// Reached only by an enum value outside 0 to 2, such as one cast without a
					// check from the CMC_USEALTDESC column. The message carries the raw integer.
					throw new NotImplementedException("The UII alternate description option of " + (int)AlternateNameRule + " has not been accounted for in code.");
			}
			return strDescription;
		}

        /// <summary>	
        /// Gets the Display label for this object, but not using UII.
        /// </summary>
		/// <version>1.0.0</version>
		/// <keywords>RO_CMC</keywords>
		/// <history>Date Information</history>
        public string DisplayLabel
        {
            get
            {
                // All three related objects are loaded, each costing a query on first use, even
                // though the non-UII path ignores both the rule and the component description.
                // Both labels use Component, not ComponentUII.
                return CMC.DisplayName(false, this.MaterialCategory.Description, this.ComponentSubType.Description, this.UII_AlternateDescription, this.Component.Description);
            }
        }

        /// <summary>	
        /// Gets the Display Label for this object when using UII.
        /// </summary>
		/// <version>1.0.0</version>
		/// <keywords>RO_CMC</keywords>
		/// <history>Date Information</history>
        public string UIIDisplayLabel
        {
            get
            {
                return CMC.DisplayName(true, this.MaterialCategory.Description, this.ComponentSubType.Description, this.UII_AlternateDescription, this.Component.Description);
            }
        }

        /// <summary>	
        /// Gets the Uses UII Description.
        /// </summary>
        /// <returns> String description of use for UII </returns>
		/// <version>1.0.0</version>
		/// <keywords>RO_CMC</keywords>
		/// <history>Date Information</history>
        public string GetUIIDescription()
        {
            // Returns the UII description alone, without the material category prefix that
            // UIIDisplayLabel adds.
            return CMC.GetUIIComponentTypeDescription(this.ComponentSubType.Description, this.UII_AlternateDescription, this.Component.Description);
        }

        /// <summary>	
        /// Compares two objects for ranking.
        /// </summary>
        /// <param name="obj"> CMC object to be compared.</param>
        /// <returns> Returns a integer value 0 is equal,  1 is Greater Than and -1 is less than</returns>
		/// <version>1.0.0</version>
		/// <keywords>RO_CMC</keywords>
		/// <history>Date Information</history>
        public int CompareTo(object obj)
        {
            int intCompareTo = 0;

            // A null or non-CMC argument yields 0, ranking it equal to this object.
            if (obj is CMC)
            {
                CMC casset = (CMC)obj;
                // Ordering uses the non-UII label and string.Compare, which is culture-sensitive
                // and case-sensitive. Sorting a list therefore triggers the lazy lookups of every
                // item.
                intCompareTo = string.Compare(this.DisplayLabel, casset.DisplayLabel);
            }

            return intCompareTo;
        }

        /// <summary>	
        /// Returns an Integer value representing the greater than or less than value
        /// </summary>
        /// <param name="other"> This is the compared CMC object</param>
        /// <returns> Returns an integer value of -1, 1 or 0</returns>
		/// <version>1.0.0</version>
		/// <keywords>RO_CMC</keywords>
		/// <history>Date Information</history>
        public int CompareTo(CMC other)
        {
            // Gives the same ordering as the object overload, but other is dereferenced directly,
            // so a null argument throws NullReferenceException instead of returning 0.
            return string.Compare(this.DisplayLabel, other.DisplayLabel);
        }
        #endregion

		#region - FIXML -
		/// <summary>	
		/// Create an XmlNode.
		/// </summary>
		/// <param name="oXmlDoc"> XmlDocument object.</param>
		/// <returns> Returns XmLNode object.</returns>
		/// <version>1.0.0</version>
		/// <keywords>XML</keywords>
		/// <history>Date Information</history>
		public override Hashtable this[XmlDocument oXmlDoc]
		{
			get
			{
				// The node table comes from the base class. FillXmlNodes below decides what it
				// holds.
				return base.GetXmlNodes(oXmlDoc);
			}
		}

		/// <summary>	
		/// Create an XmlNode with group node and "CMCInfo" tag.
		/// </summary>
		/// <param name="oXmlDoc"> XmlDocument object.</param>
		/// <returns> Returns XmLNode object.</returns>
		/// <version>1.0.0</version>
		/// <keywords>XML</keywords>
		/// <history>Date Information</history>
		public XmlNode GetXmlGroupingNode(XmlDocument oXmlDoc)
		{
			return oXmlDoc.CreateElement("CMCInfo");
		}

        /// <summary>	
        /// Populates the xmlNode with data from the current object.
        /// </summary>
        /// <param name="oXmlDoc">This is the xml document object.</param>
		/// <version>1.0.0</version>
		/// <keywords>XML</keywords>
		/// <history>Date Information</history>
        protected override void FillXmlNodes(XmlDocument oXmlDoc)
        {
            // m_oXmlNodes lives across calls, so it is cleared first. Hashtable.Add throws on a
            // duplicate key, so a second fill without the Clear would fail on "ID". Only the key
            // is written, marked as a link key.
            Hashtable oXmlNodes = this.m_oXmlNodes;
            oXmlNodes.Clear();
            oXmlNodes.Add("ID", this.CreateNewNode(oXmlDoc, "ID", this.ID.ToString(), NodeType.LinkKey));			
        }

		/// <summary>	
		/// Abstract method implementation of IdColumnName property.
		/// </summary>
		/// <version>1.0.0</version>
		/// <keywords>RO_CMC</keywords>
		/// <history>Date Information</history>
		protected override string IdColumnName
		{
			get { return ID_COL; }
		}

		/// <summary>	
		/// Abstract method implementation of TableName property.
		/// </summary>
		/// <version>1.0.0</version>
		/// <keywords>RO_CMC</keywords>
		/// <history>Date Information</history>
		protected override string TableName
		{
			get { return TABLE; }
		}

		/// <summary>	
		/// Value returned when a numeric column is null.
		/// </summary>
		/// <version>1.0.0</version>
		/// <keywords>RO_CMC</keywords>
		/// <history>Date Information</history>
		protected override int RetValueWhenNumericIsNull
		{
			get { return 0; }
		}
        #endregion

        /// <summary>	
        /// Gets the construction default or constructs a pure CMC object.
        /// </summary>
		/// <version>1.0.0</version>
		/// <keywords>RO_CMC</keywords>
		/// <history>Date Information</history>
        public CMC()
            : base()
        {
            // Null in every cache means "not loaded yet". For the classification ID, string.Empty
            // is kept for "looked up, no row".
            this.m_Subcomponents = null;
            this.m_TaskList = null;
            this._attributeObjectClassificationId = null;
        }

        /// <summary>	
        /// Creates a CMC object based on a unique ID.
        /// </summary>
        /// <param name="iID"> This is the Unique ID associated with this table</param>
		/// <version>1.0.0</version>
		/// <keywords>RO_CMC</keywords>
		/// <history>Date Information</history>
		public CMC(int iID) : base(iID, "CMC") 
        {
            // GetByID pairs this constructor with PM.GetObject to obtain a loaded instance.
            this.m_Subcomponents = null;
            this.m_TaskList = null;
            this._attributeObjectClassificationId = null;
        }

        #region - GetByID -
        /// <summary>	
        /// Gets a CMC object based on the unique id passed.
        /// </summary>
        /// <param name="PM">This is the DataAccess IPersistenceManager object.</param>
        /// <param name="nID">This is the unique id.</param>
        /// <returns> CMC object</returns>
		/// <version>1.0.0</version>
		/// <keywords>RO_CMC</keywords>
		/// <history>Date Information</history>
        public static CMC GetByID(IPersistenceManager PM, int nID)
        {
            // Builds a key-only instance and passes it by ref to PM.GetObject. Callers receive the
            // object that GetObject returns.
            CMC oCMC = new CMC(nID);
            return PM.GetObject<CMC>(ref oCMC);
        }
        #endregion


        /// <summary>
        /// The classification is looked up by CMC_ID, with this object's integer ID appended.
        /// </summary>
        private const string ATTRIBUTEOBJECTCLASSIFICATION_SQL = "Select [Attribute_ObjectClassificationTextId] from [RO_CMC_AttributeObjectClassification] where [CMC_ID]= ";
        private string _attributeObjectClassificationId;
        /// <summary>
        /// gets the Attribute Object Classification ID associated with this object
        /// if there is no relationship, then this will return String.Empty
        /// </summary>
        public string AttributeObjectClassificationId
        {
            get
            {
                // Null means the query has not run yet. After the first read the field is never
                // null again, so the query runs at most once per instance.
                if(this._attributeObjectClassificationId == null)
                {
                    using (var dr = this.PM.InventoryDB.GetDataReader(ATTRIBUTEOBJECTCLASSIFICATION_SQL + this.ID))
                    {
                        // Only the first row is read. If its column holds a database null,
                        // Convert.ToString returns string.Empty.
                        if (dr.Read())
                        {
                            this._attributeObjectClassificationId = Convert.ToString(dr[0]);
                            IDataReader oReader = dr;
                            DBExtensions.SafeDispose(ref oReader);
                        }
                    }

                    // When no row was found the field is still null here. It becomes string.Empty,
                    // so callers get the documented empty result and the query is not repeated.
                    if (this._attributeObjectClassificationId == null)
                    {
                        this._attributeObjectClassificationId = string.Empty;
                    }
                }

                return this._attributeObjectClassificationId;
            }
        }

	}
}
