/*
 * List cell showing a font icon beside a name in a padded horizontal stack with dark gray text.
 * Icon text, icon size and name come from bindings to VectorIcon, IconSizeAsFontSize and Name on
 * the cell's binding context.
 */
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Controls
{
    public class MenuViewCell : ViewCell
    {
        public MenuViewCell()
        {
            var grid = new StackLayout();
            var fontIcon = new FontelloIconLabel();
            var label = new Label();
            // The icon's text and size both come from the bound item, replacing the default NA
            // glyph.
            fontIcon.SetBinding(Label.TextProperty, "VectorIcon");
            fontIcon.SetBinding(Label.FontSizeProperty, "IconSizeAsFontSize");
            label.SetBinding(Label.TextProperty, "Name");

            grid.Orientation = StackOrientation.Horizontal;
            grid.VerticalOptions = LayoutOptions.Center;
            grid.Padding = new Thickness(10);
            grid.Spacing = 10;
            fontIcon.TextColor = Color.FromHex("#333333");
            label.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
            label.TextColor = Color.FromHex("#333333");
            label.LineBreakMode = LineBreakMode.NoWrap;

            grid.Children.Add(fontIcon);
            grid.Children.Add(label);
            View = grid;
            // AutomationId takes label.Text as it is during construction, before any binding
            // context, and later binding updates don't change it.
            AutomationId = label.Text;
        }
    }
}
