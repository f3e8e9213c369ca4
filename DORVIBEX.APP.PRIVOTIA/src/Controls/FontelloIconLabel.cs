/*
 * Label preset to the "fontello" font family, with its text falling back to FontelloIcon.NA when
 * no icon string is given. A call with no arguments resolves to the parameterless constructor.
 */
namespace DORVIBEX.APP.PRIVOTIA.Controls
{
    public class FontelloIconLabel : Xamarin.Forms.Label
    {
        public const string Typeface = "fontello";
        public FontelloIconLabel()
        {
            this.FontFamily = Typeface;
            this.Text = FontelloIcon.NA;
        }

        public FontelloIconLabel(string foIcon = null)
        {
            this.FontFamily = Typeface;
            this.Text = foIcon  ?? FontelloIcon.NA;
        }
    }

}
