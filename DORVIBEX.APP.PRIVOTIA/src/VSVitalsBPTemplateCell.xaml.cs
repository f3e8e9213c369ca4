/*
 * Displays one blood pressure reading as "systolic/diastolic" text, a category label and, when
 * shown, a half-circle gauge with two needles over colored bands. The constructor builds the gauge
 * through GetBloodPressureGauge, using the same colors as the legend boxes. On each binding
 * change, OnBindingContextChanged reads both vitals from the bound view model, moves the needles
 * by their index in the pointer list that builder creates, and labels the reading with
 * GetDescription. Either tap handler shows the stored disclosure text in an alert, or a fixed
 * message when none was stored.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;
using Syncfusion.SfGauge.XForms;

namespace DORVIBEX.APP.PRIVOTIA
{
	public partial class VSVitalsBPTemplateCell : ViewCell
	{
		/// <summary>
		/// Set only when a reading parses; both tap handlers store the default message here when it
		/// is null or empty, so later taps reuse it.
		/// </summary>
		string VitalsDisclosure { get; set; }
		public VSVitalsBPTemplateCell()
		{
			InitializeComponent();
			// iOS always shows the gauge at height 50. Other platforms ask IStateService whether
			// to hide it, and when hidden they enlarge the labels instead. The arguments 80 and
			// 120 are only the first diastolic and systolic needle positions.
			if(Device.OS == TargetPlatform.iOS)
			{
				SystolicGauge.HeightRequest = 50; 
				SystolicGauge.Scales = GetBloodPressureGauge(80, 120);
				SystolicGauge.GaugeType = GaugeType.East;
			}else if(DependencyService.Get<IStateService>().HideGauges())
			{
				SystolicGauge.IsVisible = false;
				SystolicLbl.FontSize = 30; 
				BPDescriptionLbl.FontSize = 10; 
			}else{
				SystolicGauge.HeightRequest = 85; 
				SystolicGauge.Scales = GetBloodPressureGauge(80, 120);
				SystolicGauge.GaugeType = GaugeType.East;
			}


			// The legend boxes reuse the gauge band colors, so each box matches its band.
			NormalBox.Color = normalCol;
			PreHyperBox.Color = prehyperCol;
			HighStage1Box.Color = highStage1Col;
			HighStage2Box.Color = highStage2Col;
			HighCrisisBox.Color = highCrisisCol;
		}

		/// <summary>
		/// Field initializers run before the constructor body even though they are declared after
		/// it, so these colors are set by the time the constructor and GetBloodPressureGauge read
		/// them.
		/// </summary>
		Xamarin.Forms.Color normalCol = Xamarin.Forms.Color.FromHex("#4CAF50");
		Xamarin.Forms.Color prehyperCol = Xamarin.Forms.Color.FromHex("#B2DFDB");
		Xamarin.Forms.Color highStage1Col = Xamarin.Forms.Color.FromHex("#BDBDBD");
		Xamarin.Forms.Color highStage2Col = Xamarin.Forms.Color.FromHex("#009688");
        Xamarin.Forms.Color highCrisisCol = Xamarin.Forms.Color.FromHex("#00796B");


		string GetDescription(double systoD, double diastD)
		{
			// Kept only when systolic is below 120 and diastolic below 80, for example 118/76.
			var description = "Normal";  
			// The first matching branch wins, checked from Hypertensive Crisis downward, so the
			// higher category of the two readings is given. For example, 130/70 gives
			// Prehypertension and 142/84 gives High Blood Pressure Stage 1.
			if (systoD >= 180 || diastD >= 110)
			{
				description = "Hypertensive Crisis";
			}
			else if (systoD >= 160 && systoD < 180 || diastD >= 100 && diastD < 110)
			{
				description = "High Blood Pressure Stage 2"; 
			}
			else if (systoD >= 140 && systoD < 160 || diastD >= 90 && diastD < 100)
			{
				description = "High Blood Pressure Stage 1"; 
			}
			else if (systoD >= 120 && systoD < 140 || diastD >= 80 && diastD < 90)
			{
				description = "Prehypertension"; 
			}

			return description; 
		}


		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			// The cast gives null for any other context type, and then the cell is left unchanged.
			var item = this.View.BindingContext as VSVitalsBPViewModel;


			if (item != null)
			{
				try{
					// A failure anywhere in parsing or lookup clears the cell's reading.
					List<Models.VisitVital> vitals = item.Vitals.vitals.ToList<Models.VisitVital>();
					// Takes the first space-separated token, so "120 mmHg" becomes 120. If no
					// vital has this name, Find returns null, the catch handles it, and the labels
					// are cleared.
					var systo = Convert.ToDouble(vitals.Find(e => e.name == "Systolic").value.Split(' ')[0]);
					var diast = Convert.ToDouble(vitals.Find(e => e.name == "Diastolic").value.Split(' ')[0]);
					if(SystolicGauge.IsVisible)
					{
						// Index 4 is the diastolic needle and index 9 the systolic needle, by the
						// order GetBloodPressureGauge adds pointers; changing that order would
						// move range bands instead of needles.
						SystolicGauge.Scales[0].Pointers[4].Value = diast; 
						SystolicGauge.Scales[0].Pointers[9].Value = systo; 
					}					
					SystolicLbl.Text = systo.ToString() + "/" + diast.ToString();
					BPDescriptionLbl.Text = GetDescription (systo, diast);
					VitalsDisclosure = item.Vitals.vitalExclaimer; 
				}catch (Exception e)
				{
					if(SystolicGauge.IsVisible)
					{
						// Both needles go back to the scale start, 40.
						SystolicGauge.Scales[0].Pointers[4].Value = SystolicGauge.Scales[0].StartValue;
						SystolicGauge.Scales[0].Pointers[9].Value = SystolicGauge.Scales[0].StartValue;
					}
					SystolicLbl.Text = string.Empty;
					BPDescriptionLbl.Text = string.Empty;
				}
			}
		}

		/// <summary>
		/// Shows the alert with an empty title.
		/// </summary>
		async void Handle_Clicked(object sender, System.EventArgs e)
		{
			if(String.IsNullOrEmpty(VitalsDisclosure))
			{
				VitalsDisclosure = "Your most recent vital readings are listed below. You can see how many of your readings compare to standard normal ranges by showing each vital history. Of course, what's 'normal' varies for every individual. Please consult your doctor to best determine what is truly normal for you.";
			}

			await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", VitalsDisclosure, "OK");  
		}


		protected async void OnVitalsDisclosureTapped(object sender, EventArgs e)
		{
			if(String.IsNullOrEmpty(VitalsDisclosure))
			{
				VitalsDisclosure = "Your most recent vital readings are listed below. You can see how many of your readings compare to standard normal ranges by showing each vital history. Of course, what's 'normal' varies for every individual. Please consult your doctor to best determine what is truly normal for you.";
			}


			await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", VitalsDisclosure, "OK");
		}


		/// <summary>
		/// Builds one scale from 40 to 185, starting at 180 degrees and sweeping 180 degrees, with
		/// ticks and labels hidden. Each range pointer's Value is the top of a category band.
		/// Values past the last band show the rim color, which is the crisis color. The systolic
		/// bands are drawn at half the thickness of the diastolic bands.
		/// </summary>
		private ObservableCollection<Scale> GetBloodPressureGauge(double diaVal, double systoVal)
		{

			ObservableCollection<Scale> BloodPressureScaleCollection = 
				new ObservableCollection<Scale>();

			Scale innerScale = new Scale();
			innerScale.StartValue = 40;
			innerScale.EndValue = 185;
			innerScale.StartAngle = 180;
			innerScale.SweepAngle = 180;
			innerScale.RimThickness = 40;
			innerScale.RimColor = highCrisisCol;

			NeedlePointer diapointer7 = new NeedlePointer();
			diapointer7.Value = diaVal;
			// OnPlatform takes iOS, Android and Windows Phone values in that order, so the needle
			// is 5 thick on iOS.
			diapointer7.Thickness = Device.OnPlatform(5, 2, 1);
			diapointer7.KnobRadius = Device.OnPlatform(5, 2, 1);
			diapointer7.LengthFactor = Device.OnPlatform(1, 1, 1);
			diapointer7.Color = Color.FromRgb(226, 226, 226);
			diapointer7.KnobColor = Color.FromRgb(226, 226, 226);

			RangePointer diarange7 = new RangePointer();
			// 79 ends the normal diastolic band, in line with GetDescription, where 80 begins
			// Prehypertension.
			diarange7.Value = 79;
			diarange7.Color = normalCol;
			diarange7.Thickness = 40;

			RangePointer diarange8 = new RangePointer();
			diarange8.Value = 89;
			diarange8.Color = prehyperCol;
			diarange8.Thickness = 40;

			RangePointer diarange9 = new RangePointer();
			diarange9.Value = 99;
			diarange9.Color = highStage1Col;
			diarange9.Thickness = 40;

			RangePointer diarange10 = new RangePointer();
			diarange10.Value = 109;
			diarange10.Color = highStage2Col;
			diarange10.Thickness = 40;

			NeedlePointer systopointer = new NeedlePointer();
			systopointer.Value = systoVal;
			systopointer.Thickness = Device.OnPlatform(5, 2, 1);
			systopointer.KnobRadius = Device.OnPlatform(5, 2, 1);
			systopointer.LengthFactor = Device.OnPlatform(1, 1, 1);
			systopointer.Color = Color.FromRgb(226, 226, 226);
			systopointer.KnobColor = Color.FromRgb(226, 226, 226);

			RangePointer systorange1 = new RangePointer();
			// 119 ends the normal systolic band, since 120 begins Prehypertension in
			// GetDescription.
			systorange1.Value = 119;
			systorange1.Color = normalCol;
			systorange1.Thickness = 20;

			RangePointer systorange2 = new RangePointer();
			systorange2.Value = 139;
			systorange2.Color = prehyperCol;
			systorange2.Thickness = 20;

			RangePointer systorange3 = new RangePointer();
			systorange3.Value = 159;
			systorange3.Color = highStage1Col;
			systorange3.Thickness = 20;

			RangePointer systorange4 = new RangePointer();
			systorange4.Value = 179;
			systorange4.Color = highStage2Col;
			systorange4.Thickness = 20;

			// Bands are added from widest to narrowest, each ahead of its needle. This places the
			// diastolic needle at index 4 and the systolic needle at index 9, which
			// OnBindingContextChanged relies on.
			List<Pointer> pointerList = new List<Pointer>();
			pointerList.Add(diarange10);
			pointerList.Add(diarange9);
			pointerList.Add(diarange8);
			pointerList.Add(diarange7);
			pointerList.Add(diapointer7);
			pointerList.Add(systorange4); 
			pointerList.Add(systorange3); 
			pointerList.Add(systorange2); 
			pointerList.Add(systorange1); 
			pointerList.Add(systopointer); 
			innerScale.Pointers = pointerList;
			innerScale.ShowTicks = false;
			innerScale.ShowLabels = false;
			BloodPressureScaleCollection.Add(innerScale);
			return BloodPressureScaleCollection;

		}
	}
}
