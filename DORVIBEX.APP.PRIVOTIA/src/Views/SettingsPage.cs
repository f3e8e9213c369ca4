/*
 * A settings screen for choosing which of three API hosts the app talks to, and for editing the
 * default user, password, timeout and two switches. On construction, InitSettings seeds the stored
 * addresses if no API position has been saved yet. Then every cell and the picker are filled from
 * Settings. When the user confirms, OnSave resets the app and writes the picker position and cell
 * values back to Settings. It then derives HttpService's base URL, host and timeout from them and
 * returns to the navigation root.
 */
using DORVIBEX.APP.PRIVOTIA.Controls;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using System.Collections.Generic;
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.Interfaces;

namespace DORVIBEX.APP.PRIVOTIA.Views
{
	public class SettingsPage : ContentPage
	{
		/// <summary>
		/// Used only as the page's AutomationId.
		/// </summary>
		readonly string pageName;
		EntryCell apiDev;
		EntryCell apiTest;
		EntryCell apiProd;
		EntryCell user;
		EntryCell pass;
		EntryCell timeOut;
		SwitchCell saveUserInfo;
		SwitchCell debugData;
		Picker apiPicker;

		/// <summary>
		/// Maps each picker entry to an address. OnSave refreshes the values from the cells before
		/// reading the chosen one, so the values set here only matter until then.
		/// </summary>
		Dictionary<string, string> APIDict;

		public SettingsPage()
		{
			pageName = "SettingsPage";
			// Runs before APIDict and the cells read Settings, so that on first launch they show
			// the seeded addresses.
			InitSettings();

			AutomationId = pageName;
			Title = "Settings";
			// The environment names; Save reads the chosen environment's address from its cell.
			APIDict = new Dictionary<string, string> {
				{"Test_Env", Settings.WebApi_Dev },
				{"Stage_Env", Settings.WebApi_Test },
				{"Prod_Env", Settings.WebApi_Prod },
			};
			ToolbarItems.Add(new ToolbarItem("Save", "", OnSave) { AutomationId = "SaveBtn" });
			var table = new TableView
			{
				HasUnevenRows = true,
				Root = new TableRoot(),
			};
			var entryLabelSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
			apiDev = new EntryCell { Label = "Test Environment", Text = Settings.WebApi_Dev, Keyboard = Keyboard.Url };
			apiTest = new EntryCell { Label = "Stage Environment", Text = Settings.WebApi_Test, Keyboard = Keyboard.Url };
			apiProd = new EntryCell { Label = "Prod Environment", Text = Settings.WebApi_Prod, Keyboard = Keyboard.Url };
			user = new EntryCell { Label = "User:", Text = Settings.DefaultUser };
			pass = new EntryCell { Label = "Pass:", Text = Settings.DefaultPass };
			timeOut = new EntryCell { Label = "Timeout in seconds:", Text = Settings.TimeoutDefault.ToString(), Keyboard = Keyboard.Numeric };
            saveUserInfo = new SwitchCell { Text = "Save user/pass", On = Settings.SaveUserInfo, StyleId = "SaveUserInfoSw", AutomationId = "SaveUserInfoSw" };
            debugData = new SwitchCell { Text = "Debug Data", On = Settings.DebugData, StyleId = "DebugDataSw", AutomationId = "DebugDataSw" };
            var currentWebApiLabel = new Label { Text = "Current API:", FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) };
			apiPicker = new Picker { Title = "API", AutomationId = "ApiPicker" };
			// Picker positions follow the key order here: 0 test, 1 stage, 2 prod.
			// DefaultWebApiIndex is stored and restored as that position.
			foreach (var item in APIDict.Keys)
			{
				apiPicker.Items.Add(item);
			}
			// Relies on InitSettings having replaced the not-saved marker with a real picker
			// position.
			apiPicker.SelectedIndex = Settings.DefaultWebApiIndex;
			var downloadSection = new TableSection("Available APIs")
			{
				new TextCell { Text = "Internal (requires access to WLANi01):", TextColor = Color.FromHex("#999999") },
				apiDev,
				new TextCell { Text = "Public:", TextColor = Color.FromHex("#999999") },
				apiTest,
				new TextCell { Text = "Public:", TextColor = Color.FromHex("#999999") },
				apiProd,
			};
			table.Root.Add(downloadSection);
			// Despite its title, this section also holds the debug switch and the timeout entry.
			table.Root.Add(new TableSection("Default user") { debugData, saveUserInfo, user, pass, timeOut });
			var versionLabel = new Label
			{
				Text = "PrivoTia v" + DependencyService.Get<IAppService>().GetBuildVersion() + " build: " + DependencyService.Get<IAppService>().GetBuildNumber(),
				FontSize = 7,
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.End
			};
			// Build the page.
			Content = new StackLayout
			{
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Padding = new Thickness(10, 10, 10, 20),
				Children =
				{
					table,
                    currentWebApiLabel,
                    apiPicker,
					versionLabel
				}
			};
		}

