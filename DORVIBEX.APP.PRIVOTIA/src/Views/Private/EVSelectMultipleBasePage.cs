using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
    /// <summary>
    /// Sender type of "EVSelectMultipleBasePageDisappeared".
    /// </summary>
    public interface IEVSelectMultipleBasePage
    {
    }

    /// <summary>
    /// Lists options with a switch each, so several can be chosen; EVSelectItemPage is the
    /// single-choice sibling. Each option is shown by its "option" member. When the page goes
    /// away it tells its opener, which then reads GetSelection().
    /// </summary>
    public class EVSelectMultipleBasePage<T> : ContentPage, IEVSelectMultipleBasePage
    {
        public class SelectableItem
        {
            public T Item { get; set; }
            public bool IsSelected { get; set; }
        }

        private readonly List<SelectableItem> items;

        public EVSelectMultipleBasePage(List<T> items)
        {
            NavigationPage.SetBackButtonTitle(this, "");
            this.items = items.Select(i => new SelectableItem { Item = i }).ToList();

            var listView = new ListView
            {
                ItemsSource = this.items,
                ItemTemplate = new DataTemplate(typeof(SwitchCell))
            };
            listView.ItemTemplate.SetBinding(SwitchCell.TextProperty, "Item.option");
            listView.ItemTemplate.SetBinding(SwitchCell.OnProperty, "IsSelected");
            listView.ItemSelected += (sender, e) => listView.SelectedItem = null;

            Padding = new Thickness(10, Device.OnPlatform(20, 0, 0), 10, 5);
            Content = new StackLayout { BackgroundColor = Color.White, Children = { listView } };
        }

        public List<T> GetSelection()
        {
            return items.Where(i => i.IsSelected).Select(i => i.Item).ToList();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Send<IEVSelectMultipleBasePage>(this, "EVSelectMultipleBasePageDisappeared");
        }
    }
}
