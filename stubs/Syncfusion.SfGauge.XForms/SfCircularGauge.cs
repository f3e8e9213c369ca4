// Stand-in for Syncfusion's SfCircularGauge (the Syncfusion.SfGauge.XForms package): a circular
// gauge holding the scales and pointers that the vitals cells build; the phone shows the values.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.SfGauge.XForms
{
    public enum GaugeType
    {
        Default,
        North,
        South,
        East,
        West,
        Semi
    }

    public class SfCircularGauge : View
    {
        public static readonly BindableProperty ScalesProperty =
            BindableProperty.Create(nameof(Scales), typeof(ObservableCollection<Scale>), typeof(SfCircularGauge), null);

        public static readonly BindableProperty GaugeTypeProperty =
            BindableProperty.Create(nameof(GaugeType), typeof(GaugeType), typeof(SfCircularGauge), GaugeType.Default);

        public ObservableCollection<Scale> Scales
        {
            get { return (ObservableCollection<Scale>)GetValue(ScalesProperty); }
            set { SetValue(ScalesProperty, value); }
        }

        public GaugeType GaugeType
        {
            get { return (GaugeType)GetValue(GaugeTypeProperty); }
            set { SetValue(GaugeTypeProperty, value); }
        }
    }

    public class Scale
    {
        public double StartValue { get; set; }
        public double EndValue { get; set; } = 100;
        public double StartAngle { get; set; }
        public double SweepAngle { get; set; }
        public double RimThickness { get; set; }
        public Color RimColor { get; set; }
        public bool ShowTicks { get; set; } = true;
        public bool ShowLabels { get; set; } = true;
        public List<Pointer> Pointers { get; set; } = new List<Pointer>();
    }

    public abstract class Pointer
    {
        public double Value { get; set; }
        public Color Color { get; set; }
        public double Thickness { get; set; }
    }

    /// <summary>A band drawn from the scale's start up to Value.</summary>
    public class RangePointer : Pointer
    {
    }

    public class NeedlePointer : Pointer
    {
        public double KnobRadius { get; set; }
        public double LengthFactor { get; set; }
        public Color KnobColor { get; set; }
    }
}
