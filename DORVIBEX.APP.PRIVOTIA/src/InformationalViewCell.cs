using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA
{
    /// <summary>
    /// Read-only row for an InformationOnly e-visit question: it shows the text and asks nothing.
    /// </summary>
    public class InformationalViewCell : ViewCell
    {
        public InformationalViewCell()
        {
            var heading = new Label { FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), FontAttributes = FontAttributes.Bold, TextColor = Color.FromHex("#333333") };
            heading.SetBinding(Label.TextProperty, "GeneralLabel");
            var label = new Label { FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), TextColor = Color.FromHex("#333333") };
            label.SetBinding(Label.TextProperty, "QuestionLabel");
            View = new StackLayout { Padding = new Thickness(10, 20, 10, 5), Children = { heading, label } };
        }
    }
}
