/*
 * Holds an email's subject along with its HTML, text and JSON body forms.
 */
namespace lorlaVel.Entities.Engagement
{
	public interface IEmailMessageContent
	{
		string Subject { get; set; }
		string HtmlContent { get; set; }
		string EmailJson {get; set;}
        string TextContent { get; set; }
    }
}
