/*
 * A flag set where All, at 255, includes the Parameters bit 1.
 */
using System;

namespace lorlaVel.Reporting
{
    [Flags]
    public enum CustomizationOptions
    {
        None = 0,
        Parameters = 1,
        All = 255
    }
}
