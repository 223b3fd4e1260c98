/*
 * Appends diagnostic lines to one fixed log file, reopening it in append mode on every call so
 * earlier entries are kept. Any failure while writing is caught and discarded, so logging never
 * throws back into the caller.
 */
using System;
using System.IO;

namespace ClearDataApp
{
    public static class Library
    {
        public static void WriteErrorLog(Exception ex)
        {
            try
            {
                // An exception with a null or empty message writes no entry at all.
                if (ex != null && !string.IsNullOrEmpty(ex.Message))
                {
                    using (StreamWriter sw = new StreamWriter(@"D:\RMHLogging.txt", true))
                    {
                        sw.WriteLine("Error = " + ex.Message);
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        public static void WriteMsgLog(string Message)
        {
            try
            {
                using (StreamWriter sw = new StreamWriter(@"D:\RMHLogging.txt", true))
                {
                    // The timestamp is appended directly after the message, with no separator.
                    sw.WriteLine(Message + System.DateTime.Now.ToString());
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
