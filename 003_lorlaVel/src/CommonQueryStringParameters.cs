/*
 * Twenty-six names with no explicit values, numbered 0 to 25 in declaration order. Inserting or
 * reordering members shifts every later value. Each member's exact name, casing included, is what
 * ToString or nameof yields.
 */
namespace lorlaVel
{
    /// <summary>
    /// Common query string parameters.
    /// </summary>
    public enum CommonQueryStringParameters
    {
        bL_sk,
        bL_et,
        bL_rurl,
        bL_ct,
        bL_pk,
        bL_ec,
        bL_em,
        bL_sm,
        bL_mt,
        bL_loginDomain,
        bL_edition,
        bL_productCode,
        bL_partner,
        bL_partner2,
        bL_customDomainUrl,
        bL_customGridUrl,
        bL_customLoyaltyEngineUrl,
        bL_cartUid,
        bL_cartExternalId,
        bL_cartSourceExternalId,
        bL_snippetArgs,
        bL_section,
        bL_cashierCode,
        bL_snippetCode,
        bL_deviceCode,
        bL_storeCode
    }
}
