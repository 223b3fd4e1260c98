/*
 * Bit flags for gift card transaction kinds, each a distinct power of two, so Authorize|Capture is
 * 6; no member is zero.
 */
using System;

namespace lorlaVel.Entities.Loyalty
{
    [Flags]
    public enum GiftCardTransactionType
    {
        Provision = 1,
        Authorize = 2,
        Capture = 4,
        Redeem = 8,
        Credit = 16,
        Refund = 32,
        Debit = 64,
        AuthVoid = 128,
        Disable = 256,
        Enable = 512,
        Accrual = 1024,
        Register = 2048,
        Unregister = 4096,
        Expiration = 8192,
        ManualAdjustment = 16384
    }
}
