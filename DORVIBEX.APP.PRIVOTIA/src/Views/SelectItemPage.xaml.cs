/*
 * Shows a modal list of items through a SelectItemViewModel, and sends the chosen item's Id over
 * MessagingCenter under "SelectedItemId" before closing itself. Each selection is cleared
 * afterwards so the same row can be picked again.
 */
using System.Collections.Generic;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.ViewModels;

using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Views
{
    public partial class SelectItemPage : ContentPage, ISelectItemPage
    {
        private readonly string pageName;

        private SelectItemViewModel viewModel;

        public SelectItemPage(IEnumerable<KeyValuePair<int, string>> items, string itemType)
        {
            pageName = "SelectItemPage";
            InitializeComponent();

            AutomationId = pageName;

            NavigationPage.SetBackButtonTitle(this, "");
            NavigationPage.SetHasNavigationBar(this, true);

            // The page hands itself to the view model and keeps the reference so OnAppearing can
            // check the item count.
            BindingContext = viewModel = new SelectItemViewModel(items, itemType, this);

            ItemsList.ItemSelected += async (sender, e) =>
            {
                // Setting SelectedItem to null below raises ItemSelected again, and this check
                // ends that second call.
                if (ItemsList.SelectedItem == null) return;
                var record = ItemsList.SelectedItem as SelectItem;
                if (record != null)
                {
                    MessagingCenter.Send<ISelectItemPage, int>(this, "SelectedItemId", record.Id);
                    await this.Navigation.PopModalAsync();
                }

                ItemsList.SelectedItem = null;
            };
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // With nothing to choose, the modal closes at once and no id is sent.
            if (viewModel.Items.Count == 0)
            {
                await Navigation.PopModalAsync();
            }
        }
    }
}