		void InitSettings()
		{
			// Seeding happens only while the stored position still equals the not-saved marker.
			// Once any position is stored, addresses the user edited are kept on later launches.
			if (Settings.DefaultWebApiIndex == AppConstants.DefaultWebApiIndex_NotSaved)
			{
				// Index 2 is the production entry, matching DefaultWebApi below.
				Settings.DefaultWebApiIndex = AppConstants.DefaultWebApiIndexValue;
				Settings.DefaultWebApi = "portal.example";
				Settings.WebApi_Dev = "portaltest.example";
				Settings.WebApi_Test = "portalstage.example";
				Settings.WebApi_Prod = "portal.example";
			}
		}

		/// <summary>
		/// Runs as the Save toolbar action. Answering No leaves Settings and HttpService unchanged.
		/// </summary>
		async void OnSave()
		{
			if (await DisplayAlert("", "Save current settings?", "Yes", "No"))
			{
				App.ResetApp();
				Settings.DefaultWebApiIndex = apiPicker.SelectedIndex;
				// The picker's item text doubles as the APIDict key, which ties the picker entries
				// to the dictionary keys.
				var apiKey = apiPicker.Items[apiPicker.SelectedIndex];
				// These three writes make the lookup below use the text currently in the cells
				// rather than the text loaded when the page was built.
				APIDict["Test_Env"] = apiDev.Text;
				APIDict["Stage_Env"] = apiTest.Text;
				APIDict["Prod_Env"] = apiProd.Text;
				// An empty address for the chosen environment falls back to portal.example.
				Settings.DefaultWebApi = string.IsNullOrEmpty(APIDict[apiKey]) ? "portal.example" : APIDict[apiKey];
				HttpService.BaseUrl = string.Format("https://{0}/", Settings.DefaultWebApi);
                HttpService.Host = Settings.DefaultWebApi;
				// The per-environment addresses are stored after the default is derived. The
				// default does not depend on these writes, since it was taken from the refreshed
				// dictionary.
				Settings.WebApi_Dev = apiDev.Text;
				Settings.WebApi_Test = apiTest.Text;
				Settings.WebApi_Prod = apiProd.Text;
				Settings.DefaultUser = user.Text;
				Settings.DefaultPass = pass.Text;
				double timeoutSeconds;
				// If the text does not parse, the previous timeout is kept. The line below still
				// applies it to HttpService.
				if (double.TryParse(timeOut.Text, out timeoutSeconds))
					Settings.TimeoutDefault = timeoutSeconds;
                Settings.SaveUserInfo = saveUserInfo.On;
                Settings.DebugData = debugData.On;
				// For example, a timeout of 30 gives a 30-second TimeSpan.
				HttpService.TimeoutDefault = System.TimeSpan.FromSeconds(Settings.TimeoutDefault);

                // After saving, the navigation stack is popped back to its root page.
                await Application.Current.MainPage.Navigation.PopToRootAsync();
            }
		}
	}
}
