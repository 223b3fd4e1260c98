/*
 * Wraps a list of e-gift cards; the list starts null.
 */
using System.Collections.Generic;

namespace lorlaVel.Entities
{
    public class EGiftCardLineOptions
    {
        public IList<EGiftCard> GiftCards { get; set; }
    }
}
