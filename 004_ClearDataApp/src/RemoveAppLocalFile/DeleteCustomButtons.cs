/*
 * Removes a fixed set of custom button rows from the CustomButtons table, and can also delete a
 * custom panel XAML file. Settings come from a ConfigurationHelper created with each instance, so
 * the XML file is read once and shared by every method. DeleteCustomButtonsCommand issues one
 * DELETE per caption, each on its own connection. Each per-caption call catches and logs its own
 * errors, so one failure does not stop the remaining captions.
 */
using CustomApplication;
using System;
using System.Data.SqlClient;
using System.IO;

namespace RemoveAppLocalFile
{
    public class DeleteCustomButtons
    {
        /// <summary>
        /// Created along with the object, so constructing this class reads and decrypts the
        /// settings file. If that fails, the connection string can be null.
        /// </summary>
        private ConfigurationHelper _configHelper = new ConfigurationHelper();

        public void DeleteCustomButtonsFile()
        {
            try
            {
                string filePath = string.Empty;
                // A 32-bit OS uses the ordinary program files folder and a 64-bit OS uses the
                // folder for 32-bit applications; the rest of the path is the same in both
                // branches.
                if (!Environment.Is64BitOperatingSystem)
                {
                    filePath = string.Format(@"{0}{1}{2}{3}{4}{5}{6}{7}{8}",
                        Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles),
                        Path.DirectorySeparatorChar,
                        "Retail Hero",
                        Path.DirectorySeparatorChar,
                        "RMH POS",
                        Path.DirectorySeparatorChar,
                        "Panels",
                        Path.DirectorySeparatorChar,
                        "CustomPanel.xaml");
                }
                else
                {
                    filePath = string.Format(@"{0}{1}{2}{3}{4}{5}{6}{7}{8}",
                       Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86),
                       Path.DirectorySeparatorChar,
                       "Retail Hero",
                       Path.DirectorySeparatorChar,
                       "RMH POS",
                       Path.DirectorySeparatorChar,
                       "Panels",
                       Path.DirectorySeparatorChar,
                       "CustomPanel.xaml");
                }


                // The file is deleted only if it exists and the data source, database name, user
                // and password all loaded as non-empty; the connection string itself is not
                // checked.
                if (File.Exists(filePath) && !string.IsNullOrEmpty(_configHelper.DATASOURCE) && !string.IsNullOrEmpty(_configHelper.DBNAME) && !string.IsNullOrEmpty(_configHelper.USERID) && !string.IsNullOrEmpty(_configHelper.PASSWORD))
                {
                    File.Delete(filePath);
                }
            }
            catch (Exception ex)
            {
                ClearDataApp.Library.WriteErrorLog(ex);
            }
        }

        public void DeleteCustomButtonsCommand()
        {
            try
            {
                DeleteCustomCommand("lorlaVel Find Customer");
                DeleteCustomCommand("lorlaVel Quick Sign Up");
                DeleteCustomCommand("lorlaVel Quick Edit");
                DeleteCustomCommand("lorlaVel View Customer");
                DeleteCustomCommand("lorlaVel Apply Coupon");
                DeleteCustomCommand("lorlaVel Create Order");
                DeleteCustomCommand("lorlaVel Check Inventory");
                DeleteCustomCommand("lorlaVel Preview Discount");
                DeleteCustomCommand("lorlaVel GiftCard Balance");
                DeleteCustomCommand("lorlaVel Loyalty Balance");
                DeleteCustomCommand("lorlaVel Master Settings");
            }
            catch (Exception)
            {

            }
        }

        private void DeleteCustomCommand(string caption)
        {
            try
            {
                // A new connection is opened for each caption. A null or empty connection string
                // makes the open fail, so a bad configuration writes one log entry per button.
                using (SqlConnection conn = new SqlConnection(_configHelper.DATABASE_CONNECTION_STR))
                {
                    using (SqlCommand deleteCmd = new SqlCommand("DELETE FROM CustomButtons WHERE Caption = @Caption", conn))
                    {
                        // The parameter removes every row with this caption; if no row matches,
                        // nothing is deleted and no error occurs.
                        deleteCmd.Parameters.AddWithValue("@Caption", caption);

                        conn.Open();
                        deleteCmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                ClearDataApp.Library.WriteErrorLog(ex);
            }
        }
    }
}
