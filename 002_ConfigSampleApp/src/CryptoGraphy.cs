/*
 * Encrypts and decrypts strings with TripleDES in ECB mode with PKCS7 padding, and carries the
 * ciphertext as Base64. Both methods derive the same 16-byte key by MD5-hashing the UTF-8 bytes of
 * _securityKey, so one method can read back the other's output only while that field is unchanged.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace ConfigSampleApp
{
    public class CryptoGraphy
    {
        private readonly static string _securityKey = "YOUR_SECURITY_KEY";

        public static string EncryptPlainTextToCipherText(string PlainText)
        {
            byte[] MyPlainTextArray = UTF8Encoding.UTF8.GetBytes(PlainText);
            MD5CryptoServiceProvider MyMD5CryptoService = new MD5CryptoServiceProvider();
            // A 16-byte key selects two-key TripleDES, where the first 8 bytes are reused as the
            // third key part.
            byte[] MysecurityKeyArray = MyMD5CryptoService.ComputeHash(UTF8Encoding.UTF8.GetBytes(_securityKey));
            MyMD5CryptoService.Clear();
            var MyTripleDESCryptoService = new TripleDESCryptoServiceProvider();
            MyTripleDESCryptoService.Key = MysecurityKeyArray;
            MyTripleDESCryptoService.Mode = CipherMode.ECB;
            MyTripleDESCryptoService.Padding = PaddingMode.PKCS7;
            var MyCryptoTransform = MyTripleDESCryptoService.CreateEncryptor();
            // PKCS7 always adds padding, so output rounds up to the next multiple of 8. For
            // example, 5 input bytes give 8 (12 Base64 characters), and 8 input bytes give 16.
            byte[] MyresultArray = MyCryptoTransform.TransformFinalBlock(MyPlainTextArray, 0, MyPlainTextArray.Length);
            MyTripleDESCryptoService.Clear();
            return Convert.ToBase64String(MyresultArray, 0, MyresultArray.Length);
        }
        public static string DecryptCipherTextToPlainText(string CipherText)
        {
            // Text that is not valid Base64 throws FormatException. A wrong key or damaged data
            // usually fails the padding check in TransformFinalBlock.
            byte[] MyDecryptArray = Convert.FromBase64String(CipherText);
            MD5CryptoServiceProvider MyMD5CryptoService = new MD5CryptoServiceProvider();
            byte[] MysecurityKeyArray = MyMD5CryptoService.ComputeHash(UTF8Encoding.UTF8.GetBytes(_securityKey));
            MyMD5CryptoService.Clear();
            var MyTripleDESCryptoService = new TripleDESCryptoServiceProvider();
            MyTripleDESCryptoService.Key = MysecurityKeyArray;
            MyTripleDESCryptoService.Mode = CipherMode.ECB;
            MyTripleDESCryptoService.Padding = PaddingMode.PKCS7;
            var MyCryptoTransform = MyTripleDESCryptoService.CreateDecryptor();
            byte[] MyresultArray = MyCryptoTransform.TransformFinalBlock(MyDecryptArray, 0, MyDecryptArray.Length);
            MyTripleDESCryptoService.Clear();
            return UTF8Encoding.UTF8.GetString(MyresultArray);
        }
    }
}
