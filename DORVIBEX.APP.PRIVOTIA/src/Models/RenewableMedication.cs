/*
 * Holds one medication item read from JSON, plus selection state and a row color that exist only
 * for the screen and are never serialized. The color is derived from the selection and renewal
 * flags, and only BackgroundColor and IsSelected raise change notifications.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    public class RenewableMedication : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// With these defaults (not renewable, not selected), BackgroundColor starts as grey.
        /// </summary>
        public RenewableMedication()
        {
            Id = 0;
            MedicationTypeName = string.Empty;
            IsRenewable = false;
            IsSelected = false;
        }

        /// <summary>
        /// The JSON key itemId maps to Id.
        /// </summary>
        [JsonProperty(PropertyName = "itemId")]
        public long Id { get; set; }

        [JsonProperty(PropertyName = "medicationTypeName")]
        public string MedicationTypeName { get; set; }

        [JsonProperty(PropertyName = "isRenewable")]
        public bool IsRenewable { get; set; }

        /// <summary>
        /// Kept even while unselected, and shown only once IsSelected becomes true.
        /// </summary>
        private Color backgroundColor;
        [JsonIgnore]
        public Color BackgroundColor
        {
            get
            {
                // Example: an unselected renewable item shows white and an unselected
                // non-renewable one shows #CCCCCC, whatever color was set.
                if (IsSelected)
                    return this.backgroundColor;
                if (IsRenewable)
                    return Color.White;
                return Color.FromHex("#CCCCCC");
            }
            set
            {
                this.backgroundColor = value;
                OnPropertyChanged("BackgroundColor");
            }
        }

        private bool isSelected;
        [JsonIgnore]
        public bool IsSelected { 
            get {
                return isSelected;
            }
            set {
                // Notifies only on a real change, so setting the same value twice raises one
                // event.
                if (isSelected != value)
                {
                    isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }
    }
}
