/*
 * Builds, in code, the list cell that shows one medication: a white grid with an auto-width icon
 * column, a star-width text column and eight auto-height rows. Rows 0 to 6 each pair an icon with
 * one formatted detail of the bound item, and row 7 is a tappable pharmacy call line. Optional
 * rows hide through a converter looked up under the key "stringSource", first in the page's
 * resources and then in the application's. The tap's command resolves against the element named
 * "MedicationsList" and receives the cell's own item, so root must be set before LoadDataTemplate
 * runs.
 */
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.Controls;
namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
	public partial class MedicationPage : ContentPage
	{
		private sealed partial class MedicationTemplateLoader
		{
			internal MedicationPage root;

			/// <summary>
			/// Yields just root, so resource and name lookups search only the page before the
			/// application fallback.
			/// </summary>
			private System.Collections.Generic.IEnumerable<Element> parentValues
			{
				get { return new Element[] { root }; }
			}

			private static readonly Color IconColor = Color.FromHex("#999999");
			private static readonly Color DetailColor = Color.FromHex("#666666");
			private static readonly Color CallColor = Color.FromHex("#2F70BB");

			internal object LoadDataTemplate()
			{
				var viewCell = new ViewCell();

				// Device.OnPlatform takes iOS, Android and Windows Phone values in that order, so
				// only the third platform gets the larger 20/25 padding.
				var grid = new Grid
				{
					BackgroundColor = Color.White,
					Padding = Device.OnPlatform(
						new Thickness(10, 5, 10, 5),
						new Thickness(10, 5, 10, 5),
						new Thickness(20, 25, 20, 25))
				};
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				// Rows 0 to 6 hold the detail rows and row 7 holds the call row.
				for (int row = 0; row < 8; row++)
				{
					grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				}

				// Can be null when no resource has this key or it is not a converter; the bindings
				// then pass the raw value to IsVisible.
				IValueConverter stringSource = FindConverter("stringSource");

				AddRow(grid, 0, FontelloIcon.Information, IconColor, CreateDetailLabel("Instruction", null), "Instruction", stringSource);
				// A null visibility path, as here and for DaysSupply, leaves the row always shown;
				// the other rows hide based on the same property they display.
				AddRow(grid, 1, FontelloIcon.Calendar2, IconColor, CreateDetailLabel("RecordedDate", "RECORDED: {0:MMM d, yyyy}"), null, stringSource);
				AddRow(grid, 2, FontelloIcon.Doctor, IconColor, CreateDetailLabel("PrescribingProvider", "PRESCRIBED: {0}"), "PrescribingProvider", stringSource);
				AddRow(grid, 3, FontelloIcon.Cup, IconColor, CreateDetailLabel("Dosage", "DOSAGE: {0}"), "Dosage", stringSource);
				AddRow(grid, 4, FontelloIcon.Calendar3, IconColor, CreateDetailLabel("DaysSupply", "SUPPLY: {0}"), null, stringSource);
				AddRow(grid, 5, FontelloIcon.Flask, IconColor, CreateDetailLabel("Quantity", "QUANTITY: {0}"), "Quantity", stringSource);
				AddRow(grid, 6, FontelloIcon.MapMarker, IconColor, CreateDetailLabel("Pharmacy", "PHARMACY: {0}"), "Pharmacy", stringSource);

				var callLabel = new Label
				{
					FontSize = 12,
					TextColor = CallColor,
					FontAttributes = FontAttributes.Bold,
					LineBreakMode = LineBreakMode.WordWrap
				};
				// Only the text is formatted here; the row's visibility binding on PharmacyPhone
				// is set by the stacks below.
				callLabel.SetBinding(Label.TextProperty, new Binding("PharmacyPhone", stringFormat: "CALL: {0}"));

				StackLayout callIconStack = CreateIconStack(7, FontelloIcon.Phone, CallColor, "PharmacyPhone", stringSource);
				grid.Children.Add(callIconStack);

				StackLayout callStack = CreateTextStack(7, "PharmacyPhone", stringSource);
				var callTapped = new TapGestureRecognizer();
				// Taking the list's BindingContext lets the command path resolve on the list's
				// context rather than on the medication item of this cell.
				callTapped.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: FindReference("MedicationsList")));
				callTapped.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("OnCallTappedCommand"));
				// The parameter is the cell's BindingContext, so the command learns which
				// medication was tapped.
				callTapped.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("BindingContext", source: viewCell));
				callStack.GestureRecognizers.Add(callTapped);
				callStack.Children.Add(callLabel);
				grid.Children.Add(callStack);

				viewCell.View = grid;
				return viewCell;
			}

			/// <summary>
			/// The icon and the text stack share one row and one visibility binding, so they show
			/// or hide together.
			/// </summary>
			private static void AddRow(Grid grid, int row, string icon, Color iconColor, Label detail, string visibilityPath, IValueConverter converter)
			{
				grid.Children.Add(CreateIconStack(row, icon, iconColor, visibilityPath, converter));

				StackLayout textStack = CreateTextStack(row, visibilityPath, converter);
				textStack.Children.Add(detail);
				grid.Children.Add(textStack);
			}

			/// <summary>
			/// Aligned to Start so the icon stays at the top when the detail text wraps onto
			/// several lines.
			/// </summary>
			private static StackLayout CreateIconStack(int row, string icon, Color iconColor, string visibilityPath, IValueConverter converter)
			{
				var stack = new StackLayout
				{
					Padding = new Thickness(8),
					Spacing = 4,
					VerticalOptions = LayoutOptions.Start
				};
				Grid.SetRow(stack, row);
				Grid.SetColumn(stack, 0);
				if (visibilityPath != null)
				{
					stack.SetBinding(VisualElement.IsVisibleProperty, new Binding(visibilityPath, converter: converter));
				}

				stack.Children.Add(new FontelloIconLabel
				{
					Text = icon,
					FontSize = Device.GetNamedSize(NamedSize.Large, typeof(FontelloIconLabel)),
					TextColor = iconColor
				});
				return stack;
			}

			private static StackLayout CreateTextStack(int row, string visibilityPath, IValueConverter converter)
			{
				var stack = new StackLayout
				{
					Padding = new Thickness(8),
					Spacing = 4,
					Orientation = StackOrientation.Vertical,
					VerticalOptions = LayoutOptions.Center
				};
				Grid.SetRow(stack, row);
				Grid.SetColumn(stack, 1);
				if (visibilityPath != null)
				{
					stack.SetBinding(VisualElement.IsVisibleProperty, new Binding(visibilityPath, converter: converter));
				}
				return stack;
			}

			private static Label CreateDetailLabel(string path, string format)
			{
				var label = new Label
				{
					FontSize = 12,
					TextColor = DetailColor,
					LineBreakMode = LineBreakMode.WordWrap
				};
				label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: format));
				return label;
			}

			/// <summary>
			/// Checks only the page's own Resources dictionary, then Application.Current; a found
			/// value that is not an IValueConverter gives null.
			/// </summary>
			private IValueConverter FindConverter(string key)
			{
				object resource;
				if (parentValues != null)
				{
					foreach (object value in parentValues)
					{
						var element = value as VisualElement;
						if (element != null && element.Resources != null && element.Resources.TryGetValue(key, out resource))
						{
							return resource as IValueConverter;
						}
					}
				}
				if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out resource))
				{
					return resource as IValueConverter;
				}
				return null;
			}

			/// <summary>
			/// Searches the page's name scope, for example "MedicationsList", and returns null if
			/// no element there has the name.
			/// </summary>
			private object FindReference(string name)
			{
				if (parentValues == null)
				{
					return null;
				}
				foreach (object value in parentValues)
				{
					var element = value as Element;
					if (element == null)
					{
						continue;
					}
					object found = element.FindByName<object>(name);
					if (found != null)
					{
						return found;
					}
				}
				return null;
			}
		}
	}
}
