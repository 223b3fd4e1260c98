/*
 * Property bag behind IEmailMessageContent: a subject plus HTML, plain text and JSON forms of one
 * email.
 */
using lorlaVel.Entities.Engagement;

namespace lorlaVel.Entities.Engagement
{
	public class EmailMessageContent : IEmailMessageContent
	{
		public string Subject { get; set; }
		public string HtmlContent { get; set; }
		public string EmailJson { get; set; }
		public string TextContent { get; set; }
	}
}
