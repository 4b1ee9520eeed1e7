/*
 * Describes one licensed feature: a type, an expiry date and a quantity limit, all fixed at
 * construction and exposed read-only. Application creates these through AddFeature and
 * FullApplicationFeatureSet. SerializeToXML writes one Feature element with its attributes under
 * the element the caller passes.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Xml;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Utility.Licensing
{
    public class Feature
    {
        public enum FeatureType
        {
            Condition_Assessment = 1,
            KBI = 2,
            Work_Planning = 3,
            Functionality = 4,
            /// <summary>
            /// The numbering skips 5 and 6. These raw numbers are what BinaryID returns and what is
            /// serialized as ID, so changing a value changes stored and written data.
            /// </summary>
            Scenarios = 7,

            Visual_Inspections = 8,
            Insulation_Inspections = 9,
            Work_Configuration = 10,
            Web_Service = 11
        }

        private FeatureType m_ID;
        public FeatureType ID
        {
            get
            {
                return m_ID;
            }
        }

        /// <summary>
        /// This is the enum value cast to int, so Scenarios gives 7.
        /// </summary>
        public Int32 BinaryID
        {
            get {
                return (Int32)m_ID;
            }
        }

        private string m_Name;


        public String Name
        {
            get
            {

                // Derived from m_ID on every read, with every underscore replaced, so
                // Work_Planning reads "Work Planning".
                return Strings.Replace(m_ID.ToString(), "_", " ", 1, -1, CompareMethod.Binary);

            }
        }

        /// <summary>
        ///  Name as String
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Name;
        }
        
        protected decimal m_Qty;

        protected DateTime m_Expires;
        




        public decimal Qty
        {
            get
            {
                return m_Qty;
            }
        }


        public DateTime ExpirationDate
        {
            get
            {
                return m_Expires;
            }
        }



        /// <summary>
        /// DateTimeConstant(0) makes the default expiry DateTime.MinValue, and dLimit defaults to
        /// 0. Callers passing a long get an implicit conversion to decimal.
        /// </summary>
        public Feature(Feature.FeatureType eID, [Optional, DateTimeConstant(0)] DateTime dtExpiration, decimal dLimit = 0)
        {
            m_ID = eID;
            m_Name = Strings.Replace(m_ID.ToString(), "_", " ", 1, -1, CompareMethod.Binary);
            m_Expires = dtExpiration;
            m_Qty = dLimit;

        }

        /// <summary>
        /// Serialize this Feature to the supplied XmlNode
        /// </summary>
        public void SerializeToXML(ref XmlElement xElem, ref XmlDocument XDoc)
        {
            // The element has no namespace, and a new Feature element is appended on every call.
            XmlElement xChild = XDoc.CreateElement("Feature");
            xElem.AppendChild(xChild);

            XmlAttribute xProp = XDoc.CreateAttribute("ID");
            // Writes the number, for example "9" for Insulation_Inspections, while the Feature
            // attribute carries the spaced name.
            xProp.Value = (Conversions.ToString((Int32)ID));
            xChild.Attributes.Append(xProp);

            xProp = XDoc.CreateAttribute("Feature");
            xProp.Value = Name;
            xChild.Attributes.Append(xProp);


            xProp = XDoc.CreateAttribute("Expires");
            xProp.Value = Conversions.ToString(ExpirationDate);
            xChild.Attributes.Append(xProp);

            xProp = XDoc.CreateAttribute("Qty");
            xProp.Value = Conversions.ToString(Qty);
            xChild.Attributes.Append(xProp);
        }
    }
}
