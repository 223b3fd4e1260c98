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
                XmlDocument _xmlDoc = new XmlDocument();
                _xmlDoc.XmlResolver = null;
                
                String PATH = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"lorlaVel\Settings\POSConnectorSettings-V-3.5.1.xml");

                _xmlDoc.Load(PATH);
                ENABLE_lorlaVel = _xmlDoc.DocumentElement.SelectSingleNode("EnablebLoyal").InnerText;
                SNIPPET_URL = _xmlDoc.DocumentElement.SelectSingleNode("SNIPPET_URL").InnerText;
                SNIPPETURL = _xmlDoc.DocumentElement.SelectSingleNode("SNIPPET_URL").InnerText;
                LOGIN_DOMAIN = _xmlDoc.DocumentElement.SelectSingleNode("LOGIN_DOMAIN").InnerText;
                ACCESS_KEY = (!string.IsNullOrEmpty(_xmlDoc.DocumentElement.SelectSingleNode("ACCESS_KEY").InnerText)) ? CryptoGraphy.DecryptCipherTextToPlainText(_xmlDoc.DocumentElement.SelectSingleNode("ACCESS_KEY").InnerText) : string.Empty;
                API_KEY = _xmlDoc.DocumentElement.SelectSingleNode("API_KEY").InnerText;
                CONNECTOR_KEY = "YOUR_CONNECTOR_KEY";
                DATABASE_CONNECTION_STR = (!string.IsNullOrEmpty(_xmlDoc.DocumentElement.SelectSingleNode("DATABASE_CONNECTION_STR").InnerText)) ? (CryptoGraphy.DecryptCipherTextToPlainText(_xmlDoc.DocumentElement.SelectSingleNode("DATABASE_CONNECTION_STR").InnerText)) : string.Empty;
                DATASOURCE = _xmlDoc.DocumentElement.SelectSingleNode("DATASOURCE").InnerText;
                DBNAME = _xmlDoc.DocumentElement.SelectSingleNode("DBNAME").InnerText;
                USERID = _xmlDoc.DocumentElement.SelectSingleNode("USERID").InnerText;
                PASSWORD = (!string.IsNullOrEmpty(_xmlDoc.DocumentElement.SelectSingleNode("PASSWORD").InnerText)) ? (CryptoGraphy.DecryptCipherTextToPlainText(_xmlDoc.DocumentElement.SelectSingleNode("PASSWORD").InnerText)) : string.Empty;
                TENDERCODE = _xmlDoc.DocumentElement.SelectSingleNode("LoyaltyTenderCode").InnerText;
                DOMAIN_URL = (!string.IsNullOrEmpty(_xmlDoc.DocumentElement.SelectSingleNode("DomainUrl").InnerText)) ? _xmlDoc.DocumentElement.SelectSingleNode("DomainUrl").InnerText : "https://domain.lorlavel.com";
                DOMAINURL = _xmlDoc.DocumentElement.SelectSingleNode("DomainUrl").InnerText;
                GIFTCARDTENDERCODE = _xmlDoc.DocumentElement.SelectSingleNode("GiftCardTenderCode").InnerText;
                GIFTCARDSKU = _xmlDoc.DocumentElement.SelectSingleNode("GiftCardSkus").InnerText;
                IS_WINDOWS_AUTH = _xmlDoc.DocumentElement.SelectSingleNode("IsWindowsAuthentication").InnerText == "true";
                IS_Test_LorlaVel_Connection = _xmlDoc.DocumentElement.SelectSingleNode("ISTestLorlaVelConnection").InnerText == "true";
                IS_Test_Database_Connection = _xmlDoc.DocumentElement.SelectSingleNode("ISTestDatabaseConnection").InnerText == "true";
            }
            catch (Exception)
            {
                ENABLE_lorlaVel = "false";
                CONNECTOR_KEY = "YOUR_CONNECTOR_KEY";
            }
        }
    }
}
