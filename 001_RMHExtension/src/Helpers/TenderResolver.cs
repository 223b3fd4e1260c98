using RMHExtension.Provider;
using System;

namespace RMHExtension.Helpers
{
    /// <summary>
    /// Resolves which RMH tender is a lorlaVel tender.
    ///
    /// A tender matches when its code equals the configured code, or the legacy
    /// literal ("BLOYALLTC" / "BLOYALGCTC"). Comparisons are case-insensitive and
    /// whitespace-trimmed.
    /// </summary>
    public static class TenderResolver
    {
        /// <summary>True when the given RMH tender code is the lorlaVel gift card tender.</summary>
        public static bool IsGiftCardTender(string rmhTenderCode)
        {
            return Matches(rmhTenderCode,
                          ConfigurationHelper.Instance.GIFTCARDTENDERCODE,
                          "BLOYALGCTC");
        }

        /// <summary>True when the given RMH tender code is the lorlaVel loyalty tender.</summary>
        public static bool IsLoyaltyTender(string rmhTenderCode)
        {
            return Matches(rmhTenderCode,
                          ConfigurationHelper.Instance.TENDERCODE,
                          "BLOYALLTC");
        }

        /// <summary>True when the given RMH tender code is either lorlaVel tender.</summary>
        public static bool IsLorlaVelTender(string rmhTenderCode)
        {
            return IsGiftCardTender(rmhTenderCode) || IsLoyaltyTender(rmhTenderCode);
        }

