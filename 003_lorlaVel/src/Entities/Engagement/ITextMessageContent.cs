/*
 * Holds a text message's body, brand and opt-out strings.
 */
namespace lorlaVel.Entities.Engagement
{
	public interface ITextMessageContent
	{
		string TextContent { get; set; }
		string TextBrand { get; set; }
		string TextOptOut { get; set; }
	}
}
