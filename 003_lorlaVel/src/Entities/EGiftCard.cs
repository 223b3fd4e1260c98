/*
 * Describes one e-gift card to send: sender and recipient names and emails, image, amount, send
 * date and message.
 */
namespace lorlaVel.Entities
{
    public class EGiftCard
    {
        public string SenderName { get; set; }
        public string SenderEmail { get; set; }
        public string RecipientName { get; set; }
        public string RecipientEmail { get; set; }
        public string ImageUrl { get; set; }
        public decimal Amount { get; set; }
        public Date SendDate { get; set; }
        public string Message { get; set; }
    }
}
