/*
 * Builds a tappable dashboard tile from a DashboardItem: a colored box, a centered font icon and a
 * caption stacked in a RelativeLayout. A tap raises Tapped with the item's NavigateType, so
 * listeners get a navigation target rather than the item itself. Centering depends on each child's
 * measured width, so every child's SizeChanged forces the layout to run again.
 */
using System;

using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.Helpers;

namespace DORVIBEX.APP.PRIVOTIA.Controls
{
    public class DashboardWidgetView : ContentView
    {
        public event EventHandler<Helpers.WidgetTappedEventArgs> Tapped;

        public DashboardWidgetView(DashboardItem item)
        {

            var layout = new RelativeLayout();


            var tapGesture = new TapGestureRecognizer();
            tapGesture.NumberOfTapsRequired = 1;

            // The event args carry item.NavigateType, captured from the constructor argument.
            tapGesture.Tapped += (s, e) =>
            {
                if (Tapped != null)
                {
                    Tapped?.Invoke(this, new Helpers.WidgetTappedEventArgs(item.NavigateType));
                }
            };

            // Spaces are stripped from the caption to form the automation id, e.g. "My Visits"
            // becomes "MyVisitsBtn".
            var backgroundImage = new BoxView
            {
                AutomationId = item.Text.Replace(" ", "") + "Btn",
                BackgroundColor = item.BackgroundColor,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            // The box is 90% of the parent's width and 120 high at y 15, centered by its own
            // width. With a parent 400 wide it is 360 wide at x = 200 - 180 = 20.
            layout.Children.Add(backgroundImage,
                Constraint.RelativeToParent((parent) =>
                {
                    return parent.Width / 2 - backgroundImage.Width / 2;
                }),
                Constraint.Constant(15),
                Constraint.RelativeToParent((parent) =>
                {
                    return parent.Width * 0.90;
                }),
                Constraint.Constant(120)
            );

            // Until the box is measured its Width is not final, so the centered x is wrong;
            // forcing layout on each size change recomputes it.
            backgroundImage.SizeChanged += (sender, e) =>
            {
                layout.ForceLayout();
            };

            var fontIcon = new FontelloIconLabel(item.FontIcon)
            {
                TextColor = item.FontIconColor,
                FontSize = item.FontIconSize
            };

            // Only x and y are set, so the icon keeps its natural size, 15 below the top of the
            // box.
            layout.Children.Add(fontIcon,
                Constraint.RelativeToParent((parent) =>
                {
                    return parent.Width / 2 - fontIcon.Width / 2;
                }),
                Constraint.Constant(30)
            );

            fontIcon.SizeChanged += (sender, e) =>
            {
                layout.ForceLayout();
            };

            var label = new Label
            {
                Text = item.Text,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = item.TextColor,
                FontSize = item.TextSize,
                FontAttributes = FontAttributes.Bold,
                FontFamily = Device.OnPlatform<string>("AvenirNextCondensed-Bold", "sans-serif-condensed", null),
                InputTransparent = true,
                LineBreakMode = LineBreakMode.WordWrap,
            };

            // The caption spans the full parent width, 40 high at y 100, so it overlaps the lower
            // part of the box (y 15 to 135). InputTransparent on the label lets taps on it reach
            // the views beneath.
            layout.Children.Add(label,
                Constraint.Constant(0),
                Constraint.Constant(100),
                Constraint.RelativeToParent((parent) =>
                {
                    return parent.Width;
                }),
                Constraint.Constant(40)
            );

            label.SizeChanged += (sender, e) =>
            {
                layout.ForceLayout();
            };

       
            // On iOS the whole layout takes the tap; on other platforms only the box does, so taps
            // on the icon outside the box are not caught there.
            if (Device.OS == TargetPlatform.iOS)
            {
                layout.GestureRecognizers.Add(tapGesture);
            }
            else
            {
                backgroundImage.GestureRecognizers.Add(tapGesture);
            }

           

            Content = layout;
        }
    }
}
