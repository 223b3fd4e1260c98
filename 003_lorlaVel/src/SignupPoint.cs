/*
 * Undefined is 0, and every other member is a distinct power of two from 1 to 16384, so each
 * occupies its own bit.
 */
using System;

// ReSharper disable once CheckNamespace
namespace lorlaVel
{
    public enum SignupPoint
    {
        Undefined = 0,
        Other = 1,
        Console = 2, 
        WebSite = 4,
        Kiosk = 8,
        Handheld = 16,
        POS = 32,
        Import = 64, 
        Fax = 128,
        Event = 256, 
        Email = 512, 
        Tour = 1024, 
        Restaurant = 2048,
        Phone = 4096,
        Mobile = 8192,
        SocialNetwork = 16384
    }
}
