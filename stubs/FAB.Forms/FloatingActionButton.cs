// Stand-in for FAB.Forms' FloatingActionButton (the FAB.Forms package): a round button holding the
// members AppointmentsPage.xaml sets; the phone taps it through SendClicked.
using System;
using Xamarin.Forms;

namespace FAB.Forms
{
    public enum FabSize
    {
        Normal,
        Mini
    }

    public class FloatingActionButton : View
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(FloatingActionButton), null);

        public static readonly BindableProperty SizeProperty =
            BindableProperty.Create(nameof(Size), typeof(FabSize), typeof(FloatingActionButton), FabSize.Normal);

        public static readonly BindableProperty NormalColorProperty =
            BindableProperty.Create(nameof(NormalColor), typeof(Color), typeof(FloatingActionButton), Color.Default);

        public ImageSource Source
        {
            get { return (ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public FabSize Size
        {
            get { return (FabSize)GetValue(SizeProperty); }
            set { SetValue(SizeProperty, value); }
        }

        public Color NormalColor
        {
            get { return (Color)GetValue(NormalColorProperty); }
            set { SetValue(NormalColorProperty, value); }
        }

        public event EventHandler Clicked;

        /// <summary>What a tap on the button does.</summary>
        public void SendClicked()
        {
            if (IsEnabled)
                Clicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
