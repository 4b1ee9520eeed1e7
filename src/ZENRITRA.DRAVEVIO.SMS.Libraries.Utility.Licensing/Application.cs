/*
 * Models one licensed application: its type, expiry date, quantity cap, unit of measure and
 * feature list, plus a flag that records whether a reported usage figure went over the cap.
 * License builds instances through the internal constructors and AddFeature while reading a
 * decrypted license document. It then calls CheckExceed whenever a usage figure is reported, so
 * QuantityExceeded stays false until that first call. Display names come from enum member names
 * with underscores turned into spaces. SerializeToXML writes the application, and each of its
 * features, as nested XML elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Xml;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Utility.Licensing
{
    public class Application
    {
        public enum ApplicationType
        {
            BUILDER = 1,
            ROOFER = 2
        }

        /// <summary>
        /// The values are bit patterns, but Sqr_Meters is zero, so it is also the default of
        /// m_luLicenseUnits until LicenseQuantityUnits assigns a unit.
        /// </summary>
        public enum LicenseUnits
        {
            Sqr_Meters = 0b_0000_0000,
            Sqr_Feet = 0b_0000_0001,
            Floors = 0b_0000_0010,

            Miles = 0b_0000_0100,
            Linear_Feet = 0b_0000_1000,
            Units = 0b_0001_0000,
            Items = 0b_0010_0000
        }
        protected ApplicationType m_atApplicationType;
        
        protected LicenseUnits m_luLicenseUnits;

        /// <summary>
        /// Held as a decimal although the constructors take a long; CheckExceed treats a value at
        /// or above License.UnlimitedArea as no cap.
        /// </summary>
        protected decimal m_dMaxQuantity;
        
        protected DateTime m_dtExpirationDate;

        protected List<Feature> m_listFeatures;
        
        /// <summary>
        /// Only CheckExceed writes this flag.
        /// </summary>
        protected bool m_bQuantityExceeded;


        public String Name
        {
            get
            {
                
                // A start of 1 and a count of -1 replace every underscore, so BUILDER stays
                // BUILDER while Sqr_Feet reads "Sqr Feet".
                return Strings.Replace(m_atApplicationType.ToString(), "_", " ", 1, -1, CompareMethod.Binary);
                    
            }
        }

        /// <summary>
        /// Application Name as String
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Name;
        }

       
        /// <summary>
        /// The getter has a side effect: for BUILDER and ROOFER it sets m_luLicenseUnits to
        /// Sqr_Feet before formatting and returns "Sqr Feet". LicenseUnitOfMeasure therefore
        /// reports Sqr_Meters, the zero default, until this property has been read once.
        /// </summary>
        public string LicenseQuantityUnits { get
            {
                switch (m_atApplicationType)
                {
                    case ApplicationType.BUILDER:
                        m_luLicenseUnits = LicenseUnits.Sqr_Feet;
                        break;
                    case ApplicationType.ROOFER:
                        m_luLicenseUnits = LicenseUnits.Sqr_Feet;
                        break;
                   
                }
                return Strings.Replace(Enum.GetName(typeof(LicenseUnits), m_luLicenseUnits).ToString(),"_"," ",1,-1,CompareMethod.Binary);
            } 
        }

       
        public LicenseUnits LicenseUnitOfMeasure { 
            get
            {
                return m_luLicenseUnits;
            }
        }

        /// <summary>
        /// Leaves every field at its default, so Features is null and the expiry is
        /// DateTime.MinValue.
        /// </summary>
        internal Application()
        {
        }

        private Application(ApplicationType eAppID, DateTime dtExpiration)
        {
            m_atApplicationType = eAppID;
            // Rebuilding the date from Year, Month and Day drops the time of day, so an expiry at
            // 15:30 is stored as midnight of that day.
            m_dtExpirationDate = new DateTime(dtExpiration.Year, dtExpiration.Month, dtExpiration.Day);
        }

        internal Application(ApplicationType eAppID, DateTime dtExpiration, List<Feature> oFeatures) : this(eAppID, dtExpiration)
        {
            // The list reference is stored as given, possibly null, so the caller's list and this
            // application share the same Feature objects.
            m_listFeatures = oFeatures;
        }

        internal Application(ApplicationType eAppID, DateTime dtExpiration, List<Feature> oFeatures, long lMaxQuantity)
            : this(eAppID, dtExpiration, oFeatures)
        {
            m_dMaxQuantity = lMaxQuantity;
        }

        internal void AddFeature(Feature.FeatureType eFeatureID, DateTime dtExpiration, long lMaxQuantity)
        {
            // Creating the list here lets AddFeature work on applications that were built with a
            // null feature list.
            if (m_listFeatures == null)
                m_listFeatures = new List<Feature>();

            m_listFeatures.Add(new Feature(eFeatureID, dtExpiration, lMaxQuantity));
        }


        public bool Expired
        {
            get
            {
                // An application is expired only when its date is before now and is not
                // DateTime.MinValue, which means it never expires. Because the stored date is a
                // midnight, the application counts as expired from the first moment of its expiry
                // day.
                return DateTime.Compare(ExpirationDate, DateAndTime.Now) < 0 && DateTime.Compare(ExpirationDate, DateTime.MinValue) != 0;

            }
        }

        public bool QuantityExceeded { get { return m_bQuantityExceeded; } }

        internal void CheckExceed(double dQuantity)
        {
            // The flag is set when the usage is above the cap and the cap is below UnlimitedArea.
            // For example, with a cap of 1000, a usage of 1200 gives true and 800 gives false.
            // With a cap of 50,000,000,000, any usage gives false. A cap of 0 makes any positive
            // usage exceed.
            m_bQuantityExceeded = (dQuantity > Convert.ToDouble(MaxQuantity)) & (decimal.Compare(MaxQuantity, License.UnlimitedArea) < 0);
        }

        [IndexerName("HasFeature")]
        public bool this[Feature.FeatureType ft]
        {
            get {

                // Requires Features to be non-null. The indexer is true if any feature has the
                // given type.
                return Features.Any(f => f.ID == ft);
            }
        }

        public ApplicationType ID
        {
            get
            {
                return m_atApplicationType;
            }
        }

        public decimal MaxQuantity
        {
            get
            {
                return m_dMaxQuantity;
            }
        }

        public DateTime ExpirationDate
        {
            get
            {
                return m_dtExpirationDate;
            }
        }


        public List<Feature> Features
        {
            get
            {
                return m_listFeatures;
            }
        }


        /// <summary>
        /// Full feature set of the given application type
        /// </summary>
        public static List<Feature> FullApplicationFeatureSet (ApplicationType eAppType)
        {
            List<Feature> oFList = new List<Feature>();

            // Every type gets Work_Planning. An unlisted type gets only this feature. All entries
            // use DateTime.MinValue and a zero quantity.
            oFList.Add(new Feature(Feature.FeatureType.Work_Planning, DateTime.MinValue, default(decimal)));

            switch (eAppType)
            {
                case ApplicationType.BUILDER:
                    
                    oFList.Add(new Feature(Feature.FeatureType.Condition_Assessment, DateTime.MinValue, default(decimal)));
                    oFList.Add(new Feature(Feature.FeatureType.KBI, DateTime.MinValue, default(decimal)));
                    oFList.Add(new Feature(Feature.FeatureType.Functionality, DateTime.MinValue, default(decimal)));                    
                    oFList.Add(new Feature(Feature.FeatureType.Scenarios, DateTime.MinValue, default(decimal)));                    
                    
                    break;
                case ApplicationType.ROOFER:
                    oFList.Add(new Feature(Feature.FeatureType.Visual_Inspections, DateTime.MinValue, default(decimal)));
                    oFList.Add(new Feature(Feature.FeatureType.Insulation_Inspections, DateTime.MinValue, default(decimal)));
                    break;


            }


            return oFList;
        }

        /// <summary>
        /// Serialize this Application to the supplied XmlNode
        /// </summary>
        public void SerializeToXML(ref XmlElement xElem, ref XmlDocument XDoc)
        {
            // Creates an element with no namespace and appends it under the caller's element.
            XmlNode xChild = XDoc.CreateNode("element", "Application", "");
            xElem.AppendChild(xChild);

            XmlAttribute xProp = XDoc.CreateAttribute("ID");
            // Writes the enum's number, so BUILDER is written as "1".
            xProp.Value = (Conversions.ToString(((Int32)ID)));
            xChild.Attributes.Append(xProp);

            xProp = XDoc.CreateAttribute("Name");
            xProp.Value = Name;
            xChild.Attributes.Append(xProp);


            xProp = XDoc.CreateAttribute("Expires");
            xProp.Value = Conversions.ToString(ExpirationDate);
            xChild.Attributes.Append(xProp);

            xProp = XDoc.CreateAttribute("Qty");
            xProp.Value = Conversions.ToString(MaxQuantity);
            xChild.Attributes.Append(xProp);

            xProp = XDoc.CreateAttribute("QtyUnits");
            // Reading LicenseQuantityUnits here also sets m_luLicenseUnits as a side effect.
            xProp.Value = LicenseQuantityUnits;
            xChild.Attributes.Append(xProp);

            XmlNode xNode = XDoc.CreateNode("element", "Features", "");
            xChild.AppendChild(xNode);

            // Requires m_listFeatures to be non-null. Each Feature element is appended under the
            // Features element.
            foreach (Feature f in m_listFeatures)
            {
                // The cast succeeds because CreateNode with the "element" type produces an
                // XmlElement. The ref local is needed only to match Feature.SerializeToXML's
                // signature.
                XmlElement fElem = (XmlElement)xNode;
                f.SerializeToXML(ref fElem, ref XDoc);
                xNode = fElem;
                
            }

        }
    }


}
