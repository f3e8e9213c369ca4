/*
 * Builds the tile lists for the app's dashboards and defines the data record each tile is
 * described with. Each factory method returns a new list of DashboardItem objects. Each object
 * carries display settings (colors, text, icon glyph and sizes), a grid cell given by Column and
 * Row, and a target page Type with an optional string parameter. The classes hold data only and do
 * no layout or navigation themselves. The factories share no state, so they can be called in any
 * order and any number of times.
 */
using System;
using System.Collections.Generic;
using DORVIBEX.APP.PRIVOTIA.Models;
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.Views.Private;
using DORVIBEX.APP.PRIVOTIA.Views;
using DORVIBEX.APP.PRIVOTIA.Controls;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    /// <summary>
    /// Static factories for dashboard tiles. Each call builds a new list, so callers may change the
    /// items freely. Column and Row place a tile in a two-column grid, and each list fills it row
    /// by row without gaps.
    /// </summary>
    public static class DashboardItems
    {
        /// <summary>
        /// Only the home tiles set SId, which gives each tile a stable key independent of its
        /// display text. Text and icon colors match on every tile.
        /// </summary>
        public static List<DashboardItem> GetHomeDashboardItems()
        {
            // The list has six tiles that fill rows 0 to 2 with two per row. Each tile uses a
            // distinct hex color for its text and icon, while every background stays white.
            // Color.FromHex reads a six-digit string as an opaque RGB color.
            return new List<DashboardItem>() 
            {
                new DashboardItem() 
                { 
                    // The SId values are uppercase words with no spaces. C# string comparison is
                    // case-sensitive by default, so any code that looks a tile up by SId must use
                    // this exact spelling.
                    SId = "MEDICALRECORDS", 
                    BackgroundColor = Color.White,
                    Text = "Medical Records", TextColor = Color.FromHex("2F70BB"), TextSize = 16, 
                    FontIcon = FontelloIcon.MedicalRecords, FontIconSize = 52, FontIconColor = Color.FromHex("2F70BB"),
                    Column = 0, Row = 0,
                    NavigateType = typeof(MedicalRecordsDashboardPage)
                },
                new DashboardItem() 
                { 
                    SId = "RENEWMEDICATIONS", 
                    BackgroundColor = Color.White,
                    Text = "Renew Medications", TextColor = Color.FromHex("FDAF11"), TextSize = 16, 
                    FontIcon = FontelloIcon.Pharmacy, FontIconSize = 52, FontIconColor = Color.FromHex("FDAF11"),
                    Column = 1, Row = 0,
                    NavigateType = typeof(RenewMedicationsPage)
                },
                new DashboardItem() 
                { 
                    SId = "APPOINTMENTS", 
                    BackgroundColor = Color.White,
                    Text = "Clinic Appointments", TextColor = Color.FromHex("68AF11"), TextSize = 16, 
                    FontIcon = FontelloIcon.Calendar, FontIconSize = 52, FontIconColor = Color.FromHex("68AF11"),
                    Column = 0, Row = 1,
                    NavigateType = typeof(AppointmentsTabPage)
                },
                new DashboardItem() 
                { 
                    SId = "HOMEROOM", 
                    BackgroundColor = Color.White,
                    Text = "Home Waiting Room", TextColor = Color.FromHex("686868"), TextSize = 16, 
                    FontIcon = FontelloIcon.HomeRoom, FontIconSize = 52, FontIconColor = Color.FromHex("686868"),
                    Column = 1, Row = 1,
                    NavigateType = typeof(HomeRoomDashboardPage)
                },
                new DashboardItem() 
                { 
                    SId = "EVISITS", 
                    BackgroundColor = Color.White,
                    Text = "E-Visits", TextColor = Color.FromHex("9C27B0"), TextSize = 16, 
                    FontIcon = FontelloIcon.EVisit, FontIconSize = 52, FontIconColor = Color.FromHex("9C27B0"),
                    Column = 0, Row = 2,
                    NavigateType = typeof(EVisitsPage)
                },
                new DashboardItem() 
                { 
                    SId = "VISITSUMMARY", 
                    BackgroundColor = Color.White,
                    Text = "Visit Summary", TextColor = Color.FromHex("607D8B"), TextSize = 16, 
                    FontIcon = FontelloIcon.VisitSummary, FontIconSize = 52, FontIconColor = Color.FromHex("607D8B"),
                    Column = 1, Row = 2,
                    NavigateType = typeof(VisitSummaryTabPage)
                },
            };
        }

        /// <summary>
        /// Eight tiles in four rows. The tiles carry no SId, so they can only be told apart by Text
        /// or NavigateType.
        /// </summary>
        public static List<DashboardItem> GetMedicalRecordsDashboardItems()
        {
            // All eight tiles use the same hex string for text and icon color. Each tile targets a
            // different page type, so within this list NavigateType alone is enough to tell the
            // tiles apart.
            return new List<DashboardItem>() 
            {
                new DashboardItem() 
                { 
                    // BackgroundColor is set explicitly on every tile. An unset Color property
                    // holds default(Color), which is not Color.White, so a new tile that omits
                    // this line would not get a white background.
                    BackgroundColor = Color.White,
                    Text = "Medications", TextColor = Color.FromHex("2F70BB"), TextSize = 16, 
                    FontIcon = FontelloIcon.Medication, FontIconSize = 52, FontIconColor = Color.FromHex("2F70BB"),
                    Column = 0, Row = 0,
                    NavigateType = typeof(MedicationPage)
                },
                new DashboardItem() 
                { 
                    BackgroundColor = Color.White,
                    Text = "Allergens", TextColor = Color.FromHex("2F70BB"), TextSize = 16, 
                    FontIcon = FontelloIcon.MedicalKit, FontIconSize = 52, FontIconColor = Color.FromHex("2F70BB"),
                    Column = 1, Row = 0,
                    NavigateType = typeof(AllergenPage)
                },
                new DashboardItem() 
                { 
                    BackgroundColor = Color.White,
                    Text = "Problems", TextColor = Color.FromHex("2F70BB"), TextSize = 16, 
                    FontIcon = FontelloIcon.Warning, FontIconSize = 52, FontIconColor = Color.FromHex("2F70BB"),
                    Column = 0, Row = 1,
                    NavigateType = typeof(ProblemPage)
                },
                new DashboardItem() 
                { 
                    BackgroundColor = Color.White,
                    Text = "Immunizations", TextColor = Color.FromHex("2F70BB"), TextSize = 16, 
                    FontIcon = FontelloIcon.Immunization, FontIconSize = 52, FontIconColor = Color.FromHex("2F70BB"),
                    Column = 1, Row = 1,
                    NavigateType = typeof(ImmunizationsPage)
                },
                new DashboardItem() 
                { 
                    BackgroundColor = Color.White,
                    Text = "Results", TextColor = Color.FromHex("2F70BB"), TextSize = 16, 
                    FontIcon = FontelloIcon.Bar, FontIconSize = 52, FontIconColor = Color.FromHex("2F70BB"),
                    Column = 0, Row = 2,
                    NavigateType = typeof(ResultPage)
                },
                new DashboardItem() 
                { 
                    BackgroundColor = Color.White,
                    Text = "Vitals", TextColor = Color.FromHex("2F70BB"), TextSize = 16, 
                    FontIcon = FontelloIcon.Stethoscope, FontIconSize = 52, FontIconColor = Color.FromHex("2F70BB"),
                    Column = 1, Row = 2,
                    NavigateType = typeof(VitalsPage)
                },
                new DashboardItem() 
                { 
                    BackgroundColor = Color.White,
                    Text = "My Orders", TextColor = Color.FromHex("2F70BB"), TextSize = 16, 
                    FontIcon = FontelloIcon.Clipboard2, FontIconSize = 52, FontIconColor = Color.FromHex("2F70BB"),
                    Column = 0, Row = 3,
                    NavigateType = typeof(OrdersPage)
                },
                new DashboardItem() 
                { 
                    BackgroundColor = Color.White,
                    Text = "Health Summary", TextColor = Color.FromHex("2F70BB"), TextSize = 16, 
                    FontIcon = FontelloIcon.HealthFolder, FontIconSize = 52, FontIconColor = Color.FromHex("2F70BB"),
                    Column = 1, Row = 3,
                    NavigateType = typeof(HealthSummaryPage)
                }
            };
        }

        /// <summary>
        /// Three of the four tiles share AppointmentsPage and differ only by NavigationParam. The
        /// page receives the AppointmentStatus member name, for example "Pending", so renaming an
        /// enum member changes the string it gets.
        /// </summary>
        public static List<DashboardItem> GetAppointmentsDashboardItems()
        {
            // Tracing the parameters gives "Upcoming" the string "Pending", "Past" the string
            // "Completed" and "Canceled" the string "Canceled", each taken from AppointmentStatus
            // through Enum.GetName. The Canceled tile uses a grey hex instead of the shared green
            // of the other three.
            return new List<DashboardItem>() 
            {
                new DashboardItem() 
                { 
                    // The Schedule tile goes to a different page type and sets no NavigationParam,
                    // so its parameter stays null. It is the only tile in this list whose
                    // parameter is null.
                    BackgroundColor = Color.White,
                    Text = "Schedule", TextColor = Color.FromHex("68AF11"), TextSize = 16, 
                    FontIcon = FontelloIcon.Plus, FontIconSize = 52, FontIconColor = Color.FromHex("68AF11"),
                    Column = 0, Row = 0,
                    NavigateType = typeof(AppointmentSearchPage)
                },
                new DashboardItem() 
                { 
                    BackgroundColor = Color.White,
                    Text = "Upcoming", TextColor = Color.FromHex("68AF11"), TextSize = 16, 
                    FontIcon = FontelloIcon.Calendar, FontIconSize = 52, FontIconColor = Color.FromHex("68AF11"),
                    Column = 1, Row = 0,
                    NavigateType = typeof(AppointmentsPage),
                    NavigationParam = Enum.GetName(typeof(AppointmentStatus), AppointmentStatus.Pending)
                },
                new DashboardItem() 
                { 
                    BackgroundColor = Color.White,
                    Text = "Past", TextColor = Color.FromHex("68AF11"), TextSize = 16, 
                    FontIcon = FontelloIcon.Clock2, FontIconSize = 52, FontIconColor = Color.FromHex("68AF11"),
                    Column = 0, Row = 1,
                    NavigateType = typeof(AppointmentsPage),
                    NavigationParam = Enum.GetName(typeof(AppointmentStatus), AppointmentStatus.Completed)
                },
                new DashboardItem() 
                { 
                    BackgroundColor = Color.White,
                    Text = "Canceled", TextColor = Color.FromHex("686868"), TextSize = 16, 
                    FontIcon = FontelloIcon.Cancel, FontIconSize = 52, FontIconColor = Color.FromHex("686868"),
                    Column = 1, Row = 1,
                    NavigateType = typeof(AppointmentsPage),
                    NavigationParam = Enum.GetName(typeof(AppointmentStatus), AppointmentStatus.Canceled)
                }
            };
        }

        /// <summary>
        /// Two tiles; the second passes the Pending status name to UrgentCareAppointmentsPage.
        /// </summary>
        public static List<DashboardItem> GetUrgentCareDashboardItems()
        {
            // Both tiles sit in row 0, in columns 0 and 1. Only the second tile carries a
            // parameter. Both use the same grey hex that the Canceled appointments tile and the
            // home waiting-room tile use.
            return new List<DashboardItem>() 
            {
                new DashboardItem() 
                { 
                    // This tile targets CheckInLocationPage, while the matching tile in the
                    // convenient care list targets CCCheckInLocationPage. The two waiting-room
                    // flows therefore reach separate page types even though their tile text is
                    // identical.
                    BackgroundColor = Color.White,
                    Text = "Waiting Room", TextColor = Color.FromHex("686868"), TextSize = 16, 
                    FontIcon = FontelloIcon.Clipboard, FontIconSize = 52, FontIconColor = Color.FromHex("686868"),
                    Column = 0, Row = 0,
                    NavigateType = typeof(CheckInLocationPage)
                },
                new DashboardItem() 
                { 
                    BackgroundColor = Color.White,
                    Text = "Upcoming", TextColor = Color.FromHex("686868"), TextSize = 16, 
                    FontIcon = FontelloIcon.Clock2, FontIconSize = 52, FontIconColor = Color.FromHex("686868"),
                    Column = 1, Row = 0,
                    NavigateType = typeof(UrgentCareAppointmentsPage),
                    NavigationParam = Enum.GetName(typeof(AppointmentStatus), AppointmentStatus.Pending)
                }
            };
        }

        /// <summary>
        /// Same layout as the urgent care tiles, but with Color.Green instead of hex colors and
        /// separate check-in and appointment pages.
        /// </summary>
        public static List<DashboardItem> GetConvenientCareDashboardItems()
        {
            // Text and icon color use the named constant Color.Green rather than a hex string. Any
            // change to match the other lists has to replace both TextColor and FontIconColor on
            // each tile.
            return new List<DashboardItem>() 
            {
                new DashboardItem() 
                { 
                    // As in the urgent care list, the first tile carries no parameter and the
                    // second passes the Pending name. This keeps the two lists parallel in
                    // structure and differs only in colors and target types.
                    BackgroundColor = Color.White,
                    Text = "Waiting Room", TextColor = Color.Green, TextSize = 16, 
                    FontIcon = FontelloIcon.Clipboard, FontIconSize = 52, FontIconColor = Color.Green,
                    Column = 0, Row = 0,                    
                    NavigateType = typeof(CCCheckInLocationPage)
                },
                new DashboardItem() 
                { 
                    BackgroundColor = Color.White,
                    Text = "Upcoming", TextColor = Color.Green, TextSize = 16, 
                    FontIcon = FontelloIcon.Clock2, FontIconSize = 52, FontIconColor = Color.Green,
                    Column = 1, Row = 0,
                    NavigateType = typeof(ConvenientCareAppointmentsPage),
                    NavigationParam = Enum.GetName(typeof(AppointmentStatus), AppointmentStatus.Pending) 
                }
            };
        }

        /// <summary>
        /// Entry tiles for the two waiting-room flows, each leading to its own tab page.
        /// </summary>
        public static List<DashboardItem> GetHomeRoomDashboardItems()
        {
            // There are two tiles in row 0, and each targets a tab page type with no parameter.
            // Both share the grey hex used by the home tile whose text is "Home Waiting Room".
            return new List<DashboardItem>() 
            {
                new DashboardItem() 
                { 
                    BackgroundColor = Color.White,
                    Text = "Urgent Care", TextColor = Color.FromHex("686868"), TextSize = 16, 
                    FontIcon = FontelloIcon.CheckIn, FontIconSize = 52, FontIconColor = Color.FromHex("686868"),
                    Column = 0, Row = 0,
                    NavigateType = typeof(UrgentCareTabPage)
                },
                new DashboardItem() 
                { 
                    BackgroundColor = Color.White,
                    Text = "Convenient Care", TextColor = Color.FromHex("686868"), TextSize = 16, 
                    FontIcon = FontelloIcon.ConveninetCare, FontIconSize = 52, FontIconColor = Color.FromHex("686868"),
                    Column = 1, Row = 0,
                    NavigateType = typeof(ConvenientCareTabPage)
                }
            };

        }
    }

    /// <summary>
    /// Plain tile description. NavigateType is a page type, and NavigationParam is an optional
    /// string passed with it, left null unless set.
    /// </summary>
    public class DashboardItem
    {
        /// <summary>
        /// SId is null on every tile except the six built by GetHomeDashboardItems.
        /// </summary>
        public string SId { get; set; }

        /// <summary>
        /// Not set by any factory here; tiles use FontIcon instead.
        /// </summary>
        public string IconImage { get; set; }

        public Color BackgroundColor { get; set; }

        /// <summary>
        /// Text repeats across lists: "Upcoming" appears in three factories and "Waiting Room" in
        /// two. Text is therefore unique only within a single list, not across all dashboards.
        /// </summary>
        public string Text { get; set; }

        public Color TextColor { get; set; }

        /// <summary>
        /// Every factory sets TextSize to 16. Because it is an int, a tile that omits it gets 0.
        /// </summary>
        public int TextSize { get; set; }

        /// <summary>
        /// Every factory sets 52 here, which is larger than the 16 used for TextSize. As with
        /// TextSize, an omitted value becomes 0.
        /// </summary>
        public int FontIconSize { get; set; }

        /// <summary>
        /// FontIcon holds a string taken from a FontelloIcon member rather than an image path. If
        /// it is left unset, the value is null.
        /// </summary>
        public string FontIcon { get; set; }

        public Color FontIconColor { get; set; }

        /// <summary>
        /// Each factory uses only 0 and 1 here, so every list assumes exactly two columns. A third
        /// column would need a value of 2.
        /// </summary>
        public int Column { get; set; }

        /// <summary>
        /// Row starts at 0 and rises by one for every two tiles. The highest value is 3, in the
        /// medical records list.
        /// </summary>
        public int Row { get; set; }

        /// <summary>
        /// This property holds a Type rather than a page instance. As a result, building these
        /// lists constructs no pages.
        /// </summary>
        public Type NavigateType { get; set; }

        /// <summary>
        /// Five tiles set this property, and each sets it to an AppointmentStatus member name
        /// produced by Enum.GetName. Every other tile leaves it null, so a reader of this property
        /// has to handle null.
        /// </summary>
        public string NavigationParam { get; set; }

    }
}
