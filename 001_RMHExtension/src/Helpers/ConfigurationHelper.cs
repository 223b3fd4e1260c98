/*
 * Loads connector settings from an XML file under the machine-wide common application data folder
 * and exposes them through one shared instance. Instance creates that object on first read and
 * Reload builds a fresh one. The constructor stores every new object as the shared instance, so
 * even direct construction replaces what Instance returns. Some entries go through
 * CryptoGraphy.DecryptCipherTextToPlainText, and some URLs fall back to defaults when blank. A
 * load failure leaves lorlaVel and both test flags off instead of throwing.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace RMHExtension.Helpers
{
    public class ConfigurationHelper
    {
        private static ConfigurationHelper _instance;
        public static ConfigurationHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ConfigurationHelper();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Rereads the file into a new shared instance. Objects that stored Instance earlier, such
        /// as the field in CustomButtonHelper, keep the old values.
        /// </summary>
        public static ConfigurationHelper Reload()
        {
            _instance = new ConfigurationHelper();
            return _instance;
        }       

        public ConfigurationHelper()
        {
            try
            {

                // Every element except GiftCardSkus is read without a null check, so a missing
                // element throws and control goes to the catch block. Properties assigned before
                // that point keep their values.
                XmlDocument doc = new XmlDocument();

                var settingsFilePath =
                    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"lorlaVel\Settings\POSConnectorSettings-V-3.5.1.xml");

                doc.Load(settingsFilePath);
                XmlElement root = doc.DocumentElement;

                ENABLE_lorlaVel = root.SelectSingleNode("EnablebLoyal").InnerText;
                var snippetUrl = root.SelectSingleNode("SNIPPET_URL").InnerText;
                // Falls back to ServiceURLHelper.PosSnippetURL when the element is empty.
                // SNIPPETURL below keeps the raw, possibly empty, text.
                SNIPPET_URL = !string.IsNullOrEmpty(snippetUrl) ? snippetUrl : ServiceURLHelper.PosSnippetURL;
                SNIPPETURL = snippetUrl;
                LOGIN_DOMAIN = root.SelectSingleNode("LOGIN_DOMAIN").InnerText;
                var accessKey = root.SelectSingleNode("ACCESS_KEY").InnerText;
                // Decryption runs only on non-empty text, and an empty element gives an empty
                // string. The connection string and password follow the same rule.
                ACCESS_KEY = !string.IsNullOrEmpty(accessKey) ? CryptoGraphy.DecryptCipherTextToPlainText(accessKey) : string.Empty;
                API_KEY = root.SelectSingleNode("API_KEY").InnerText;
                // Set to the same literal here and in the catch block; the file has no part in it.
                CONNECTOR_KEY = "YOUR-CONNECTOR-KEY";
                string connectionString = root.SelectSingleNode("DATABASE_CONNECTION_STR").InnerText;
                DATABASE_CONNECTION_STR = !string.IsNullOrEmpty(connectionString) ? CryptoGraphy.DecryptCipherTextToPlainText(connectionString) : string.Empty;
                DATASOURCE = root.SelectSingleNode("DATASOURCE").InnerText;
                DBNAME = root.SelectSingleNode("DBNAME").InnerText;
                USERID = root.SelectSingleNode("USERID").InnerText;
                var password = root.SelectSingleNode("PASSWORD").InnerText;
                PASSWORD = !string.IsNullOrEmpty(password) ? CryptoGraphy.DecryptCipherTextToPlainText(password) : string.Empty;
                TENDERCODE = root.SelectSingleNode("LoyaltyTenderCode").InnerText;
                var domainUrl = root.SelectSingleNode("DomainUrl").InnerText;
                // DOMAIN_URL gets a built-in default when the element is empty, while DOMAINURL
                // keeps the raw text.
                DOMAIN_URL = !string.IsNullOrEmpty(domainUrl) ? domainUrl : "https://domain.connector.example";
                DOMAINURL = domainUrl;
                GIFTCARDTENDERCODE = root.SelectSingleNode("GiftCardTenderCode").InnerText;
                // The null-conditional lets a missing GiftCardSkus element give an empty list
                // instead of failing the whole load.
                GIFTCARDSKUS = GetGiftCardSkus(root.SelectSingleNode("GiftCardSkus")?.InnerText);

                // The comparison is case-sensitive: only the exact text "true" sets a flag, so
                // "True" or "1" read as false.
                IS_WINDOWS_AUTH = root.SelectSingleNode("IsWindowsAuthentication").InnerText == "true";
                IS_Test_LorlaVel_Connection = root.SelectSingleNode("ISTestLorlaVelConnection").InnerText == "true";
                IS_Test_Database_Connection = root.SelectSingleNode("ISTestDatabaseConnection").InnerText == "true";

                _instance = this;
            }
            catch
            {
                // Turning lorlaVel and both test flags off makes CreateCustomButtons return without
                // touching the database.
                ENABLE_lorlaVel = "false";
                CONNECTOR_KEY = "YOUR-CONNECTOR-KEY";
                IS_Test_LorlaVel_Connection = false;
                IS_Test_Database_Connection = false;
                _instance = this;
            }
        }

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
        public List<string> GIFTCARDSKUS { get; set; }

        public bool IS_WINDOWS_AUTH { get; set; }
        public bool IS_Test_LorlaVel_Connection { get; set; }
        public bool IS_Test_Database_Connection { get; set; }

        /// <summary>
        /// Whitespace-only counts as absent, like null or empty. After a failed load TENDERCODE is
        /// null, so this returns false; the gift card check works the same way.
        /// </summary>
        public bool HasLoyaltyTenderCode
        {
            get { return !string.IsNullOrWhiteSpace(TENDERCODE); }
        }

        public bool HasGiftCardTenderCode
        {
            get { return !string.IsNullOrWhiteSpace(GIFTCARDTENDERCODE); }
        }

        /// <summary>
        /// Never returns null; null or whitespace input gives an empty list. Example: "A, B,,C "
        /// splits into "A", " B", "", "C "; the blank entry is dropped and trimming gives A, B, C.
        /// </summary>
        private List<string> GetGiftCardSkus(string skus)
        {
            if (string.IsNullOrWhiteSpace(skus))
            {
                return new List<string>();
            }

            return skus.Split(',')
                .Where(s => !string.IsNullOrWhiteSpace(s))
                .Select(s => s.Trim())
                .ToList();
        }
    }
}
