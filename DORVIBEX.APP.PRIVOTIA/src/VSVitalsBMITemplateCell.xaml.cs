/*
 * Shows one BMI reading in a list cell as a number, a category word and, unless gauges are hidden,
 * a semicircular gauge whose needle marks the value. The constructor picks the layout once. On iOS
 * and in the default case it builds the gauge; when the state service asks to hide gauges it
 * stacks larger, centred labels instead. Each time the binding context changes, the cell looks up
 * the "BMI Calculated" entry, moves the needle and fills both labels. The needle update depends on
 * the needle staying third in the pointer list that GetBmiGauge builds.
 */
#region namespaces
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Syncfusion.SfGauge.XForms;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#endregion

namespace DORVIBEX.APP.PRIVOTIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VSVitalsBMITemplateCell : ViewCell
    {
        #region Fields
        /// <summary>
        /// These three colours are shared by the legend boxes and the gauge bands, so both always
        /// show the same colours.
        /// </summary>
        private Color normalCol = Color.FromHex("#4CAF50");

        private Color underweightCol = Color.FromHex("#B2DFDB");

        private Color overweightCol = Color.FromHex("#00796B");

        #endregion

        #region Constructors
        public VSVitalsBMITemplateCell()
        {
            InitializeComponent();

            // The hide-gauges setting is only checked off iOS, so iOS always shows the gauge, at a
            // smaller height.
            if (Device.OS == TargetPlatform.iOS)
            {
                BmiGauge.HeightRequest = 50;
            
                // 26.12 is only the needle's starting position; OnBindingContextChanged moves it
                // once data arrives.
                BmiGauge.Scales = GetBmiGauge(26.12);
                BmiGauge.GaugeType = GaugeType.Semi;
            }
            else if (DependencyService.Get<IStateService>().HideGauges())
            {
                // Once the gauge is hidden, the labels are stacked vertically and enlarged to
                // stand in for it.
                this.BMILblStack.Orientation = StackOrientation.Vertical;
                this.BmiGauge.IsVisible = false;
                this.BMILbl.FontSize = 30;
                this.BMILbl.HorizontalTextAlignment = TextAlignment.Center;
                this.BMIDescrLbl.FontSize = 10;
                this.BMIDescrLbl.HorizontalTextAlignment = TextAlignment.Center;
            }
            else
            {
                BmiGauge.HeightRequest = 85;
                BmiGauge.Scales = GetBmiGauge(26.12);
                BmiGauge.GaugeType = GaugeType.Semi;
            }

            this.UnderweightBox.Color = underweightCol;
            this.NormalBmiBox.Color = normalCol;
            this.OverweightBox.Color = overweightCol;
        }

        #endregion

        #region Functions

        /// <summary>
        /// Any value below 18.5, including zero or a negative number, stays "Underweight". For
        /// example, 18.4 gives "Underweight", 22 gives "Normal" and 26.12 gives "Overweight".
        /// </summary>
        private string GetDescription(double bmiD)
        {
            var desc = "Underweight";

            // Values from 18.5 up to but not including 25 count as "Normal".
            if (bmiD >= 18.5 && bmiD < 25)
            {
                desc = "Normal";
            }

            else if (bmiD >= 25)
            {
                desc = "Overweight";
            }

            return desc;
        }

        #endregion

        #region Binding Changed

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The context is read from the cell's View, so any other view-model type leaves the
            // labels unchanged.
            var vm = this.View.BindingContext as VSVitalsBMIViewModel;
            if (vm != null)
            {
                try
                {
                    // Find returns null when no "BMI Calculated" entry exists; the following
                    // dereference then throws and the catch below clears the cell's text.
                    var bmi = vm.Vitals.vitals.ToList().Find(e => e.name == "BMI Calculated");

                    // A missing or non-numeric value throws here, and the catch below then resets
                    // the display.
                    var bmiD = Convert.ToDouble(bmi.value);
                    
                    // The gauge is only touched when visible, because its Scales are only built in
                    // the visible layouts.
                    if (this.BmiGauge.IsVisible)
                    {
                        // Updates the BMI Gauge
                        this.BmiGauge.Scales[0].Pointers[2].Value = bmiD;
                    }
                    
                    BMILbl.Text = bmi.value;
                    // With the gauge visible, 22 shows as "22" followed by "/ Normal". With it
                    // hidden, only "Normal" is shown.
                    BMIDescrLbl.Text = (this.BmiGauge.IsVisible? "/ " : "") + this.GetDescription(bmiD);
                }

                catch (Exception)
                {
                    if (this.BmiGauge.IsVisible)
                    {
                        // The needle is parked at the scale start, which is 10, so no stale
                        // reading stays on display.
                        this.BmiGauge.Scales[0].Pointers[2].Value = this.BmiGauge.Scales[0].StartValue;
                    }

                    BMILbl.Text = string.Empty;
                    BMIDescrLbl.Text = string.Empty;
                } 
            }
        }

        #endregion

        #region Layout
        /// <summary>
        /// Wired to a tap on the BMI area, this shows a fixed explanation and waits until it is
        /// dismissed.
        /// </summary>
        async protected void OnBMITapped(object sender, EventArgs e)
        {
            var desc = "Body mass index (BMI) is a measure of body fat based " +
                       "on height and weight that applies to adult men and women.";
            await Application.Current.MainPage.DisplayAlert(
                "",
                desc,
                "OK");
        }

        /// <summary>
        /// The rim is painted in the overweight colour across 10–40. The range pointers at 24.9 and
        /// 18.4 lay the normal and underweight colours over the lower part of the arc. The needle
        /// must stay at index 2.
        /// </summary>
        private ObservableCollection<Scale> GetBmiGauge(double val)
        {
            ObservableCollection<Scale> scale = new ObservableCollection<Scale>();
            scale.Add(new Scale()
            {
                StartValue = 10,
                EndValue = 40,
                StartAngle = 180,
                SweepAngle = 180,
                RimThickness = 40,
                RimColor = overweightCol,
                Pointers = new List<Pointer>()
                {
                    new RangePointer() { Value = 24.9,  Color = normalCol, Thickness = 40 },
                    new RangePointer() { Value = 18.4, Color = underweightCol, Thickness = 40 },
                    new NeedlePointer() { Value = val, Thickness = Device.OnPlatform<int>(5, 2, 1), KnobRadius = Device.OnPlatform<int>(5, 2, 1), LengthFactor = Device.OnPlatform<int>(1, 1, 1), Color = Color.FromRgb(226, 226, 226), KnobColor = Color.FromRgb(226, 226, 226)},
                },
                ShowTicks = false,
                ShowLabels = false
            });

            return scale;
        }
        #endregion
    }
}
