/*
 * Reads and overwrites per-transaction status strings in one static dictionary shared by every
 * instance, which must be assigned before either method finds anything.
 */
using System.Collections.Generic;

namespace RMHExtension.Helpers
{
   public class TransactionDictionary
    {
        public static Dictionary<string, string> Dictionary { get; set; }

        public static bool IsCalculatedCurrentByCO { get; set; }
        public static string TransactionCartId { get; set; }
        public string GetTransactionStatus(string transactionId)
        {
            try
            {
                // A null dictionary or null id throws here, and the empty catch turns that into
                // string.Empty.
                if (TransactionDictionary.Dictionary.ContainsKey(transactionId))
                {
                    return Dictionary[transactionId];
                }
            }
            catch { }
            return string.Empty;
        }
        public void UpdateTransactionStatus(string transactionId, string status)
        {
            try
            {
                // Only ids already present are overwritten; an unknown id is never added.
                if (TransactionDictionary.Dictionary.ContainsKey(transactionId))
                {
                    Dictionary[transactionId] = status;
                }
            }
            catch { }
        }
    }
}
