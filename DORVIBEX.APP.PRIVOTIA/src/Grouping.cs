/*
 * Pairs a key with an observable list of items, so one group holds its label and its members
 * together.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA
{
    public class Grouping<K, T> : ObservableCollection<T>
    {
        public K Key { get; private set; }
        public Grouping(K key, IEnumerable<T> items)
        {
            this.Key = key;
            // Filling Items directly raises no change events while the group is built.
            foreach (var item in items)
                this.Items.Add(item);
        }
    }
}
