/*
 * Lists club payment choices, with Undefined as the zero default value.
 */
namespace lorlaVel.Entities.Clubs
{
    public enum ClubPaymentOptions
    {
        Undefined = 0,
        SinglePayment = 1,
        PerShipment = 2
    }
}
