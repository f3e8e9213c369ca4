/*
 * Wraps one Content string, which starts empty rather than null.
 */
namespace DORVIBEX.APP.PRIVOTIA.Models
{
    public class HtmlContent
    {
        public HtmlContent()
        {
            Content = string.Empty;
        }
        public string Content { get; set; }

    }
}
