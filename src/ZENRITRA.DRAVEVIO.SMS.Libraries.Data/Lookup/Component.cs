/**************************************************************************
 * Summary:
 * HQ maintains ALL valid component types and component description lists.
 * These lists cannot be modified by the site.
 *
 * This is the main connection for the user.  They are presented with a list
 * of components that also has the possibility to overwrite select characteristics.
 *
 * If a user adds a component description, it automatically gets added to the the
 * variations list.
 **************************************************************************/

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Collections;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.LookupBridge;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
	/// <summary>
	/// This is the class that will run all of the LookUp Component
	/// </summary>
	public class Component : LookupDBAccess
	, IComparable
	, IComparable<Component>
	{
		/// <summary>
		/// Returned by TableName and IdColumnName. COMP_ID is the value that CMC rows point at
		/// through CMC_COMP_LINK and CMC_COMP_UII_LINK.
		/// </summary>
		private const string TABLE = "RO_Component";
		private const string ID_COL = "COMP_ID";

		/// <summary>	
		/// Gets CMC associated with this row.
		/// </summary>
		/// <keywords>RO_Component</keywords>
		/// <history>Date Information</history>
		private const string CMC_SQL = "select [CMC_ID] from [RO_CMC] where [CMC_COMP_LINK] = ";

		/// <summary>	
		/// Gets CMCs associated with this row.
		/// </summary>
		/// <keywords>RO_Component</keywords>
		/// <history>Date Information</history>
		private const string CMCUII_SQL = "select [CMC_ID] from [RO_CMC] where [CMC_COMP_UII_LINK] = ";

		/// <summary>	
		/// Gets materail categories associated with this row.
		/// </summary>
		/// <keywords>RO_Component</keywords>
		/// <history>Date Information</history>
		private const string MATCAT_SQL = @"select Distinct [MAT_CAT_ID] from [RO_CMC] inner join [RO_Material_Category] ON [RO_CMC].[CMC_MCAT_LINK]=[RO_Material_Category].[MAT_CAT_ID] where [CMC_COMP_LINK]=";

		/// <summary>	
		/// Gets material categories associated with this row for UII.
		/// </summary>
		/// <keywords>RO_Component</keywords>
		/// <history>Date Information</history>
		private const string MATCAT_UII_SQL = @"select Distinct [MAT_CAT_ID] from [RO_CMC] inner join [RO_Material_Category] on [RO_CMC].[CMC_MCAT_LINK]=[RO_Material_Category].[MAT_CAT_ID] where [CMC_COMP_UII_LINK]=";

        /// <summary>
        /// These are lazy caches, null until their getter first runs. m_MatCats and
        /// m_MaterialCategoriesList are filled by the same query, as are m_MatCats_UII and
        /// m_MaterialCategories_UII_List, but each holds its own list instance, loaded separately.
        /// </summary>
        private System m_System;
        private List<Material_Category> m_MatCats;
        private List<Material_Category> m_MatCats_UII;
        private List<Material_Category> m_MaterialCategories_UII_List;
        private List<Material_Category> m_MaterialCategoriesList;
        private List<CMC> m_CMCs;
        private List<CMC> m_CMCs_UII;

        #region - GetByID -
        /// <summary>	
        /// Gets a Component from the supplied unique id.
        /// </summary>
        /// <param name="PM">This is the DataAccess IPersistenceManager object.</param>
        /// <param name="nID">This is the unique id.</param>
        /// <returns> Component object</returns>
		/// <version>1.0.0</version>
		/// <keywords>RO_Component</keywords>
		/// <history>Date Information</history>
        public static Component GetByID(IPersistenceManager PM, int nID)
        {
            // Builds a key-only Component and returns the loaded one from PM.GetObject. CMC uses
            // this for its Component and ComponentUII properties.
            Component oComponent = new Component(nID);
            return PM.GetObject<Component>(ref oComponent);
        }
        #endregion

        /// <summary>	
        /// Create class with default values.
        /// </summary>
		/// <version>1.0.0</version>
		/// <keywords>RO_Component</keywords>
		/// <history>Date Information</history>
        public Component()
            : base()
        {
            // Clears every list cache. m_System is not set here and keeps its default null, which
            // has the same effect.
            this.m_MatCats = null;
            this.m_MatCats_UII = null;
            this.m_MaterialCategories_UII_List = null;
            this.m_MaterialCategoriesList = null;
            this.m_CMCs = null;
            this.m_CMCs_UII = null;
        }

        /// <summary>	
        /// Create class with passed added value.
        /// </summary>
		/// <version>1.0.0</version>
		/// <keywords>RO_Component</keywords>
		/// <history>Date Information</history>
        public Component(int iID)
            : base(iID, "Component")
        {
            this.m_MatCats = null;
            this.m_MatCats_UII = null;
            this.m_MaterialCategories_UII_List = null;
            this.m_MaterialCategoriesList = null;
            this.m_CMCs = null;
            this.m_CMCs_UII = null;
        }

		/// <summary>	
		/// Abstract method implementation of IdColumnName property.
		/// </summary>
		/// <version>1.0.0</version>
		/// <keywords>RO_Component</keywords>
		/// <history>Date Information</history>
		protected override string IdColumnName
		{
			get { return ID_COL; }
		}

		/// <summary>	
		/// Abstract method implementation of TableName property.
		/// </summary>
		/// <version>1.0.0</version>
		/// <keywords>RO_Component</keywords>
		/// <history>Date Information</history>
		protected override string TableName
		{
			get { return TABLE; }
		}

        /// <summary>	
        /// Gets the ID.
        /// </summary>
		/// <version>1.0.0</version>
		/// <keywords>RO_Component</keywords>
		/// <history>Date Information</history>
        public int ID
        {
            get
            {
                // This int key is both the object's identity and the value appended to each
                // reverse-lookup query, so those query strings only ever gain digits.
                return Convert.ToInt32(this[ID_COL]);
            }
        }

        /// <summary>
        /// Gets the component DESCRIPTION for this item
        /// </summary>
        /// <version>1.0.0</version>
        /// <keywords>RO_Component</keywords>
        public string Description
        {
            get
            {
                // This is the text that CompareTo sorts by and that CMC passes into its display
                // labels.
                return Convert.ToString(this["COMP_DESC"]);
            }
        }

        /// <summary>
        /// Gets the component is UII for this item.
        /// </summary>
        /// <version>1.0.0</version>
        /// <keywords>RO_Component</keywords>
        public bool IsUniformatII
        {
            get
            {
                return Convert.ToBoolean(this["IS_UII"]);
            }
        }

        /// <summary>
        /// Gets the Component UII Code for this Component
        /// </summary>
        /// <version>1.0.0</version>
        /// <keywords>RO_Component</keywords>
        public string UniformatIICode
        {
            get
            {
                return Convert.ToString(this["UII_CODE"]);
            }
        }

        /// <summary>
        /// Gets whether or not this is a UFC Equipment Category Versus another material type category.
        /// </summary>
        /// <version>1.0.0</version>
        /// <keywords>RO_Component</keywords>
        public bool IsEquipment
        {
            get
            {
                // Drives both caption properties below; true selects the equipment wording.
                return Convert.ToBoolean(this["COMP_IS_EQUIP"]);
            }
        }

        /// <summary>
        /// Gets the type for this Component property.
        /// </summary>
		/// <version>1.0.0</version>
		/// <keywords>RO_Component</keywords>
		/// <history>Date Information</history>
        public System System
        {
            get
            {
				if( m_System == null )
				{
                    // A key-only System is built from COMP_SYS_LINK and filled through GetObject.
                    // If a different type comes back, the as-cast leaves the cache null, so the
                    // next read tries again.
                    m_System = new System(Convert.ToInt32(this["COMP_SYS_LINK"]));
					DataObject oObject = m_System;
					m_System = GetObject(ref oObject) as System;
				}
				return m_System;
            }
            set
            {
                m_System = value;
                // Null clears the link. Otherwise the ID is stored as text, which the getter's
                // Convert.ToInt32 parses back: ID 12 is stored as "12" and reads back as 12.
                if (value == null)
				{
                    this["COMP_SYS_LINK"] = null;
				}
				else
				{
                    this["COMP_SYS_LINK"] = m_System.ID.ToString();
				}
            }
        }

        /// <summary>	
        /// Gets the Lookup List of CMC objects.
        /// </summary>
        /// <returns> List of CMC objects</returns>
		/// <version>1.0.0</version>
		/// <keywords>RO_Component</keywords>
		/// <history>Date Information</history>
        public List<CMC> CMCs
        {
            get
            {
                if (m_CMCs == null)
                {
                    // This runs CMC.Component in reverse, returning every CMC whose CMC_COMP_LINK
                    // equals this ID. The list is cached, so CMC rows added later are not seen by
                    // this instance.
                    m_CMCs = PM.GetAllObjects<CMC>(CMC_SQL + Convert.ToString(ID));
                }
                return m_CMCs;
            }
        }

        /// <summary>	
        /// Gets the Lookup List of CMC_UII objects.
        /// </summary>
        /// <returns> List of CMC_UII objects</returns>
		/// <version>1.0.0</version>
		/// <keywords>RO_Component</keywords>
		/// <history>Date Information</history>
        public List<CMC> CMCs_UII
        {
            get
            {
                if (this.m_CMCs_UII == null)
                {
                    // This runs CMC.ComponentUII in reverse, matching CMC_COMP_UII_LINK instead.
                    // One CMC can appear here for one component and in CMCs for another.
                    this.m_CMCs_UII = this.PM.GetAllObjects<CMC>(CMCUII_SQL + Convert.ToString(this.ID));
                }
                return this.m_CMCs_UII;
            }
        }

        /// <summary>	
        /// Gets the Lookup List of Material Category objects.
        /// </summary>
        /// <returns> List of Material_Category objects</returns>
		/// <version>1.0.0</version>
		/// <keywords>RO_Component</keywords>
		/// <history>Date Information</history>
        public List<Material_Category> MaterialCategories
        {
            get
            {
				if (m_MatCats == null)
				{
                    // MATCAT_SQL joins RO_CMC to RO_Material_Category and uses Distinct. A
                    // category linked by three CMC rows of this component therefore appears once,
                    // and a CMC whose category link matches no category adds nothing.
                    m_MatCats = PM.GetAllObjects<Material_Category>(MATCAT_SQL + Convert.ToString(this.ID));
                }
                return m_MatCats;
            }
        }

        /// <summary>	
        /// Gets the Lookup List of Material Category objects for UII.
        /// </summary>
        /// <returns> List of Material_Category objects</returns>
		/// <version>1.0.0</version>
		/// <keywords>RO_Component</keywords>
		/// <history>Date Information</history>
        public List<Material_Category> MaterialCategories_UII
        {
            get
            {
				if (this.m_MatCats_UII == null)
				{
					// The query has the same shape but filters on CMC_COMP_UII_LINK, so it lists
					// the categories reached through the UII links rather than the primary ones.
					this.m_MatCats_UII = this.PM.GetAllObjects<Material_Category>(MATCAT_UII_SQL + Convert.ToString(this.ID));
				}
				return this.m_MatCats_UII;
            }
        }

        /// <summary>	
        /// Gets the List of material category objects.
        /// </summary>
		/// <version>1.0.0</version>
		/// <keywords>RO_Component</keywords>
		/// <history>Date Information</history>
        public List<Material_Category> MaterialCategoriesList
        {
            get
            {
                if (this.m_MaterialCategoriesList == null)
                {
                    // Runs the same query as MaterialCategories into its own cache, so the two
                    // properties return different list objects. Changing one list leaves the other
                    // untouched.
                    this.m_MaterialCategoriesList = PM.GetAllObjects<Material_Category>(MATCAT_SQL + Convert.ToString(this.ID));
                }
                return this.m_MaterialCategoriesList;
            }
        }

        /// <summary>	
        /// Gets the material category objects list for UII.
        /// </summary>
		/// <version>1.0.0</version>
		/// <keywords>RO_Component</keywords>
		/// <history>Date Information</history>
        public List<Material_Category> MaterialCategories_UII_List
        {
            get
            {
                if (this.m_MaterialCategories_UII_List == null)
                {
                    // Loads the same relation as MaterialCategories_UII, cached separately in the
                    // same way.
                    this.m_MaterialCategories_UII_List = PM.GetAllObjects<Material_Category>(MATCAT_UII_SQL + Convert.ToString(this.ID));
                }
                return this.m_MaterialCategories_UII_List;
            }
        }

        /// <summary>	
        /// Gets the Material Category Description Label based on whether or not this is a UFC/UII Equipment Category
        /// </summary>
		/// <keywords>RO_Component</keywords>
		/// <history>Date Information</history>
        public string MaterialCategoryLabel
        {
            get
            {
                // Equipment components get the equipment caption; all others get the material
                // caption.
                if (this.IsEquipment)
                {
                    return "Equipment Category:";
                }
                else
                {
                    return "Material Category:";
                }
            }
        }

        /// <summary>	
        /// Gets the Year label based on whether or not this is a UFC/UII Equipment Category
        /// </summary>
		/// <keywords>RO_Component</keywords>
		/// <history>Date Information</history>
        public string SectionYearLabel
        {
            get
            {
                if (this.IsEquipment)
                {
                    return "Year Install/Renewed:";
                }
                else
                {
                    // This caption starts with a space, while the equipment caption does not.
                    return " Year Built/Renewed:";
                }
            }
        }

        #region - CompareTo -
        /// <summary>	
        /// Compares two objects for ranking.
        /// </summary>
        /// <param name="obj"> Component object to be compared.</param>
        /// <returns> Returns a integer value 0 is equal,  1 is Greater Than and -1 is less than</returns>
		/// <version>1.0.0</version>
		/// <keywords>RO_Component</keywords>
		/// <history>Date Information</history>
        public int CompareTo(object obj)
        {
            int intCompareTo = 0;

            // A null or non-Component argument returns 0, ranking it equal.
            if (obj is Component)
            {
                Component casset = (Component)obj;
                // string.Compare is culture-sensitive and case-sensitive, and a null Description
                // sorts before any text.
                intCompareTo = string.Compare(Description, casset.Description);
            }

            return intCompareTo;
        }

        /// <summary>	
        /// Compares two objects for ranking.
        /// </summary>
        /// <param name="other">Component object to be compared.</param>
        /// <returns> Returns a integer value 0 is equal,  1 is Greater Than and -1 is less than</returns>
		/// <version>1.0.0</version>
		/// <keywords>RO_Component</keywords>
		/// <history>Date Information</history>
        public int CompareTo(Component other)
        {
            // Gives the same ordering, but a null other is dereferenced and throws
            // NullReferenceException.
            return string.Compare(this.Description, other.Description);
        }
        #endregion

        #region - FIXML -
        /// <summary>	
        /// Create an XML Grouping node
        /// </summary>
        /// <param name="oXmlDoc">XML document</param>
        /// <returns>"ComponentInfo" XMLNode</returns>
		/// <version>1.0.0</version>
		/// <keywords>RO_Component</keywords>
		/// <history>Date Information</history>
        public XmlNode GetXmlGroupingNode(XmlDocument oXmlDoc)
        {
            // Component nodes go under a ComponentInfo element, parallel to CMCInfo for CMC.
            // CreateElement makes the element without attaching it to the document.
            return oXmlDoc.CreateElement("ComponentInfo");
        }

        /// <summary>	
        /// Gets the ID node into an XML format.
        /// </summary>
        /// <param name="oXmlDoc"></param>
        /// <returns></returns>
		/// <version>1.0.0</version>
		/// <keywords>RO_Component</keywords>
		/// <history>Date Information</history>
        public override Hashtable this[XmlDocument oXmlDoc]
        {
            get
            {
                return base.GetXmlNodes(oXmlDoc);
            }
        }

        /// <summary>	
        /// Sets the XML ID node from the Current ID.
        /// </summary>
        /// <param name="oXmlDoc">This is the Xml Document object.</param>
		/// <version>1.0.0</version>
		/// <keywords>RO_Component</keywords>
		/// <history>Date Information</history>
        protected override void FillXmlNodes(XmlDocument oXmlDoc)
        {
            // The node table is cleared before Add, since Hashtable.Add rejects a duplicate "ID"
            // key. Only the key is emitted, as a link key.
            Hashtable oXmlNodes = this.m_oXmlNodes;
            oXmlNodes.Clear();
            oXmlNodes.Add("ID", this.CreateNewNode(oXmlDoc, "ID", this.ID.ToString(), NodeType.LinkKey));			
        }
        #endregion
    }


}
