/*
 * Bit flags for billing periods; each value is a power of two, so Monthly|Quarterly equals 3.
 */
using System;

namespace lorlaVel.Entities.Clubs
{
    [Flags]
    public enum MemberBillingFrequency
    {
        Undefined = 0,
        Monthly = 1,
        Quarterly = 2,
        Annually = 4,
        Weekly = 8,
        EveryOtherWeek = 16,
        EveryOtherMonth = 32,
        SemiAnnually = 64
    }
}
