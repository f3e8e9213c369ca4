/*
 * Builds the list cell this page uses, a blue row with an icon and a bold label bound to "Key",
 * and clears the list's selection as soon as an item is picked. GroupHeaderTemplateLoader supplies
 * these cells by calling CreateMedicationCell on the page held in its root field.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;

using DORVIBEX.APP.PRIVOTIA.Services;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.Controls;

using Xamarin.Forms;

using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Plugin.DeviceInfo;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{		
	public partial class MedicationPage : ContentPage
	{	
        void OnListViewItemSelectedChanged(object sender, SelectedItemChangedEventArgs e)
        {
            // If clearing the selection below raises this handler again, this check ends that
            // second call at once.
            if (MedicationsList.SelectedItem == null)
                return;

            MedicationsList.SelectedItem = null;
        }

        ViewCell CreateMedicationCell()
        {
            var icon = new FontelloIconLabel
            {
                Text = FontelloIcon.Medication,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(FontelloIconLabel)),
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center
            };

            var name = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = Color.White,
                LineBreakMode = LineBreakMode.WordWrap,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center
            };
            // The text follows the Key property of whatever object becomes the cell's binding
            // context; if that object has no such property, the label stays empty.
            name.SetBinding(Label.TextProperty, "Key");

            var row = new StackLayout
            {
                Padding = new Thickness(20, 10, 20, 10),
                Spacing = 25,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.FromRgb(47, 112, 187)
            };
            row.Children.Add(icon);
            row.Children.Add(name);

            // The outer layout's 10-unit top padding leaves a gap above each blue row, so
            // consecutive cells don't touch.
            var container = new StackLayout
            {
                Padding = new Thickness(0, 10, 0, 0),
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center
            };
            container.Children.Add(row);

            return new ViewCell { View = container };
        }

        private sealed class GroupHeaderTemplateLoader
        {
            /// <summary>
            /// This must be set to the owning page before LoadDataTemplate runs, or that call fails
            /// on a null reference.
            /// </summary>
            internal MedicationPage root;

            internal object LoadDataTemplate()
            {
                // Each call builds a fresh cell, so no view instance is shared between rows.
                return root.CreateMedicationCell();
            }
        }
    }
}
