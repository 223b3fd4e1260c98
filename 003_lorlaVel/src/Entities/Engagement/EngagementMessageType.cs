/*
 * Lists message channels; numbering starts at one, so zero names no member.
 */
namespace lorlaVel.Entities.Engagement
{
    public enum EngagementMessageType
    {
        Dashboard = 1,
        Email = 2,
        Text = 3,
        PushNotification = 4
    }
}
