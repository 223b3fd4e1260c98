/*
 * Recipient and giver details for an e-gift, with a message, image URL and optional requested
 * delivery time; holds values only.
 */
using System;

namespace lorlaVel.Entities.Loyalty
{
    /// <summary>
    /// Never Persisted
    /// </summary>
    public class EGift
    {
        /// <summary>
        /// Nullable, so a recipient can be given only by name, email or phone, with no customer
        /// Uid.
        /// </summary>
        public Guid? CustomerUid { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string MobilePhone { get; set; }

        public string GiftMessage { get; set; }
        public string GiverFirstName { get; set; }
        public string GiverLastName { get; set; }
        public string GiverEmail { get; set; }
        public string ImageUrl { get; set; }
        public DateTime? DeliveryRequested { get; set; }
    }
}
