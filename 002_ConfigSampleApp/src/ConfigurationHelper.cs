/*
 * Loads connector settings from one XML file under the machine-wide application data folder into
 * public properties when an instance is constructed. Three values are stored encrypted and are
 * turned into plain text with CryptoGraphy.DecryptCipherTextToPlainText. The rest are read as raw
 * element text from directly under the root element. Any failure leaves the object partly filled
 * rather than throwing.
 */
using System;
using System.Xml;
using System.IO;

namespace ConfigSampleApp
{
    public class ConfigurationHelper
    {
        public string SNIPPET_URL { get; set; }
        public string SNIPPETURL { get; set; }
        public string LOGIN_DOMAIN { get; set; }
        public string ACCESS_KEY { get; set; }
        public string API_KEY { get; set; }
        public string CONNECTOR_KEY { get; set; }
        public string DATABASE_CONNECTION_STR { get; set; }
        public string DATASOURCE { get; set; }
        public string DBNAME { get; set; }
        public string USERID { get; set; }
        public string PASSWORD { get; set; }
        public string TENDERCODE { get; set; }
        public string ENABLE_lorlaVel { get; set; }
        public string DOMAIN_URL { get; set; }
        public string DOMAINURL { get; set; }
        public string GIFTCARDTENDERCODE { get; set; }
        public string GIFTCARDSKU { get; set; }
        public bool IS_WINDOWS_AUTH { get; set; }
        public bool IS_Test_LorlaVel_Connection { get; set; }
        public bool IS_Test_Database_Connection { get; set; }

        public ConfigurationHelper()
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // Clearing the resolver stops the loader from fetching external resources the
                // document may reference.
                xmlDoc.XmlResolver = null;
                
                // On Windows this folder is usually C:\ProgramData, so the settings are shared by
                // every user of the machine.
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"lorlaVel\Settings\POSConnectorSettings-V-3.5.1.xml");

                xmlDoc.Load(path);
                // SelectSingleNode returns null for a missing element, and reading InnerText on
                // null throws, which jumps to the catch. Every property after the failing line
                // keeps its default of null or false.
                ENABLE_lorlaVel = xmlDoc.DocumentElement.SelectSingleNode("EnablebLoyal").InnerText;
                SNIPPET_URL = xmlDoc.DocumentElement.SelectSingleNode("SNIPPET_URL").InnerText;
                SNIPPETURL = xmlDoc.DocumentElement.SelectSingleNode("SNIPPET_URL").InnerText;
                LOGIN_DOMAIN = xmlDoc.DocumentElement.SelectSingleNode("LOGIN_DOMAIN").InnerText;
                // An empty element gives an empty string without decrypting. Non-empty text must
                // be Base64 made by the matching encrypt method, or the exception ends loading
                // here.
                ACCESS_KEY = (!string.IsNullOrEmpty(xmlDoc.DocumentElement.SelectSingleNode("ACCESS_KEY").InnerText)) ? CryptoGraphy.DecryptCipherTextToPlainText(xmlDoc.DocumentElement.SelectSingleNode("ACCESS_KEY").InnerText) : string.Empty;
                API_KEY = xmlDoc.DocumentElement.SelectSingleNode("API_KEY").InnerText;
                CONNECTOR_KEY = "YOUR_CONNECTOR_KEY";
                DATABASE_CONNECTION_STR = (!string.IsNullOrEmpty(xmlDoc.DocumentElement.SelectSingleNode("DATABASE_CONNECTION_STR").InnerText)) ? (CryptoGraphy.DecryptCipherTextToPlainText(xmlDoc.DocumentElement.SelectSingleNode("DATABASE_CONNECTION_STR").InnerText)) : string.Empty;
                DATASOURCE = xmlDoc.DocumentElement.SelectSingleNode("DATASOURCE").InnerText;
                DBNAME = xmlDoc.DocumentElement.SelectSingleNode("DBNAME").InnerText;
                USERID = xmlDoc.DocumentElement.SelectSingleNode("USERID").InnerText;
                PASSWORD = (!string.IsNullOrEmpty(xmlDoc.DocumentElement.SelectSingleNode("PASSWORD").InnerText)) ? (CryptoGraphy.DecryptCipherTextToPlainText(xmlDoc.DocumentElement.SelectSingleNode("PASSWORD").InnerText)) : string.Empty;
                TENDERCODE = xmlDoc.DocumentElement.SelectSingleNode("LoyaltyTenderCode").InnerText;
                // Only DOMAIN_URL falls back to a built-in address when the element is empty;
                // DOMAINURL on the next line keeps the raw, possibly empty, text.
                DOMAIN_URL = (!string.IsNullOrEmpty(xmlDoc.DocumentElement.SelectSingleNode("DomainUrl").InnerText)) ? xmlDoc.DocumentElement.SelectSingleNode("DomainUrl").InnerText : "https://domain.lorlavel.com";
                DOMAINURL = xmlDoc.DocumentElement.SelectSingleNode("DomainUrl").InnerText;
                GIFTCARDTENDERCODE = xmlDoc.DocumentElement.SelectSingleNode("GiftCardTenderCode").InnerText;
                GIFTCARDSKU = xmlDoc.DocumentElement.SelectSingleNode("GiftCardSkus").InnerText;
                // The comparison is exact and case-sensitive, so "True" or " true" reads as false.
                IS_WINDOWS_AUTH = xmlDoc.DocumentElement.SelectSingleNode("IsWindowsAuthentication").InnerText == "true";
                IS_Test_LorlaVel_Connection = xmlDoc.DocumentElement.SelectSingleNode("ISTestLorlaVelConnection").InnerText == "true";
                IS_Test_Database_Connection = xmlDoc.DocumentElement.SelectSingleNode("ISTestDatabaseConnection").InnerText == "true";
            }
            catch (Exception)
            {
                // Properties set before the exception keep their values, but ENABLE_lorlaVel is
                // always "false" after any failure, even if it was already read.
                ENABLE_lorlaVel = "false";
                CONNECTOR_KEY = "YOUR_CONNECTOR_KEY";
            }
        }
    }
}
