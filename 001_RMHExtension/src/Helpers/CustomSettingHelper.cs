/*
 * Seeds the store database with what the loyalty connector needs and reads back tender entries for
 * a transaction. DefaultCustomSetting runs three setup steps in order: reason codes, tenders and
 * the order discount item. Every database method opens its own SqlConnection from the connection
 * string held by the shared ConfigurationHelper, except the order discount pair, which share one
 * connection. Lookups return 0, an empty string or false on any failure and log the exception
 * instead of throwing, so callers treat "not found" and "query failed" the same.
 * EnsureLorlaVelTenders always clears TenderResolver's cache, so the resolver's next existence
 * check reads the tender table again.
 */
using lorlaVel.LorlaVelConnectorPOSSignOn;
using System;
using System.Data.SqlClient;
using System.IO;
using RetailHero.POS.Core.Comm.POS;
using System.Xml;
using RMHExtension.Provider;

namespace RMHExtension.Helpers
{
    public class CustomSettingHelper
    {
        private LoyaltyEngineServices _services = new LoyaltyEngineServices();
        /// <summary>
        /// The configuration singleton is captured once per helper; every query below reads
        /// DATABASE_CONNECTION_STR from it at call time.
        /// </summary>
        private ConfigurationHelper _configurationHelper = ConfigurationHelper.Instance;

        /// <summary>
        /// Runs the setup steps only when both connection tests have passed, the feature flag is on
        /// and a connection string is present; otherwise it does nothing.
        /// </summary>
        public void DefaultCustomSetting()
        {
            // Both test flags must be true; if either connection test failed, no setup step runs.
            if (!_configurationHelper.IS_Test_LorlaVel_Connection || !_configurationHelper.IS_Test_Database_Connection)
                return;

            // The comparison is ordinal and case-sensitive, so a flag value of "True" or "TRUE"
            // skips all setup.
            if (_configurationHelper.ENABLE_lorlaVel != null && _configurationHelper.ENABLE_lorlaVel.Equals("true") &&
                !string.IsNullOrWhiteSpace(_configurationHelper.DATABASE_CONNECTION_STR))
            {
                #region Create Default reason code

                // Each step catches and logs its own exceptions, so a failure here does not stop
                // the tender and item steps that follow.
                CreateDefaultReasonCode();

                #endregion

                #region Create Default Tender

                EnsureLorlaVelTenders();

                #endregion

                #region Create lorlaVel Order Discount Item

                CreateOrderDiscountItem();

                #endregion
            }
        }

        /// <summary>
        /// Returns true when the settings file already exists or was just written, and false only
        /// when an exception was logged.
        /// </summary>
        public bool CreateConnectorSettingFile()
        {
            bool isCreated = false;
            try
            {
                // The folder sits under the machine-wide application data folder, not under a
                // per-user profile.
                string applicationData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"lorlaVel\Settings");
                if (!Directory.Exists(applicationData))
                {
                    // CreateDirectory also creates any missing parent folders in the path.
                    Directory.CreateDirectory(applicationData);
                }

                // An existing file is kept as is, whatever it contains; only a missing file gets
                // the empty template.
                if (File.Exists(string.Format(@"{0}\POSConnectorSettings-V-3.5.1.xml", applicationData)))
                    isCreated = true;
                else
                {
                    StringWriter strWriter = new StringWriter();
                    // Indented formatting only affects layout; each element is written empty
                    // except the flag below.
                    XmlTextWriter xmlTextWriter = new XmlTextWriter(strWriter) { Formatting = System.Xml.Formatting.Indented };
                    xmlTextWriter.WriteStartDocument();
                    xmlTextWriter.WriteStartElement("LorlaVelConfiguration");
                    xmlTextWriter.WriteElementString("SNIPPET_URL", string.Empty);
                    xmlTextWriter.WriteElementString("LOGIN_DOMAIN", string.Empty);
                    xmlTextWriter.WriteElementString("ACCESS_KEY", string.Empty);
                    xmlTextWriter.WriteElementString("API_KEY", string.Empty);
                    xmlTextWriter.WriteElementString("DATABASE_CONNECTION_STR", string.Empty);
                    xmlTextWriter.WriteElementString("DATASOURCE", string.Empty);
                    xmlTextWriter.WriteElementString("DBNAME", string.Empty);
                    xmlTextWriter.WriteElementString("USERID", string.Empty);
                    xmlTextWriter.WriteElementString("PASSWORD", string.Empty);
                    xmlTextWriter.WriteElementString("LoyaltyTenderCode", string.Empty);
                    xmlTextWriter.WriteElementString("GiftCardTenderCode", string.Empty);
                    xmlTextWriter.WriteElementString("GiftCardSKU", string.Empty);
                    // The enable flag defaults to "false" in the template.
                    xmlTextWriter.WriteElementString("EnablebLoyal", "false");
                    xmlTextWriter.WriteElementString("DomainUrl", string.Empty);
                    xmlTextWriter.WriteEndElement();
                    xmlTextWriter.WriteEndDocument();

                    XmlDocument xmlDocument = new XmlDocument();
                    // The XML is built in memory and parsed back into an XmlDocument, which then
                    // writes it to disk with Save.
                    xmlDocument.LoadXml(strWriter.ToString());
                    xmlDocument.Save(string.Format(@"{0}\POSConnectorSettings-V-3.5.1.xml", applicationData));
                    isCreated = true;
                }

            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** CustomSettingHelper - CreateConnectorSettingFile FAILURE ****");
            }
            return isCreated;
        }

