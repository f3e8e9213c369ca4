// Stand-in for Android.Net.Uri (Mono.Android): a URI as Android parses it.
namespace Android.Net
{
    public class Uri
    {
        readonly string _text;
        readonly System.Uri _parsed;

        Uri(string text)
        {
            _text = text;
            // Throws on a relative or malformed string, while Android's Uri.parse accepts any
            // string without checking it.
            _parsed = new System.Uri(text);
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public string Authority => _parsed.Authority;

        public string LastPathSegment
        {
            get
            {
                var segments = _parsed.AbsolutePath.Split(new[] { '/' }, System.StringSplitOptions.RemoveEmptyEntries);
                return segments.Length == 0 ? null : System.Uri.UnescapeDataString(segments[segments.Length - 1]);
            }
        }

        public override string ToString() => _text;
    }
}
