/*
 * Wraps one Provider for a detail view. Each property besides Provider is a read-only pass-through
 * to the matching Provider member, and the subtitle is set to the provider's full name. The
 * pass-throughs raise no change notifications, so replacing Provider after construction does not
 * refresh bound views.
 */
using System;
using DORVIBEX.APP.PRIVOTIA.Models;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels
{
    public class ProvidersItemViewModel : BaseViewModel
    {
        #region properties

        /// <summary>
        /// Every getter dereferences this without a null check. The constructor already reads
        /// providersItem.FullName, so a null provider fails at construction.
        /// </summary>
        public Provider Provider { get; set; }

        #endregion

        public String FullName
        {
            get
            {
                return Provider.FullName;
            }
        }
        public ImageSource PhotoImage
        {
            get
            {
                return Provider.PhotoImage;
            }
        }

        public string Degree
        {
            get
            {
                return Provider.Degree;
            }
        }
        public string Specialty
        {
            get
            {
                return Provider.Specialty;
            }
        }
        public string ClinicLocation
        {
            get
            {
                return Provider.ClinicLocation;
            }
        }
        public string City
        {
            get
            {
                return Provider.City;
            }
        }

        public string State
        {
            get
            {
                return Provider.State;
            }
        }

        public string Hours
        {
            get
            {
                return Provider.Hours;
            }
        }
        public string Phone
        {
            get
            {
                return Provider.Phone;
            }
        }

        public string Position
        {
            get
            {
                return Provider.Position;
            }
        }

        public string Membership
        {
            get
            {
                return Provider.Membership;
            }
        }
        public string BoardCertification
        {
            get
            {
                return Provider.BoardCertification;
            }
        }

        public string MedicalSchool
        {
            get
            {
                return Provider.MedicalSchool;
            }
        }

        public string Residency
        {
            get
            {
                return Provider.Residency;
            }
        }

        /// <summary>
        /// The only guarded pass-through: a provider with no Language gives an empty string instead
        /// of throwing.
        /// </summary>
        public string LanguageName
        {
            get
            {
                if (Provider.Language == null) return string.Empty;
                else return Provider.Language.Name;
            }
        }

        #region Ctor

        public ProvidersItemViewModel(Provider providersItem, Page page)
            : base(page)
        {
            Title = "RENMENO Provider";
            Provider = providersItem;
            Subtitle = providersItem.FullName;
        }

        #endregion
    }
}
