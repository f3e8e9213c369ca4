/*
 * Provides a base for Xamarin.Forms view models: bindable title, version, busy, refresh, paging
 * and error state, plus one place that turns request exceptions into user feedback. Every property
 * setter goes through SetProperty, which stores the value and raises PropertyChanged only when the
 * value differs. HandleException picks a branch by the exception's exact runtime type. For three
 * types it parses the exception message as JSON and hands the result to a per-type helper. Each
 * helper shows an alert on the stored page and can pop the main page's navigation stack.
 */
using System.Runtime.CompilerServices;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Plugin.Settings.Abstractions;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Models;
using Humanizer;
using System.ComponentModel;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        #region comment
        /// <summary>
        /// Page given to the constructor; every alert raised by the exception handlers is displayed
        /// on it.
        /// </summary>
        protected Page page;

        /// <summary>
        /// Resolved once in the constructor and exposed read-only through StateService.
        /// </summary>
        private readonly IStateService _stateService;

        public IStateService StateService
        {
            get { return _stateService;}
            private set { }
        }
        #endregion

        #region Managed Properties

        /// <summary>
        /// Name constants match the property names so listeners can compare PropertyChanged names
        /// against them; the error properties pass literal names instead.
        /// </summary>
        public const string TitlePropertyName = "Title";
        string title = string.Empty;

        public const string VersionPropertyName = "Version";
        private string version = string.Empty;

        public const string VersionVisiblePropertyName = "VersionVisible";
        private bool versionVisible = false;

        /// <summary>
        /// Error state, normally set as a group through SetError.
        /// </summary>
        string errTitle = string.Empty;
        string errText = string.Empty;
        bool isError = false;

        public const string SubtitlePropertyName = "Subtitle";
        string subTitle = string.Empty;

        public const string IconPropertyName = "Icon";
        string icon = null;

        public const string IsBusyPropertyName = "IsBusy";
        bool isBusy = false;

        public const string IsNotBusyPropertyName = "IsNotBusy";
        /// <summary>
        /// Starts false and is stored on its own: setting IsBusy does not change it, so a view
        /// bound to both must have both set.
        /// </summary>
        bool isNotBusy = false;

        public const string IsRefreshingPropertyName = "IsRefreshing";
        bool isRefreshing = false;

        public const string CanLoadMorePropertyName = "CanLoadMore";
        /// <summary>
        /// The only flag here that starts true.
        /// </summary>
        bool canLoadMore = true;

        #endregion

        public string Version
        {
            get { return version; }
            set { SetProperty(ref version, value, VersionPropertyName); }
        }

        public bool VersionVisible
        {
            get { return versionVisible; }
            set { SetProperty(ref versionVisible, value, VersionVisiblePropertyName); }
        }

        public bool IsError
        {
            get { return isError; }
            set { SetProperty(ref isError, value, "IsError"); }
        }

        public string ErrTitle
        {
            get { return errTitle; }
            set { SetProperty(ref errTitle, value, "ErrTitle"); }
        }

        public string ErrText
        {
            get { return errText; }
            set { SetProperty(ref errText, value, "ErrText"); }
        }

        /// <summary>
        /// Sets title and text before IsError, so a listener reacting to IsError already sees the
        /// new text. Passing iserr false stores the text but leaves the flag cleared.
        /// </summary>
        public void SetError(string title, string txt, bool iserr = true)
        {
            ErrTitle = title;
            ErrText = txt;
            IsError = iserr;
        }


        #region Properties

        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value, TitlePropertyName); }
        }

        public string Subtitle
        {
            get { return subTitle; }
            set { SetProperty(ref subTitle, value, SubtitlePropertyName); }
        }

        public string Icon
        {
            get { return icon; }
            set { SetProperty(ref icon, value, IconPropertyName); }
        }

        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value, IsBusyPropertyName); }
        }

        public bool IsNotBusy
        {
            get { return isNotBusy; }
            set { SetProperty(ref isNotBusy, value, IsNotBusyPropertyName); }
        }

        public bool IsRefreshing
        {
            get { return isRefreshing; }
            set { SetProperty(ref isRefreshing, value, IsRefreshingPropertyName); }
        }

        public bool CanLoadMore
        {
            get { return canLoadMore; }
            set { SetProperty(ref canLoadMore, value, CanLoadMorePropertyName); }
        }
        #endregion

        /// <summary>
        /// Stores the page used for alerts and resolves IStateService through the Xamarin.Forms
        /// DependencyService.
        /// </summary>
        public BaseViewModel(Page page)
        {
            this.page = page;
            _stateService = DependencyService.Get<IStateService>();
        }

        #region change notification

        /// <summary>
        /// Checks if a property already matches a desired value.  Sets the property and
        /// notifies listeners only when necessary.
        /// </summary>
        /// <typeparam name="T">Type of the property.</typeparam>
        /// <param name="backingStore">Reference to a property with both getter and setter.</param>
        /// <param name="value">Desired value for the property.</param>
        /// <param name="propertyName">Name of the property used to notify listeners.  This
        /// value is optional and can be provided automatically when invoked from compilers that
        /// support CallerMemberName.</param>
        /// <param name="onChanged">Action to execute when the property changes.</param>
        protected void SetProperty<T>(ref T backingStore, T value,
            [CallerMemberName]string propertyName = "",
            Action onChanged = null)
        {
            // Uses the default equality comparer for T. Assigning an equal value, such as setting
            // Title to its current text, stores nothing, runs no onChanged and raises no event.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return;
            backingStore = value;
            // onChanged runs after the new value is stored and before PropertyChanged, so it sees
            // the new value and finishes before listeners are notified.
            if (onChanged != null)
                onChanged();
            OnPropertyChanged(propertyName);
        }
        #endregion

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Public so a subclass or caller can raise a notification for a name without setting a
        /// field, for example a computed property.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged == null)
                return;

            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        /// <summary>
        /// Returns true when the user got an alert or the unauthorized action ran. Returns false
        /// when the exception was only reported, was not recognised, or carried a non-JSON message
        /// for the parsed types. goBack pops the main page's stack after handling, and paramsArray
        /// fills {0} in the "No {0} found" texts.
        /// </summary>
        public async Task<bool> HandleException(Exception ex, bool isCustom = false, bool goBack = false, params string[] paramsArray)
        {
            // A null or empty array falls back to one word, so {0} always has an argument: with no
            // params the text reads "No item found at this time."
            if (paramsArray == null || paramsArray.Length == 0)
            {
                paramsArray = new string[] { "item" };
            }

            // Branches compare the exact runtime type, so an instance of a subclass of these
            // exception types matches none of them and ends at return false.
            var extype = ex.GetType();

            if (extype == typeof(UnauthorizedException))
            {
                Xamarin.Insights.Report(ex);

                // No alert or navigation happens here; the unauthorized path is left to
                // App.UnauthorizedAction and counted as handled.
                App.UnauthorizedAction();
                return true;
            }
            // Reported and optionally popped, but no alert is shown; returns false so the caller
            // decides what the user sees.
            if (extype == typeof(InternalServerErrorException))
            {
                Xamarin.Insights.Report(ex);

                // Back navigation goes through Application.Current.MainPage rather than the stored
                // page, so it pops whatever stack the main page holds.
                if (goBack)
                    await Application.Current.MainPage.Navigation.PopAsync();
                return false;
            }
            if (extype == typeof(InternalErrorException))
            {
                Xamarin.Insights.Report(ex);

                await page.DisplayAlert("Error!", "An error occurred during the request. Please try again!", "OK");

                if (goBack)
                    await Application.Current.MainPage.Navigation.PopAsync();
                return true;
            }

            // JObject.Parse runs before the type checks. A bad request, not found or forbidden
            // exception whose message is not a JSON object therefore throws here and lands in the
            // empty catch, returning false with no alert. That catch also swallows anything thrown
            // by the helpers' alerts or navigation.
            try
            {
                var jo = JObject.Parse(ex.Message);

                if (extype == typeof(BadRequestException))
                {
                    return await HandleBadRequestException(exceptionMessage: ex.Message, isCustom: isCustom, jo: jo, goBack: goBack, paramsArray: paramsArray);
                }
                if (extype == typeof(NotFoundException))
                {
                    return await HandleNotFoundException(exceptionMessage: ex.Message, isCustom: isCustom, jo: jo, goBack: goBack, paramsArray: paramsArray);
                }
                if (extype == typeof(ForbiddenException))
                {
                    return await HandleForbiddenException(exceptionMessage: ex.Message, jo: jo, goBack: goBack);
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// With isCustom false the body is ignored and the generic text is shown; with it true the
        /// body's message is preferred. Each path shows the alert first, then pops if asked, then
        /// returns true.
        /// </summary>
        async Task<bool> HandleBadRequestException(string exceptionMessage, bool isCustom, JObject jo, bool goBack, params string[] paramsArray)
        {
            if (!isCustom)
            {
                // The string array binds to Format's object array parameter, so paramsArray[0]
                // fills {0} and extra entries are ignored. For example, { "orders" } gives "No
                // orders found at this time."
                await page.DisplayAlert("Error!", string.Format("No {0} found at this time.", paramsArray), "OK");
                if (goBack)
                    await Application.Current.MainPage.Navigation.PopAsync();
                return true;
            }

            if (string.IsNullOrWhiteSpace(exceptionMessage) || jo == null)
            {
                await page.DisplayAlert("Error!", string.Format("No {0} found at this time.", paramsArray), "OK");
                if (goBack)
                    await Application.Current.MainPage.Navigation.PopAsync();
                return true;
            }

            string message = string.Empty;
            // Checks lower-case "message" first, then "Message". A missing key casts to null and
            // counts as blank, so { "Message": "Bad id" } shows "Bad id".
            if (!string.IsNullOrWhiteSpace((string)jo["message"]))
            {
                message = (string)jo["message"];
            }
            else if (!string.IsNullOrWhiteSpace((string)jo["Message"]))
            {
                message = (string)jo["Message"];
            }
            else
            {
                // A bad request body without a usable message gets the generic request error, not
                // the "No {0} found" text used above.
                message = "An error occurred during the request. Please try again!";
            }

            await page.DisplayAlert("Error!", message, "OK");
            if (goBack)
                await Application.Current.MainPage.Navigation.PopAsync();
            return true;
        }

        /// <summary>
        /// Same flow as the bad request helper but titled "Not Found"; its last fallback also keeps
        /// the "No {0} found" wording.
        /// </summary>
        async Task<bool> HandleNotFoundException(string exceptionMessage, bool isCustom, JObject jo, bool goBack, params string[] paramsArray)
        {
            if (!isCustom)
            {
                await page.DisplayAlert("Not Found", string.Format("No {0} found at this time.", paramsArray), "OK");
                if (goBack)
                    await Application.Current.MainPage.Navigation.PopAsync();
                return true;
            }

            if (string.IsNullOrWhiteSpace(exceptionMessage) || jo == null)
            {
                await page.DisplayAlert("Not Found", string.Format("No {0} found at this time.", paramsArray), "OK");
                if (goBack)
                    await Application.Current.MainPage.Navigation.PopAsync();
                return true;
            }

            string message = string.Empty;
            if (!string.IsNullOrWhiteSpace((string)jo["message"]))
            {
                message = (string)jo["message"];
            }
            else if (!string.IsNullOrWhiteSpace((string)jo["Message"]))
            {
                message = (string)jo["Message"];
            }
            else
            {
                message = string.Format("No {0} found at this time.", paramsArray);
            }

            await page.DisplayAlert("Not Found", message, "OK");
            if (goBack)
                await Application.Current.MainPage.Navigation.PopAsync();
            return true;
        }
        /// <summary>
        /// Takes no isCustom flag or params: the body's message is always preferred, with a fixed
        /// "not allowed" text as the fallback.
        /// </summary>
        async Task<bool> HandleForbiddenException(string exceptionMessage, JObject jo, bool goBack)
        {
            if (string.IsNullOrWhiteSpace(exceptionMessage) || jo == null)
            {
                await page.DisplayAlert("Not Allowed", "The operation is not allowed at this time.", "OK");
                if (goBack)
                    await Application.Current.MainPage.Navigation.PopAsync();
                return true;
            }

            string message = string.Empty;
            if (!string.IsNullOrWhiteSpace((string)jo["message"]))
            {
                message = (string)jo["message"];
            }
            else if (!string.IsNullOrWhiteSpace((string)jo["Message"]))
            {
                message = (string)jo["Message"];
            }
            else
            {
                message = "The operation is not allowed at this time.";
            }

            // Like the other helpers, this one alerts before any pop and returns true whether or
            // not goBack is set.
            await page.DisplayAlert("Not Allowed", message, "OK");
            if (goBack)
                await Application.Current.MainPage.Navigation.PopAsync();
            return true;
        }
    }
}