        /// <summary>
        /// True when the given RMH tender code matches the configured code or the legacy literal.
        /// </summary>
        private static bool Matches(string rmhTenderCode, string configuredCode, string legacyCode)
        {
            // A blank code never matches, even when the configured code is also blank.
            if (string.IsNullOrWhiteSpace(rmhTenderCode))
                return false;

            if (!string.IsNullOrWhiteSpace(configuredCode) &&
                configuredCode.Trim().Equals(rmhTenderCode.Trim(), StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            // The legacy literal still matches after a different code has been configured, so
            // tenders created earlier keep working.
            return legacyCode.Equals(rmhTenderCode.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The lorlaVel tender code to send in a lorlaVel request: the configured gift card
        /// code for a gift card, otherwise the configured loyalty code.
        /// </summary>
        public static string CodeToSend(string rmhTenderCode, bool isGiftCard = false)
        {
            // The tender code passed in is not used; only the flag picks which configured code is
            // returned.
            return isGiftCard
                ? ConfigurationHelper.Instance.GIFTCARDTENDERCODE
                : ConfigurationHelper.Instance.TENDERCODE;
        }

        /// <summary>
        /// Detects a tender named "lorlaVel Gift Card" or "lorlaVel Loyalty" being pressed
        /// whose code is not a lorlaVel tender, logs it and tells the cashier.
        /// </summary>
        public static bool WarnIfSupersededTender(string rmhTenderCode, string tenderDescription)
        {
            // A tender whose code resolves as a loyalty-service tender never warns, whatever its
            // description says.
            if (IsLorlaVelTender(rmhTenderCode))
                return false;

            if (string.IsNullOrWhiteSpace(tenderDescription))
                return false;

            bool giftCard = tenderDescription.Trim().Equals("lorlaVel Gift Card", StringComparison.OrdinalIgnoreCase);
            bool loyalty = tenderDescription.Trim().Equals("lorlaVel Loyalty", StringComparison.OrdinalIgnoreCase);

            if (!giftCard && !loyalty)
                return false;

            string promptText = giftCard ? "Gift Card" : "Loyalty";
            string configuredCode = giftCard
                ? ConfigurationHelper.Instance.GIFTCARDTENDERCODE
                : ConfigurationHelper.Instance.TENDERCODE;

            ReportLogHelper.LogLocal("Superseded lorlaVel tender pressed (" + promptText + "): " +
                                     "RMH tender='" + rmhTenderCode + "', configured='" + configuredCode + "'");

            // This is a modal dialog, so the POS thread that called it blocks until the cashier
            // closes it.
            System.Windows.Forms.MessageBox.Show(
                "The RMH tender you pressed is not the one lorlaVel is configured to use for " + promptText + "." +
                Environment.NewLine + Environment.NewLine +
                "RMH tender pressed          : " + rmhTenderCode + Environment.NewLine +
                "lorlaVel configured tender    : " + configuredCode + Environment.NewLine + Environment.NewLine +
                "To use '" + rmhTenderCode + "' for " + promptText + ", set it as the " + promptText +
                " tender in the lorlaVel Master Settings.",
                "lorlaVel - " + promptText + " tender",
                System.Windows.Forms.MessageBoxButtons.OK,
                System.Windows.Forms.MessageBoxIcon.Information);

            return true;
        }

        /// <summary>
        /// True when a gift card tender code is configured and the configured tender,
        /// or the legacy one, exists in the tender table.
        /// </summary>
        public static bool IsGiftCardTenderAvailable
        {
            // When no code is configured, this returns false without querying the database, and
            // the cache is left as it was.
            get
            {
                if (!ConfigurationHelper.Instance.HasGiftCardTenderCode)
                    return false;

                lock (_sync)
                {
                    Resolve();
                    return _giftCardTenderExists;
                }
            }
        }

        /// <summary>Loyalty counterpart of IsGiftCardTenderAvailable.</summary>
        public static bool IsLoyaltyTenderAvailable
        {
            get
            {
                if (!ConfigurationHelper.Instance.HasLoyaltyTenderCode)
                    return false;

                lock (_sync)
                {
                    Resolve();
                    return _loyaltyTenderExists;
                }
            }
        }

        /// <summary>
        /// Forgets the cached resolution so the next check reads the tender table afresh.
        /// </summary>
        public static void InvalidateCache()
        {
            // Only the flag is cleared. The stored results stay in place until the next Resolve
            // recomputes them under the same lock.
            lock (_sync)
            {
                _resolved = false;
            }
        }

        private static readonly object _sync = new object();
        private static bool _resolved = false;
        private static bool _giftCardTenderExists = false;
        private static bool _loyaltyTenderExists = false;

        /// <summary>
        /// Resolves tender existence once and caches the result until InvalidateCache is called.
        /// </summary>
        private static void Resolve()
        {
            // The lock is held for the whole probe, so concurrent callers wait and then read the
            // finished result instead of querying the database again.
            lock (_sync)
            {
                if (_resolved)
                    return;

                // Set before working so a failure can never cause a re-probe storm.
                _resolved = true;
                _giftCardTenderExists = false;
                _loyaltyTenderExists = false;

                try
                {
                    ConfigurationHelper config = ConfigurationHelper.Instance;

                    // With no connection string, both results stay false and remain cached until
                    // InvalidateCache is called.
                    if (string.IsNullOrWhiteSpace(config.DATABASE_CONNECTION_STR))
                        return;

                    CustomSettingHelper tenders = new CustomSettingHelper();

                    // An unset code is not probed.
                    if (config.HasGiftCardTenderCode)
                    {
                        // GetTenderId reports a missing tender as 0 and catches its own errors, so
                        // a failed query counts as "does not exist" and is not retried before the
                        // next invalidation.
                        _giftCardTenderExists = tenders.GetTenderId(config.GIFTCARDTENDERCODE) != 0
                                              || tenders.GetTenderId("BLOYALGCTC") != 0;
                    }

                    if (config.HasLoyaltyTenderCode)
                    {
                        _loyaltyTenderExists = tenders.GetTenderId(config.TENDERCODE) != 0
                                            || tenders.GetTenderId("BLOYALLTC") != 0;
                    }
                }
                catch (Exception ex)
                {
                    ReportLogHelper.Logger.LogErrorEx(ex, "**** TenderResolver - Resolve FAILURE ****");
                }
            }
        }
    }
}
