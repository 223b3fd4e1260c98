/*
 * Keeps the point-of-sale CustomButtons table in step with the capabilities listed in the device
 * profile. CreateCustomButtons checks the configuration gates and loads the profile through
 * DeviceProfileHelper. It then lets SetCustomCommandButtons delete buttons for unlisted
 * capabilities, and inserts a button for each recognised capability plus four default buttons.
 * Each insert goes through CreateCustomCommand, which skips captions already present and numbers
 * the new row one past the current maximum. Every database call opens its own connection, and
 * failures are caught per method and logged.
 */
using RMHExtension.Provider;
using System;
using Windows = System.Windows;
using System.Data.SqlClient;
using System.Data;

namespace RMHExtension.Helpers
{
    public class CustomButtonHelper
    {
        private LoyaltyEngineServices _services = new LoyaltyEngineServices();
        /// <summary>
        /// Read once when the helper is created. A later ConfigurationHelper.Reload does not change
        /// the settings this instance uses.
        /// </summary>
        private ConfigurationHelper _configurationHelper = ConfigurationHelper.Instance;

        /// <summary>
        /// Does nothing unless both connection tests passed, lorlaVel is enabled with exactly "true",
        /// and a connection string exists. Failures are logged and not rethrown.
        /// </summary>
        public void CreateCustomButtons()
        {
            try
            {
                if (!_configurationHelper.IS_Test_LorlaVel_Connection ||
                    !_configurationHelper.IS_Test_Database_Connection)
                {
                    return;
                }

                if (_configurationHelper.ENABLE_lorlaVel != null &&
                    _configurationHelper.ENABLE_lorlaVel.Equals("true") &&
                    !string.IsNullOrWhiteSpace(_configurationHelper.DATABASE_CONNECTION_STR))
                {
                    // Fills the static DeviceProfileHelper._deviceProfile, which both
                    // SetCustomCommandButtons and the capability loop below read, so it runs
                    // before them.
                    DeviceProfileHelper.GetDeviceProfile();
                    // Deletions happen before any insert, so the MAX(number) used for new rows is
                    // read after stale buttons are gone.
                    SetCustomCommandButtons();

                    if (DeviceProfileHelper._deviceProfile != null &&
                        DeviceProfileHelper._deviceProfile.POSSnippetSettings != null &&
                        DeviceProfileHelper._deviceProfile.POSSnippetSettings.Capabilities != null &&
                        DeviceProfileHelper._deviceProfile.POSSnippetSettings.Capabilities.Count > 0)
                    {
                        foreach (var item in DeviceProfileHelper._deviceProfile.POSSnippetSettings.Capabilities)
                        {
                            // Capability names outside these eight cases are ignored. A name
                            // listed twice reaches CreateCustomCommand again, finds its caption
                            // already stored and inserts nothing.
                            switch (item)
                            {
                                case "FindCustomer":
                                    this.CreateCustomCommand("lorlaVel Find Customer", "779d3fca-2163-490f-ba3e-1abf91458f53");
                                    break;

                                case "QuickSignup":
                                    this.CreateCustomCommand("lorlaVel Quick Sign Up", "c5a4d10e-84a0-48c0-b52f-4f28f76a85cb");
                                    break;

                                case "QuickEdit":
                                    this.CreateCustomCommand("lorlaVel Quick Edit", "6123559e-9df7-46ef-abf4-a2c273ae145e");
                                    break;

                                case "ViewCustomer":
                                    this.CreateCustomCommand("lorlaVel View Customer", "2c963ac1-7752-4bcc-b567-5c9cf8cb0cfd");
                                    break;

                                case "ApplyCoupon":
                                    this.CreateCustomCommand("lorlaVel Apply Coupon", "96c68425-e736-4a4c-b1c5-e703c7493068");
                                    break;

                                case "CreateOrder":
                                    this.CreateCustomCommand("lorlaVel Create Order", "ceff974f-d437-4b0b-bfd2-c43db9ab48d0");
                                    break;

                                case "CheckInventory":
                                    this.CreateCustomCommand("lorlaVel Check Inventory", "3901d1d9-9abd-429e-a7a4-39875cb3b54a");
                                    break;

                                case "ExcludeDiscount":
                                    this.CreateCustomCommand("lorlaVel Exclude Discount", "3339C221-05BB-4B58-9F3D-A75AAB7A0A8C");
                                    break;
                            }
                        }

                        // The four default buttons are added whether or not the profile lists
                        // capabilities. With no usable profile, only they are created.
                        this.CreateDefaultCustomCommand();
                    }
                    else
                    {
                        this.CreateDefaultCustomCommand();
                    }
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** CustomButtonHelper in CreateCustomButtons FAILURE:");
                
            }
        }

        private void CreateDefaultCustomCommand()
        {
            this.CreateCustomCommand("lorlaVel Preview Discount", "772ee61e-211d-46b0-b702-566637b5ee6b");
            this.CreateCustomCommand("lorlaVel GiftCard Balance", "45afad19-2eed-4768-ab9f-70adda5d54bc");
            this.CreateCustomCommand("lorlaVel Loyalty Balance", "eaf80838-7ca1-4264-8b4c-b5ceba374765");
            this.CreateCustomCommand("lorlaVel Master Settings", "e0f99d3b-4e89-43e9-a97a-8e0df5eaddbd");

        }

        /// <summary>
        /// Inserts one button row unless its caption exists. The number comes from a fresh
        /// GetCustomButtonMaxCount query on each call: with MAX(number) = 12 the first button gets
        /// 13, and the next call sees 13 and uses 14. A result of 0 comes only from that query
        /// failing, so nothing is inserted then.
        /// </summary>
        private void CreateCustomCommand(string caption, string command)
        {
            try
            {
                int maxNumber = this.GetCustomButtonMaxCount();
                if (maxNumber == 0)
                {
                    return;
                }

                // Existence is checked by caption alone, so a row with a matching caption is kept
                // even if its command differs.
                if (this.IsCustomButtonExist(caption))
                {
                    return;
                }

                // The stored command is CustomActionCommand, then the id in double quotes, then a
                // trailing space.
                command = string.Format("{0} \"{1}\" ", "CustomActionCommand", command);
                string query = "INSERT INTO CustomButtons (Number, Caption, Command, Description, Style) VALUES (@Number, @Caption, @Command, @Description, @Style)";
                using (SqlConnection sqlConnection = new SqlConnection(_configurationHelper.DATABASE_CONNECTION_STR))
                {
                    sqlConnection.Open();
                    SqlCommand sqlCommand = new SqlCommand(query, sqlConnection);
                    sqlCommand.Parameters.AddWithValue("@Number", maxNumber);
                    sqlCommand.Parameters.AddWithValue("@Caption", caption);
                    sqlCommand.Parameters.AddWithValue("@Command", command);
                    sqlCommand.Parameters.AddWithValue("@Description", string.Empty);
                    sqlCommand.Parameters.AddWithValue("@Style", 4);
                    sqlCommand.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // Failures here are shown in a message box and logged. The caller then goes on to
                // the next button.
                Windows.MessageBox.Show(ex.Message ?? "");
                ReportLogHelper.Logger.LogErrorEx(ex, "**** CustomButtonHelper in CreateCustomCommand FAILURE:");
            }
        }
        
        /// <summary>
        /// Deletes buttons whose capability is absent from a non-empty capability list. Only these
        /// eight captions are covered.
        /// </summary>
        private void SetCustomCommandButtons()
        {
            try
            {
                // With a null profile or an empty capability list nothing is deleted, so
                // capability buttons made earlier stay in place.
                if (DeviceProfileHelper._deviceProfile != null &&
                    DeviceProfileHelper._deviceProfile.POSSnippetSettings != null &&
                    DeviceProfileHelper._deviceProfile.POSSnippetSettings.Capabilities != null &&
                    DeviceProfileHelper._deviceProfile.POSSnippetSettings.Capabilities.Count > 0)
                {
                    // For a string list, Find returns null when nothing matches, so this test is
                    // true exactly when the capability is absent.
                    if (string.IsNullOrEmpty(DeviceProfileHelper._deviceProfile.POSSnippetSettings.Capabilities.Find(t => t == "FindCustomer")))
                    {
                        this.DeleteCustomCommand("lorlaVel Find Customer");
                    }

                    if (string.IsNullOrEmpty(DeviceProfileHelper._deviceProfile.POSSnippetSettings.Capabilities.Find(t => t == "QuickSignup")))
                    {
                        this.DeleteCustomCommand("lorlaVel Quick Sign Up");
                    }

                    if (string.IsNullOrEmpty(DeviceProfileHelper._deviceProfile.POSSnippetSettings.Capabilities.Find(t => t == "QuickEdit")))
                    {
                        this.DeleteCustomCommand("lorlaVel Quick Edit");
                    }

                    if (string.IsNullOrEmpty(DeviceProfileHelper._deviceProfile.POSSnippetSettings.Capabilities.Find(t => t == "ViewCustomer")))
                    {
                        this.DeleteCustomCommand("lorlaVel View Customer");
                    }

                    if (string.IsNullOrEmpty(DeviceProfileHelper._deviceProfile.POSSnippetSettings.Capabilities.Find(t => t == "ApplyCoupon")))
                    {
                        this.DeleteCustomCommand("lorlaVel Apply Coupon");
                    }

                    if (string.IsNullOrEmpty(DeviceProfileHelper._deviceProfile.POSSnippetSettings.Capabilities.Find(t => t == "CreateOrder")))
                    {
                        this.DeleteCustomCommand("lorlaVel Create Order");
                    }

                    if (string.IsNullOrEmpty(DeviceProfileHelper._deviceProfile.POSSnippetSettings.Capabilities.Find(t => t == "CheckInventory")))
                    {
                        this.DeleteCustomCommand("lorlaVel Check Inventory");
                    }

                    if (string.IsNullOrEmpty(DeviceProfileHelper._deviceProfile.POSSnippetSettings.Capabilities.Find(t => t == "ExcludeDiscount")))
                    {
                        this.DeleteCustomCommand("lorlaVel Exclude Discount");
                    }
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** CustomButtonHelper in SetCustomCommandButtons FAILURE:");
                Windows.MessageBox.Show(ex.Message ?? "");
            }
        }

        /// <summary>
        /// Deletes every row with this exact caption. Errors are only logged, with no message box.
        /// </summary>
        private void DeleteCustomCommand(string name)
        {
            try
            {
                using (SqlConnection sqlConnection = new SqlConnection(_configurationHelper.DATABASE_CONNECTION_STR))
                {
                    using (SqlCommand sqlCommand = new SqlCommand("DELETE FROM CustomButtons WHERE Caption = @Caption", sqlConnection))
                    {
                        sqlCommand.Parameters.AddWithValue("@Caption", name);
                        sqlConnection.Open();
                        sqlCommand.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** CustomButtonHelper in DeleteCustomCommand FAILURE:");
            }
        }

        /// <summary>
        /// Returns the ID of a row with the given Number. It returns 0 when no row matches, the ID
        /// does not parse as an int, or the query fails. ExecuteScalar reads only the first row if
        /// several share the number.
        /// </summary>
        public int GetCustomButtonId(int number)
        {
            int id = 0;
            try
            {
                using (SqlConnection sqlConnection = new SqlConnection(_configurationHelper.DATABASE_CONNECTION_STR))
                {
                    using (SqlCommand sqlCommand = new SqlCommand("SELECT ID FROM CustomButtons WHERE Number = @Number", sqlConnection))
                    {
                        sqlCommand.Parameters.Add("@Number", SqlDbType.Int).Value = number; ;
                        sqlConnection.Open();
                        var Id = sqlCommand.ExecuteScalar();
                        if (Id != null)
                        {
                            int.TryParse(Id.ToString(), out id);
                        }
                        return id;
                    }

                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** CustomButtonHelper in GetCustomButtonId FAILURE:");
            }
            return id;
        }

        /// <summary>
        /// The number parameter holds a caption, matched against the Caption column. Returns true
        /// only when a matching row's ID parses to a non-zero int; no match or a query failure
        /// gives false.
        /// </summary>
        public bool IsCustomButtonExist(string number)
        {
            try
            {
                using (SqlConnection sqlConnection = new SqlConnection(_configurationHelper.DATABASE_CONNECTION_STR))
                {
                    using (SqlCommand sqlCommand = new SqlCommand("SELECT ID FROM CustomButtons WHERE Caption = @Caption", sqlConnection))
                    {
                        sqlCommand.Parameters.Add("@Caption", SqlDbType.VarChar).Value = number; ;
                        sqlConnection.Open();
                        var Id = sqlCommand.ExecuteScalar();
                        if (Id != null)
                        {
                            int id = 0;
                            int.TryParse(Id.ToString(), out id);
                            if (id != 0)
                            {
                                return true;
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** CustomButtonHelper in GetCustomButtonId FAILURE:");
            }
            return false;
        }


        /// <summary>
        /// Returns the next button number, MAX(number) + 1, not a count. On an empty table MAX
        /// yields DBNull, whose text is empty, so TryParse leaves 0 and the result is 1. With a
        /// maximum of 7 it returns 8. Only the failure path returns 0.
        /// </summary>
        public int GetCustomButtonMaxCount()
        {
            int count = 0;
            try
            {
                using (SqlConnection sqlConnection = new SqlConnection(_configurationHelper.DATABASE_CONNECTION_STR))
                {
                    using (SqlCommand sqlCommand = new SqlCommand("SELECT MAX(number) FROM CustomButtons", sqlConnection))
                    {
                        sqlConnection.Open();
                        var Id = sqlCommand.ExecuteScalar();
                        if (Id != null)
                        {
                            int.TryParse(Id.ToString(), out count);
                        }
                        return ++count;
                    }

                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** CustomButtonHelper in GetCustomButtonMaxCount FAILURE:");
            }
            return count;
        }

        /// <summary>
        /// Removes every row in CustomButtons, not just the buttons made here. Errors are logged
        /// and not rethrown.
        /// </summary>
        private void ClearCustomCommand()
        {
            try
            {
                using (SqlConnection sqlConnection = new SqlConnection(_configurationHelper.DATABASE_CONNECTION_STR))
                {
                    using (SqlCommand sqlCommand = new SqlCommand("Delete FROM CustomButtons", sqlConnection))
                    {
                        sqlConnection.Open();
                        sqlCommand.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** CustomButtonHelper in ClearCustomCommand FAILURE:");
            }
        }
    }
}