        /// <summary>
        /// Inserts each of four reason codes with Type 4 when its lookup returns 0. A lookup that
        /// fails for any other reason also returns 0, so an insert is then attempted and any error
        /// it raises is logged.
        /// </summary>
        private void CreateDefaultReasonCode()
        {
            try
            {
                // When no row matches, ExecuteScalar returns null and GetReasonCodeId logs the
                // resulting exception before returning 0, so a first run logs one error per
                // missing code.
                if (GetReasonCodeId("BIDS") == 0)
                {
                    // CreateReasonCodeCommand logs its own failures, so a failed insert here still
                    // lets the next codes be tried.
                    CreateReasonCodeCommand("BIDS", "lorlaVel Item Discount", 4);
                }
                if (GetReasonCodeId("BFBD") == 0)
                {
                    CreateReasonCodeCommand("BFBD", "lorlaVel FB Item Discount", 4);
                }

                if (GetReasonCodeId("BODS") == 0)
                {
                    CreateReasonCodeCommand("BODS", "lorlaVel Order Discount", 4);
                }

                if (GetReasonCodeId("BISP") == 0)
                {
                    CreateReasonCodeCommand("BISP", "lorlaVel item sales price", 4);
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** CustomSettingHelper - CreateDefaultReasonCode FAILURE ****");
            }
        }

        /// <summary>
        /// Makes sure the product used for lorlaVel order-level discount allocations exists
        /// with ItemType = 7 and is discountable. An existing product that does not match
        /// is corrected and a warning is logged.
        /// </summary>
        private void CreateOrderDiscountItem()
        {
            try
            {
                // The code comes from the device profile; a missing profile and a blank code both
                // end the method with no database work.
                string orderDiscountCode = DeviceProfileHelper._deviceProfile?.OrderDiscountAllocationCode;
                if (string.IsNullOrWhiteSpace(orderDiscountCode))
                    return;

                using (SqlConnection conn = new SqlConnection(_configurationHelper.DATABASE_CONNECTION_STR))
                {
                    // This one connection is passed to TryGetOrderDiscountItem and reused for the
                    // insert or update, so only one connection is opened.
                    conn.Open();

                    int existingType;
                    bool existingNotDiscountable;

                    // A missing row leads to an insert; a read error throws to the outer catch and
                    // is logged, so no insert or update runs.
                    if (!TryGetOrderDiscountItem(conn, orderDiscountCode, out existingType, out existingNotDiscountable))
                    {
                        // Not present: create it with a valid ItemType and discountable.
                        using (SqlCommand cmdIns = new SqlCommand(
                            "INSERT INTO Item (Description, ItemLookupCode, ItemType, Taxable, ItemNotDiscountable) " +
                            "VALUES ('lorlaVel Order Discount Product', @Code, 7, 0, 0)", conn))
                        {
                            cmdIns.Parameters.Add("@Code", System.Data.SqlDbType.NVarChar).Value = orderDiscountCode;
                            // The item is inserted with ItemType 7, not taxable and discountable,
                            // matching the usable test below.
                            cmdIns.ExecuteNonQuery();
                        }
                        return;
                    }

                    // Already present. Only touch it if it is demonstrably unusable
                    // for allocation, so we never overwrite a legitimately configured item.
                    bool usable = existingType == 7
                                  && existingNotDiscountable == false;

                    if (usable)
                        return;

                    using (SqlCommand cmdUpd = new SqlCommand(
                        "UPDATE Item SET ItemNotDiscountable = 0, ItemType = 7 " +
                        "WHERE ItemLookupCode = @Code", conn))
                    {
                        cmdUpd.Parameters.Add("@Code", System.Data.SqlDbType.NVarChar).Value = orderDiscountCode;
                        cmdUpd.ExecuteNonQuery();
                    }

                    // The warning logs the old values so the change can be traced afterwards.
                    ReportLogHelper.Logger.LogWarning(
                        "Order discount product '" + orderDiscountCode +
                        "' was not usable as an allocation product (ItemType=" + existingType +
                        ", ItemNotDiscountable=" + existingNotDiscountable + ") and has been corrected " +
                        "to ItemType=7, ItemNotDiscountable=0.  It was most " +
                        "likely created by product sync rather than by the connector.");
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** CustomSettingHelper - CreateOrderDiscountItem FAILURE ****");
            }
        }

        /// <summary>
        /// Returns false when no Item row has the lookup code; otherwise it returns true and fills
        /// both values from the first row read.
        /// </summary>
        private bool TryGetOrderDiscountItem(SqlConnection conn, string orderDiscountCode,
                                             out int itemType, out bool notDiscountable)
        {
            // Out parameters must be set on every path, so both get defaults before the query
            // runs.
            itemType = 0;
            notDiscountable = false;

            using (SqlCommand cmd = new SqlCommand(
                "SELECT TOP 1 ItemType, ItemNotDiscountable FROM Item WHERE ItemLookupCode = @Code", conn))
            {
                cmd.Parameters.Add("@Code", System.Data.SqlDbType.NVarChar).Value = orderDiscountCode;
                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    if (!dr.Read())
                        return false;

                    // A NULL ItemType reads as 0, which is not 7, so the caller corrects such a
                    // row.
                    itemType = dr.IsDBNull(0) ? 0 : Convert.ToInt32(dr.GetValue(0));
                    // A NULL flag reads as false, meaning discountable.
                    notDiscountable = !dr.IsDBNull(1) && Convert.ToBoolean(dr.GetValue(1));
                    return true;
                }
            }
        }

        /// <summary>
        /// Creates the gift card and loyalty tenders when their codes are configured and not yet
        /// present. This public method does not check the feature flag or the connection tests that
        /// DefaultCustomSetting checks.
        /// </summary>
        public void EnsureLorlaVelTenders()
        {
            try
            {
                ConfigurationHelper cfg = ConfigurationHelper.Instance;

                if (string.IsNullOrWhiteSpace(cfg.DATABASE_CONNECTION_STR))
                    return;

                // This is the highest DisplayOrder in the table, not the row count. On an empty
                // table MAX yields NULL, the parse fails and is logged, and the value is 0.
                int tenderCount = GetTenderCount();

                // Gift card first, so it receives the lower display order.
                if (cfg.HasGiftCardTenderCode && GetTenderId(cfg.GIFTCARDTENDERCODE) == 0)
                {
                    // Example: with a highest order of 5, the gift card gets 6 and the loyalty
                    // tender 7; if the gift card already exists, the loyalty tender gets 6.
                    CreateTenderCommand("lorlaVel Gift Card", cfg.GIFTCARDTENDERCODE, ++tenderCount);
                }

                // The two codes are checked separately, so one tender can be created while the
                // other is left alone.
                if (cfg.HasLoyaltyTenderCode && GetTenderId(cfg.TENDERCODE) == 0)
                {
                    CreateTenderCommand("lorlaVel Loyalty", cfg.TENDERCODE, ++tenderCount);
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** CustomSettingHelper - EnsureLorlaVelTenders FAILURE ****");
            }
            finally
            {
                // A tender may just have been created, so the resolver must read the tender table again.
                TenderResolver.InvalidateCache();
            }
        }

        /// <summary>
        /// Each insert uses its own connection; errors are logged and not rethrown, so callers
        /// cannot tell whether the row was written.
        /// </summary>
        private void CreateReasonCodeCommand(string code, string description, int type)
        {
            try
            {
                string strSql = "INSERT INTO ReasonCode (Code, Description, Type) VALUES (@Code, @Description, @Type)";

                using (SqlConnection conn = new SqlConnection(_configurationHelper.DATABASE_CONNECTION_STR))
                {
                    conn.Open();
                    SqlCommand cmd = new SqlCommand(strSql, conn);
                    cmd.Parameters.AddWithValue("@Code", code);
                    cmd.Parameters.AddWithValue("@Description", description);
                    cmd.Parameters.AddWithValue("@Type", type);

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** CustomSettingHelper - CreateReasonCodeCommand FAILURE ****");
            }
        }

        /// <summary>
        /// Returns the ID of the first row the server returns for the code, or 0 when no row
        /// matches or the query fails.
        /// </summary>
        public int GetReasonCodeId(string code)
        {
            int reasonCodeId = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(_configurationHelper.DATABASE_CONNECTION_STR))
                {
                    SqlCommand cmdGetID = new SqlCommand
                    {
                        CommandText = "SELECT ID FROM ReasonCode where Code =@Code"
                    };
                    // The code is sent as VarChar, not as Unicode.
                    cmdGetID.Parameters.Add("@Code", System.Data.SqlDbType.VarChar).Value = code;
                    cmdGetID.Connection = conn;
                    conn.Open();
                    // A missing row gives a null scalar, and calling ToString on it throws; the
                    // catch below turns that into a return value of 0.
                    reasonCodeId = int.Parse(cmdGetID.ExecuteScalar().ToString());

                    return reasonCodeId;
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** CustomSettingHelper - GetReasonCodeId FAILURE ****");
            }

            return reasonCodeId;
        }

        /// <summary>
        /// Inserts one active tender with the given description, code and display order.
        /// Over-tendering is prevented and every other setting is 0.
        /// </summary>
        private void CreateTenderCommand(string tenderName, string tenderCode, int displayOrder)
        {
            try
            {
                // Multiple entries are allowed on the gift-card tender and not on the loyalty
                // tender; the choice rests on the exact description text passed in by
                // EnsureLorlaVelTenders.
                int value = 1;
                if (tenderName == "lorlaVel Loyalty")
                {
                    value = 0;
                }
                // The column list and the value list must stay in the same order, one for each of
                // the 21 parameters added below.
                string strSql = "INSERT INTO Tender (HQID,PreventOverTendering,VerificationType,VerifyViaEDC ,Description,AdditionalDetailType,PrinterValidation,ScanCode,RoundToValue,Code,MaximumAmount,DoNotPopCashDrawer,CurrencyID,DisplayOrder,SignatureRequired,AllowMultipleEntries,DebitSurcharge ,SupportCashBack,CashBackLimit,CashBackFee,Inactive) VALUES (@HQID,@PreventOverTendering,@VerificationType,@VerifyViaEDC ,@Description,@AdditionalDetailType,@PrinterValidation,@ScanCode,@RoundToValue,@Code,@MaximumAmount,@DoNotPopCashDrawer,@CurrencyID,@DisplayOrder,@SignatureRequired,@AllowMultipleEntries,@DebitSurcharge ,@SupportCashBack,@CashBackLimit,@CashBackFee,@Inactive)";
                using (SqlConnection conn = new SqlConnection(_configurationHelper.DATABASE_CONNECTION_STR))
                {
                    conn.Open();
                    SqlCommand cmd = new SqlCommand(strSql, conn);
                    cmd.Parameters.AddWithValue("@HQID", 0);
                    cmd.Parameters.AddWithValue("@PreventOverTendering", 1);
                    cmd.Parameters.AddWithValue("@VerificationType", 0);
                    cmd.Parameters.AddWithValue("@VerifyViaEDC", 0);

                    cmd.Parameters.AddWithValue("@Description", tenderName);
                    cmd.Parameters.AddWithValue("@AdditionalDetailType", 0);
                    cmd.Parameters.AddWithValue("@PrinterValidation", 0);
                    cmd.Parameters.AddWithValue("@ScanCode", 0);
                    cmd.Parameters.AddWithValue("@RoundToValue", 0);
                    cmd.Parameters.AddWithValue("@Code", tenderCode);
                    cmd.Parameters.AddWithValue("@MaximumAmount", 0);
                    cmd.Parameters.AddWithValue("@DoNotPopCashDrawer", 0);
                    cmd.Parameters.AddWithValue("@CurrencyID", 0);
                    cmd.Parameters.AddWithValue("@DisplayOrder", displayOrder);
                    cmd.Parameters.AddWithValue("@SignatureRequired", 0);
                    // This is the value chosen from the description above: 1 for the gift card and
                    // 0 for the loyalty tender.
                    cmd.Parameters.AddWithValue("@AllowMultipleEntries", value);
                    cmd.Parameters.AddWithValue("@DebitSurcharge", 0);
                    cmd.Parameters.AddWithValue("@SupportCashBack", 0);
                    cmd.Parameters.AddWithValue("@CashBackLimit", 0);
                    cmd.Parameters.AddWithValue("@CashBackFee", 0);
                    cmd.Parameters.AddWithValue("@Inactive", 0);
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** CustomSettingHelper - CreateTednerCommand FAILURE ****");
            }
        }

        /// <summary>
        /// Gives the tender ID for a code, or 0 when it is absent or the query fails.
        /// TenderResolver also uses it to probe the configured and legacy codes.
        /// </summary>
        public int GetTenderId(string code)
        {
            int tenderId = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(_configurationHelper.DATABASE_CONNECTION_STR))
                {
                    SqlCommand cmdGetID = new SqlCommand
                    {
                        CommandText = "SELECT ID FROM Tender where Code =@Code"
                    };
                    cmdGetID.Parameters.Add("@Code", System.Data.SqlDbType.VarChar).Value = code;
                    cmdGetID.Connection = conn;
                    conn.Open();
                    // Only the first row's ID is used if several tenders share the code.
                    tenderId = int.Parse(cmdGetID.ExecuteScalar().ToString());

                    return tenderId;
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** CustomSettingHelper - GetTenderId FAILURE ****");
            }

            return tenderId;
        }

        /// <summary>
        /// Returns MAX(DisplayOrder), or 0 when the table is empty or the query fails; callers add
        /// to it to place new tenders last.
        /// </summary>
        public int GetTenderCount()
        {
            int tenderCount = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(_configurationHelper.DATABASE_CONNECTION_STR))
                {
                    SqlCommand cmdGetID = new SqlCommand();
                    cmdGetID.CommandText = "select MAX(DisplayOrder) from Tender";
                    cmdGetID.Connection = conn;
                    conn.Open();
                    tenderCount = int.Parse(cmdGetID.ExecuteScalar().ToString());

                    return tenderCount;
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** CustomSettingHelper - GetTenderCount FAILURE ****");
            }

            return tenderCount;
        }

        /// <summary>
        /// Matches a tender entry by transaction number and exact description, and returns the
        /// transit number of the first row the server returns.
        /// </summary>
        public string GetTransitNumberbyTransId(int transNum, string tender)
        {
            string transitNum = string.Empty;
            try
            {
                using (SqlConnection conn = new SqlConnection(_configurationHelper.DATABASE_CONNECTION_STR))
                {
                    SqlCommand cmdGetID = new SqlCommand
                    {
                        CommandText = "SELECT TransitNumber FROM TenderEntry where TransactionNumber =@TransactionNumber AND Description=@Description"
                    };
                    cmdGetID.Parameters.Add("@TransactionNumber", System.Data.SqlDbType.Int).Value = transNum;
                    cmdGetID.Parameters.Add("@Description", System.Data.SqlDbType.NVarChar).Value = tender;
                    cmdGetID.Connection = conn;
                    conn.Open();
                    // No matching row gives a null scalar, so the call throws and the method
                    // returns an empty string; a NULL column also gives an empty string through
                    // DBNull's ToString.
                    transitNum = cmdGetID.ExecuteScalar().ToString();

                    return transitNum;
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** CustomSettingHelper - GetTransitNumberbyTransId FAILURE ****");
            }

            return transitNum;
        }

        /// <summary>
        /// Returns the amount of the first matching tender entry, or 0 when none matches or the
        /// query fails.
        /// </summary>
        public decimal GetApplyTenderAmountbyTransId(int transNum, string tender)
        {
            decimal amount = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(_configurationHelper.DATABASE_CONNECTION_STR))
                {
                    SqlCommand cmdGetID = new SqlCommand
                    {
                        CommandText = "SELECT Amount FROM TenderEntry where TransactionNumber =@TransactionNumber AND Description=@Description"
                    };
                    cmdGetID.Parameters.Add("@TransactionNumber", System.Data.SqlDbType.Int).Value = transNum;
                    cmdGetID.Parameters.Add("@Description", System.Data.SqlDbType.NVarChar).Value = tender;
                    cmdGetID.Connection = conn;
                    conn.Open();
                    // The amount is turned into text and parsed back with the current culture; a
                    // NULL Amount gives an empty string, which fails to parse, so 0 is returned.
                    amount = Convert.ToDecimal(cmdGetID.ExecuteScalar().ToString());

                    return amount;
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** CustomSettingHelper - GetApplyTenderAmountbyTransId FAILURE ****");
            }

            return amount;
        }

        /// <summary>
        /// Returns the card number stored on the first matching tender entry, or an empty string
        /// when none matches or the query fails.
        /// </summary>
        public string GetGiftCardNumberbyTransId(int transNum, string tender)
        {
            string giftCardNumber = string.Empty;
            try
            {
                using (SqlConnection conn = new SqlConnection(_configurationHelper.DATABASE_CONNECTION_STR))
                {
                    SqlCommand cmdGetID = new SqlCommand
                    {
                        CommandText = "SELECT CreditCardNumber FROM TenderEntry where TransactionNumber =@TransactionNumber AND Description=@Description"
                    };
                    cmdGetID.Parameters.Add("@TransactionNumber", System.Data.SqlDbType.Int).Value = transNum;
                    cmdGetID.Parameters.Add("@Description", System.Data.SqlDbType.NVarChar).Value = tender;
                    cmdGetID.Connection = conn;
                    conn.Open();
                    giftCardNumber = cmdGetID.ExecuteScalar().ToString();

                    return giftCardNumber;
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** CustomSettingHelper - GetGiftCardNumberbyTransId FAILURE ****");
            }

            return giftCardNumber;
        }

        /// <summary>
        /// Inserts the product only when no Item row has the code, whatever kind of item that row
        /// is. It is inserted with ItemType 0, not taxable, and with a marker extended description.
        /// </summary>
        public void CreateShippingChargeItem(string proCode, string proName)
        {
            try
            {
                // A failed lookup also returns 0, so an insert may then be attempted; any error
                // from it is logged by the catch below.
                if (GetShippingChargeItemId(proCode) == 0)
                {
                    string strSql = "INSERT INTO Item (Description, ItemLookupCode,ExtendedDescription,ItemType,Taxable) VALUES (@Description,@ItemLookupCode,@ExtendedDescription,@ItemType,@Taxable)";

                    using (SqlConnection conn = new SqlConnection(_configurationHelper.DATABASE_CONNECTION_STR))
                    {
                        conn.Open();
                        SqlCommand cmd = new SqlCommand(strSql, conn);
                        cmd.Parameters.AddWithValue("@Description", proName);
                        cmd.Parameters.AddWithValue("@ItemLookupCode", proCode);
                        cmd.Parameters.AddWithValue("@ExtendedDescription", "lorlaVelShippingProduct");
                        cmd.Parameters.AddWithValue("@ItemType", 0);
                        cmd.Parameters.AddWithValue("@Taxable", 0);
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** CustomSettingHelper - CreateShippingChargeItem FAILURE ****");
            }
        }

        /// <summary>
        /// Looks up any Item by lookup code, not only shipping products, and returns 0 when none
        /// matches or the query fails.
        /// </summary>
        public int GetShippingChargeItemId(string proCode)
        {
            int itemId = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(_configurationHelper.DATABASE_CONNECTION_STR))
                {
                    SqlCommand cmdGetID = new SqlCommand
                    {
                        CommandText = "SELECT ID FROM Item where ItemLookupCode =@ItemLookupCode"
                    };
                    cmdGetID.Parameters.Add("@ItemLookupCode", System.Data.SqlDbType.VarChar).Value = proCode;
                    cmdGetID.Connection = conn;
                    conn.Open();
                    // Only the first matching row's ID is used; a missing row throws on the null
                    // scalar and ends up as 0.
                    itemId = int.Parse(cmdGetID.ExecuteScalar().ToString());

                    return itemId;
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** CustomSettingHelper - CreateShippingChargeItem FAILURE ****");
            }

            return itemId;
        }
    }
}
