/*
 * Chooses between two cell templates for each e-visit message by its ProviderComment flag.
 * OutgoingViewCell builds its layout in code and binds the message's CommentTxt and Date.
 */
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA
{
    /// <summary>
    /// Shows the provider's messages of an e-visit thread in IncomingViewCell and the patient's own
    /// in OutgoingViewCell.
    /// </summary>
    public class EVisitDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Both templates are built once and returned for every item, so the list only ever sees
        /// these two instances.
        /// </summary>
        private readonly DataTemplate incomingTemplate = new DataTemplate(typeof(IncomingViewCell));
        private readonly DataTemplate outgoingTemplate = new DataTemplate(typeof(OutgoingViewCell));

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var message = item as EvisitTextViewModel;
            // An item that is null or not an EvisitTextViewModel falls through to the outgoing
            // template.
            return message != null && message.ProviderComment ? incomingTemplate : outgoingTemplate;
        }
    }

    /// <summary>
    /// A message the patient wrote, right-aligned on its own colour.
    /// </summary>
    public class OutgoingViewCell : ViewCell
    {
        public OutgoingViewCell()
        {
            var from = new Label { Text = "You", FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)), TextColor = Color.Gray, HorizontalOptions = LayoutOptions.End };
            var comment = new Label { TextColor = Color.White, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)) };
            comment.SetBinding(Label.TextProperty, "CommentTxt");
            var date = new Label { FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)), TextColor = Color.Gray, HorizontalOptions = LayoutOptions.End };
            // Formats the date as a two-digit month and day and a four-digit year, then a 12-hour
            // time with AM or PM.
            date.SetBinding(Label.TextProperty, new Binding("Date", stringFormat: "{0:MM/dd/yyyy hh:mm tt}"));
            // The 50-unit left padding, against 5 on the other sides, pushes the bubble towards
            // the right edge.
            View = new StackLayout
            {
                Padding = new Thickness(50, 5, 5, 5),
                Children = { from, new Frame { BackgroundColor = Color.FromHex("#9C27B0"), Padding = 10, Content = comment }, date }
            };
        }
    }
}
