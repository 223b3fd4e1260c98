/*
 * Text is fixed at 0; HTML through Binary follow as 1 to 4.
 */
namespace lorlaVel.Connectors
{
    public enum LogMessageFormat
    {
        Text = 0, 
        HTML, 
        XML, 
        Json,
        Binary
    }
}
