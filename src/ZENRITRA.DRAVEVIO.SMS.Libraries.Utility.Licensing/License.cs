/*
 * Holds one user's license: the licensed applications, the user name and the last reported usage
 * figure. The string constructor loads license XML, decrypts its encrypted parts with TripleDES
 * under the key name "Applications", and rebuilds the applications from the plaintext. It then
 * replaces each known application's feature list with a fixed set. Callers query expiry and
 * quantity state per application, and NotifyCurrentQuantity pushes a usage figure to every
 * application so that their exceeded flags update. The static Encrypt produces the encrypted form
 * that Decrypt reads back.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Utility.ErrorLog;


namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Utility.Licensing
{
    [Serializable()]
    public class License
    {

        private LicenseCryptography m_Crypto;
        private List<Application> m_Applications;

        private List<Feature> m_Features;

        private string m_User;

        private string m_LicenseFile;

        private string m_LicenseKeyFile;

        
        /// <summary>
        /// An application cap at or above this value (50,000,000,000) disables the quantity check
        /// in Application.CheckExceed.
        /// </summary>
        public const long UnlimitedArea = 50_000_000_000;

        private Logger m_oLog;

        /// <summary>
        /// Creates a file logger on first use. The setter discards the current logger whatever
        /// value is assigned, so the next read builds a new one.
        /// </summary>
        private Logger Log
        {
            get
            {
                if (m_oLog == null)
                {
                    m_oLog = new Logger { LogType = Logger.LogTypes.File, LogLocation = "Licensing", LogName = "BUILDER Log" };
                }
                return m_oLog;
            }
            set
            {
                m_oLog = null;
            }
        }



        private double m_dCurrentQuantity;



        /// <summary>
        /// Starts with no applications and a null user name.
        /// </summary>
        public License()
        {
            m_Crypto = new LicenseCryptography();
            m_Applications = new List<Application>();
        }

        public License(string sLicense)
        {
            m_Crypto = new LicenseCryptography();
            m_Applications = new List<Application>();
            

            XmlDocument Doc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while the document
            // loads.
            Doc.XmlResolver = null;
            // This call sits outside the try block, so text that is not well-formed XML throws to
            // the caller instead of being logged.
            Doc.LoadXml(sLicense);

            // Decryption succeeds only if this CBC key and IV match the ones used when the
            // document was encrypted.
            var Alg = new TripleDESCryptoServiceProvider();
            Alg.Mode = CipherMode.CBC;
            Alg.Key = Convert.FromBase64String("TripleDesKeyPlaceholder000000000");
            Alg.IV = Convert.FromBase64String("IvPlacehold=");
            try
            {
                // The order matters. Decryption must come first so that DeserializeLicenseXML sees
                // plaintext Application elements, and the fixed feature sets are applied last so
                // they override whatever features were read.
                Decrypt(Doc, Alg, "Applications");
                DeserializeLicenseXML(Doc);
                StandardVersionHack();
            }

            catch (Exception e)
            {
                // Failures from here on are logged and not rethrown. The object can therefore end
                // up with no applications, or only some of them, and the Expired and Exceeded
                // properties then report true for any application that is missing.
                Exception E = e;
                Log.AddMessage(E, Logs.MessageType.Error);
            }

            finally
            {
                // Clears the algorithm's key material on both the success path and the failure
                // path.
                Alg.Clear();
            }
        }


        /// <summary>
        /// Returns the first application of the given type, so with duplicates the earlier one
        /// wins. Returns null if there is no match.
        /// </summary>
        public Application GetApplication(Application.ApplicationType eAppID)
        {
            foreach (Application oA in Applications)
            {
                if (oA.ID == eAppID)
                    return oA;
            }
            return null;
        }

        /// <summary>
        /// Exposed as HasApplication. It is true when any application has the given type.
        /// </summary>
        [IndexerName("HasApplication")]
        public Boolean this[Application.ApplicationType eAppID]
        {
            get
            {
                foreach (Application oA in Applications)
                {
                    if (oA.ID == eAppID)
                        return true;
                }
                return false;
            }
        }


        /// <summary>
        /// A missing BUILDER application counts as expired, so true means either absent or past its
        /// date.
        /// </summary>
        public bool BuilderExpired
        {
            get
            {
                Application oApp = GetApplication(Application.ApplicationType.BUILDER);
                return (oApp == null || oApp.Expired);
            }
        }

        /// <summary>
        /// Also true when BUILDER is absent. For a present application it stays false until
        /// NotifyCurrentQuantity has run.
        /// </summary>
        public bool BuilderExceeded
        {
            get
            {
                Application oApp = GetApplication(Application.ApplicationType.BUILDER);
                return (oApp == null || oApp.QuantityExceeded);
            }
        }

        public bool RooferExpired
        {
            get
            {
                Application oApp = GetApplication(Application.ApplicationType.ROOFER);
                return (oApp == null || oApp.Expired);
            }
        }

        public bool RooferExceeded
        {
            get
            {
                Application oApp = GetApplication(Application.ApplicationType.ROOFER);
                return (oApp == null || oApp.QuantityExceeded);
            }
        }

        public double CurrentQuantity
        {
            get { return m_dCurrentQuantity; }
        }


        /// <summary>
        /// Stores the figure and re-evaluates every application. For example, 1200 against caps of
        /// 1000 and 5000 sets the first application's flag to true and the second one's to false.
        /// </summary>
        public void NotifyCurrentQuantity(double dQuantity)
        {
            m_dCurrentQuantity = dQuantity;

            foreach (Application oA in Applications)
                oA.CheckExceed(dQuantity);
        }

        /// <summary>
        /// Maps KeyName to Alg. DecryptDocument then replaces, within Doc itself, each
        /// EncryptedData element whose KeyInfo names that key with its decrypted XML.
        /// </summary>
        public void Decrypt(XmlDocument Doc, TripleDESCryptoServiceProvider Alg, string KeyName)
        {
            if (Doc == null)
            {
                Log.AddMessage("Decrypt - Doc Missing", Logs.MessageType.Error);
                throw new ArgumentNullException("Doc");
            }
            if (Alg == null)
            {
                Log.AddMessage("Decrypt - Alg Missing", Logs.MessageType.Error);
                throw new ArgumentNullException("Alg");
            }
            if (KeyName == null)
            {
                Log.AddMessage("Decrypt - KeyName Missing", Logs.MessageType.Error);
                throw new ArgumentNullException("KeyName");
            }
            EncryptedXml exml = new EncryptedXml(Doc);
            exml.AddKeyNameMapping(KeyName, Alg);
            exml.DecryptDocument();
        }
        /// <summary>
        /// Encrypts the first element with the given tag name and swaps it for an EncryptedData
        /// element. That element carries KeyName as a KeyInfoName, so Decrypt can find the key by
        /// the same name. Throws an XmlException if no element has that tag.
        /// </summary>
        public static void Encrypt(XmlDocument Doc, string ElementToEncrypt__1, SymmetricAlgorithm Alg, string KeyName)
        {
            if (Doc == null)
            {
                throw new ArgumentNullException("Doc");
            }
            if (ElementToEncrypt__1 == null)
            {
                throw new ArgumentNullException("ElementToEncrypt");
            }
            if (Alg == null)
            {
                throw new ArgumentNullException("Alg");
            }
            XmlElement elementToEncrypt = Doc.GetElementsByTagName(ElementToEncrypt__1)[0] as XmlElement;

            if (elementToEncrypt == null)
            {
                throw new XmlException("The specified element was not found");
            }
            EncryptedXml eXml = new EncryptedXml();

            // Passing false encrypts the whole element, not just its content. This matches the
            // XmlEncElementUrl type and the false argument to ReplaceElement.
            byte[] encryptedElement = eXml.EncryptData(elementToEncrypt, Alg, false);

            EncryptedData edElement = new EncryptedData();
            edElement.Type = EncryptedXml.XmlEncElementUrl;

            edElement.Type = EncryptedXml.XmlEncElementUrl;

            edElement.EncryptionMethod = new EncryptionMethod(EncryptedXml.XmlEncTripleDESUrl);

            edElement.CipherData = new CipherData();
            edElement.CipherData.CipherValue = encryptedElement;

            KeyInfoName kin = new KeyInfoName();
            kin.Value = KeyName;
            edElement.KeyInfo.AddClause(kin);


            EncryptedXml.ReplaceElement(elementToEncrypt, edElement, false);

        }

        
        public string LicenseFile
        {
            get { return m_LicenseFile; }
        }

        public string LicenseKeyFile
        {
            get { return m_LicenseKeyFile; }
        }

        public string LicenseUser
        {
            get { return m_User; }
        }

        public static string CreateLicenseKey
        {
            get { return LicenseCryptography.CreateLicenseKey(); }
        }

        public static int LicenseKeyLength
        {
            get { return 20; }
        }

        public List<Application> Applications
        {
            get
            {
                return m_Applications;
            }
        }


        /// <summary>
        /// Appends a new application even if one of the same type already exists; GetApplication
        /// will keep returning the earlier one.
        /// </summary>
        public Application AddApplication(Application.ApplicationType eAppID, DateTime dtExpiration, long lLimit, List<Feature> m_features)
        {
            if (m_Applications == null)
                m_Applications = new List<Application>();
            Application oApp = new Application(eAppID, dtExpiration, m_features, lLimit);
            m_Applications.Add(oApp);
            return oApp;
        }





        /// <summary>
        /// Reads the Name attribute of the first User element anywhere in the document. For each
        /// Application element, it reads the ID, ExpirationDate and Quantity attributes. A missing
        /// node or attribute throws, and the constructor's catch logs the error.
        /// </summary>
        private void DeserializeLicenseXML(XmlDocument Doc)
        {
            this.m_User = Doc.SelectSingleNode("//User").Attributes["Name"].InnerText;
            Application.ApplicationType eAppID;
            Application oApp;
            foreach (XmlNode xApp in Doc.SelectNodes("//Application"))
            {
                // The numeric ID is cast to the enum without a range check, so "2" becomes ROOFER
                // and any other number is kept as it is.
                eAppID = (Application.ApplicationType)Conversions.ToInteger(xApp.Attributes["ID"].InnerText);
                DateTime dtExpiration = Conversions.ToDate(xApp.Attributes["ExpirationDate"].InnerText);
                long lMaxQuantity = Conversions.ToLong(xApp.Attributes["Quantity"].Value);

                oApp = AddApplication(eAppID, dtExpiration, lMaxQuantity, m_Features);


                foreach (XmlNode xFeature in xApp.SelectNodes("//Feature"))
                {
                    Feature.FeatureType eFeatureID = (Feature.FeatureType)Conversions.ToInteger(xFeature.Attributes["ID"].InnerText);
                    dtExpiration = Conversions.ToDate(xFeature.Attributes["ExpirationDate"].InnerText);
                    Decimal dQuantity = Conversions.ToDecimal(xFeature.Attributes["Quantity"].Value);
                    oApp.AddFeature(eFeatureID, dtExpiration, lMaxQuantity);
                }

            }
        }


        /// <summary>
        /// HACK ALERT!
        /// This will apply restrictions based on the current assumption that Standard versions of BUILDER.
        /// and ROOFER have uniform restrictions for each application.
        /// If restrictions diverge, this will have to be removed and the logic corrected to be specific to each app.
        /// </summary>
        private void StandardVersionHack()
        {

            // For each application present, the feature list is cleared and replaced with five
            // fixed features, each expiring at the current time with a zero quantity. The
            // null-conditional Clear copes with a null list, because AddFeature creates one when
            // needed.
            Application oApp = GetApplication(Application.ApplicationType.BUILDER);
            if (oApp != null)
            {
                oApp.Features?.Clear();
                oApp.AddFeature(Feature.FeatureType.Condition_Assessment, DateTime.Now, 0);
                oApp.AddFeature(Feature.FeatureType.Work_Configuration, DateTime.Now, 0);
                oApp.AddFeature(Feature.FeatureType.Web_Service, DateTime.Now, 0);

                oApp.AddFeature(Feature.FeatureType.Work_Planning, DateTime.Now, 0);
                oApp.AddFeature(Feature.FeatureType.Functionality, DateTime.Now, 0);
            }

            // ROOFER receives Visual_Inspections and Insulation_Inspections in place of BUILDER's
            // Web_Service and Functionality.
            oApp = GetApplication(Application.ApplicationType.ROOFER);
            if (oApp != null)
            {
                oApp.Features?.Clear();
                oApp.AddFeature(Feature.FeatureType.Condition_Assessment, DateTime.Now, 0);
                oApp.AddFeature(Feature.FeatureType.Work_Configuration, DateTime.Now, 0);

                oApp.AddFeature(Feature.FeatureType.Work_Planning, DateTime.Now, 0);
                oApp.AddFeature(Feature.FeatureType.Visual_Inspections, DateTime.Now, 0);
                oApp.AddFeature(Feature.FeatureType.Insulation_Inspections, DateTime.Now, 0);
            }

        }
    }

}
