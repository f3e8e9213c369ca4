/*
 * Shows a list of question options as a modal page. Picking a row stores it in SelectedOption,
 * broadcasts its id through MessagingCenter under "EVSelectedItemId" with this page as sender, and
 * then closes the modal. Listeners must subscribe with that sender type and message name to
 * receive the choice.
 */
using System;
using System.Collections.Generic;
using DORVIBEX.APP.PRIVOTIA.Controls;
using DORVIBEX.APP.PRIVOTIA.Services;
using DORVIBEX.APP.PRIVOTIA.Resources;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Models;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
    public class EVSelectItemPage : ContentPage
    {
        public List<QuestionOption> QuestionOptions { get; set; }
        public QuestionOption SelectedOption { get; set; }




        public EVSelectItemPage(List<QuestionOption> items)
        {
            NavigationPage.SetBackButtonTitle(this, "");
            NavigationPage.SetHasNavigationBar(this, true);


            QuestionOptions = items;

            // Build the page.
            var listView = new ListView
            {
                ItemsSource = QuestionOptions,
                ItemTemplate = new DataTemplate(typeof(TextCell))
            };

            // Each row's text binds to a property named option on its item, so that name must
            // match the item type.
            listView.ItemTemplate.SetBinding(TextCell.TextProperty, "option");

            // inherits listview background color if left unset
            listView.ItemTemplate.SetValue(TextCell.TextColorProperty, Color.Black);



            listView.ItemSelected += async (sender, e) =>
            {
                // Clearing the selection at the end raises ItemSelected again, and this guard
                // stops that second call from sending anything.
                if (listView.SelectedItem == null)
                    return; // don't do anything if we just de-selected the row

                SelectedOption = listView.SelectedItem as QuestionOption;


                MessagingCenter.Send<EVSelectItemPage, int>(this, "EVSelectedItemId", SelectedOption.id);

                await Navigation.PopModalAsync();

                // Clearing the selection means the same row can be picked again later.
                listView.SelectedItem = null; // de-select the row
            };


            // Build the page.
            this.Padding = new Thickness(10, Device.OnPlatform(20, 0, 0), 10, 5);

            this.Content = new StackLayout
            {
                BackgroundColor = Color.White,

                Children =
                {listView}
            };
        }


        protected override async void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
