/*
 * Loads database connection settings from an XML file under the common application data folder and
 * decrypts the connection string and password fields. The constructor does all the work: it reads
 * each child element of the document root and passes the encrypted fields through the static
 * decrypt helper. On any failure it logs the exception and leaves the remaining properties null.
 * Both crypto methods derive the key the same way, from the MD5 hash of a constant string, and use
 * Triple DES in ECB mode with PKCS7 padding, with cipher text carried as Base64.
 */
using System;
using System.IO;
using System.Xml;
using System.Security.Cryptography;
using System.Text;

namespace CustomApplication
{
    public class ConfigurationHelper
    {
        public string DATABASE_CONNECTION_STR { get; set; }
        public string DATASOURCE { get; set; }
        public string DBNAME { get; set; }
        public string USERID { get; set; }
        public string PASSWORD { get; set; }

        public ConfigurationHelper()
        {
            try
            {
                var xmlDocument = new XmlDocument();

                var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "lorlaVel\\Settings\\POSConnectorSettings-V-3.5.1.xml");
                xmlDocument.Load(path);
                XmlElement root = xmlDocument.DocumentElement;
                // A missing element makes SelectSingleNode return null, so reading InnerText
                // throws and every later assignment is skipped.
                var connStr = root.SelectSingleNode("DATABASE_CONNECTION_STR").InnerText;
                // An empty stored value becomes an empty string without calling the decrypt
                // helper.
                DATABASE_CONNECTION_STR = !string.IsNullOrEmpty(connStr) ? CryptoGraphy.DecryptCipherTextToPlainText(connStr) : string.Empty;
                DATASOURCE = root.SelectSingleNode("DATASOURCE").InnerText;
                DBNAME = root.SelectSingleNode("DBNAME").InnerText;
                USERID = root.SelectSingleNode("USERID").InnerText;
                string password = root.SelectSingleNode("PASSWORD").InnerText;
                PASSWORD = !string.IsNullOrEmpty(password) ? CryptoGraphy.DecryptCipherTextToPlainText(password) : string.Empty;
            }
            catch (Exception ex)
            {
                // Because this only logs, the caller gets an object whose properties are set up to
                // the point of failure and are null after it.
                ClearDataApp.Library.WriteErrorLog(ex);
            }
        }
    }

    public class CryptoGraphy
    {
        private const string _securityKey = "YOUR_SECURITY_KEY";

        public static string EncryptPlainTextToCipherText(string PlainText)
        {
            byte[] MyPlainTextArray = UTF8Encoding.UTF8.GetBytes(PlainText);

            MD5CryptoServiceProvider MyMD5CryptoService = new MD5CryptoServiceProvider();


            // MD5 yields 16 bytes, which Triple DES accepts as a key, and the decrypt method
            // derives the identical key, so the two methods undo each other.
            byte[] MysecurityKeyArray = MyMD5CryptoService.ComputeHash(UTF8Encoding.UTF8.GetBytes(_securityKey));

            MyMD5CryptoService.Clear();

            var MytripleDESCryptoService = new TripleDESCryptoServiceProvider();


            MytripleDESCryptoService.Key = MysecurityKeyArray;
            // ECB uses no IV, so the key and the Base64 output are all that decryption needs.
            MytripleDESCryptoService.Mode = CipherMode.ECB;
            MytripleDESCryptoService.Padding = PaddingMode.PKCS7;


            var MyCryptoTransform = MytripleDESCryptoService.CreateEncryptor();

            // PKCS7 pads to the 8-byte block size, so 5 input bytes become one 8-byte block and 8
            // input bytes become two blocks (16 bytes, 24 Base64 characters).
            byte[] MyresultArray = MyCryptoTransform.TransformFinalBlock(MyPlainTextArray, 0, MyPlainTextArray.Length);

            MytripleDESCryptoService.Clear();

            return Convert.ToBase64String(MyresultArray, 0, MyresultArray.Length);
        }

        public static string DecryptCipherTextToPlainText(string CipherText)
        {
            // The input must be Base64 of a whole number of 8-byte blocks. Otherwise this line or
            // TransformFinalBlock throws, and the configuration constructor logs the error.
            byte[] MyDecryptArray = Convert.FromBase64String(CipherText);

            MD5CryptoServiceProvider MyMD5CryptoService = new MD5CryptoServiceProvider();


            byte[] MysecurityKeyArray = MyMD5CryptoService.ComputeHash(UTF8Encoding.UTF8.GetBytes(_securityKey));

            MyMD5CryptoService.Clear();

            var MytripleDESCryptoService = new TripleDESCryptoServiceProvider();


            MytripleDESCryptoService.Key = MysecurityKeyArray;
            MytripleDESCryptoService.Mode = CipherMode.ECB;
            MytripleDESCryptoService.Padding = PaddingMode.PKCS7;


            var MyCryptoTransform = MytripleDESCryptoService.CreateDecryptor();

            byte[] MyresultArray = MyCryptoTransform.TransformFinalBlock(MyDecryptArray, 0, MyDecryptArray.Length);

            MytripleDESCryptoService.Clear();

            // The bytes are decoded as UTF-8, matching the encoding used when encrypting.
            return UTF8Encoding.UTF8.GetString(MyresultArray);
        }
    }

}
