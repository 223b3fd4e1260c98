/*
 * Plain data holder for a text message's body, brand text and opt-out text.
 */
namespace lorlaVel.Entities.Engagement
{
    public class TextMessageContent: ITextMessageContent
    {
        public string TextContent { get; set; }

        public string TextBrand { get; set; }

        public string TextOptOut { get; set; }
    }
}
