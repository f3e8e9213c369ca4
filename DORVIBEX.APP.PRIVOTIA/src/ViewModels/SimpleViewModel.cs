using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels
{
    /// <summary>
    /// Change notification only, for view models that need no page, data store or busy state.
    /// </summary>
    public class SimpleViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "")
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }
    }
}
