/*
 * Turns id/name pairs into SelectItem rows for a selection page titled "Select {itemType}",
 * copying each key into Id and each value into Title. Every row gets the same icon: a map marker
 * when itemType is exactly "Location", otherwise an empty circle.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DORVIBEX.APP.PRIVOTIA.Controls;
using DORVIBEX.APP.PRIVOTIA.Models;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels
{
    public class SelectItemViewModel : BaseViewModel
    {
        public ObservableCollection<SelectItem> Items { get; set; }

        public SelectItemViewModel(IEnumerable<KeyValuePair<int, string>> items, string itemType, Page page)
            : base(page)
        {
            Title = $"Select {itemType}";
            // Field initializers run before this constructor body, so icon already holds
            // CircleEmpty and is only overwritten for "Location". The comparison is
            // case-sensitive, so "location" keeps the circle.
            if (itemType == "Location")
            {
                icon = FontelloIcon.MapMarker;
            }
            Items = new ObservableCollection<SelectItem>();
            // Rows keep the input order and have empty descriptions. An empty input gives an empty
            // list.
            foreach (var item in items)
                Items.Add(new SelectItem() { Id = item.Key, Title = item.Value, Description = string.Empty, VectorIcon = icon });
        }

        private string icon = DORVIBEX.APP.PRIVOTIA.Controls.FontelloIcon.CircleEmpty;
        private string vectorIcon = DORVIBEX.APP.PRIVOTIA.Controls.FontelloIcon.CircleEmpty;
        public string VectorIcon
        {
            get { return vectorIcon; }
            set { SetProperty(ref vectorIcon, value); }
        }

    }
}
