/*
 * Tabbed page that holds three child pages: locations, convenient care and urgent care. Each child
 * gets a reference to this page, which also keeps a CurrentPosition that starts from fixed app
 * constants. On iOS each tab gets an icon, and on other platforms the tabbed page gets a title.
 * SetCurrent picks the visible tab from a title string.
 */
using ImageCircle.Forms.Plugin.Abstractions;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace DORVIBEX.APP.PRIVOTIA.Views
{
    public class CaresTabPage : TabbedPage
    {
        public ToolbarItem NextToolbarItem;
        public Position CurrentPosition { get; set; }
        LocationsPage locationsPage;
        ConvenientCaresPage caresPage;
        UrgentCaresPage urgentCaresPage;

        public CaresTabPage()
        {
            // Starting position, used until something sets CurrentPosition.
            CurrentPosition = new Position(Controls.AppConstants.LASLatitude, Controls.AppConstants.LASLongitude);

            locationsPage = new LocationsPage(this);
            caresPage = new ConvenientCaresPage(this);
            urgentCaresPage = new UrgentCaresPage(this);

            if (Device.OS == TargetPlatform.iOS)
            {
                locationsPage.Icon = "ic_location.png";
                caresPage.Icon = "ic_convenient1.png";
                urgentCaresPage.Icon = "ic_urgent.png";
            }
            else
            {
                Title = "Locations";
            }

            // The order of these calls sets the order of the tabs.
            Children.Add(locationsPage);
            Children.Add(caresPage);
            Children.Add(urgentCaresPage);

            // An empty back-button title for pages pushed on top of this one.
            NavigationPage.SetBackButtonTitle(this, "");
        }

        /// <summary>
        /// Expects NextToolbarItem to be assigned first.
        /// </summary>
        void InitializeToolbarItems()
        {
            NextToolbarItem.Order = ToolbarItemOrder.Primary;
            NextToolbarItem.Priority = 0;
        }

        public void SetCurrent(string title)
        {
            // Titles must match exactly, including case. For example, "clinics" matches no case
            // and falls through to the locations tab.
            switch (title)
            {
                case "Clinics":
                    CurrentPage = locationsPage;
                    break;
                case "Convenient Care Wait Times":
                    CurrentPage = caresPage;
                    break;
                case "Urgent Care Wait Times":
                    CurrentPage = urgentCaresPage;
                    break;
                default:
                    CurrentPage = locationsPage;
                    break;
            }
        }
    }
}
