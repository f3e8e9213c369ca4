// Stand-in for Xamarin.Forms.ExportRendererAttribute (Xamarin.Forms, Android platform): names the
// renderer of an element type; Forms.Init registers them with Xamarin.Forms' Registrar.
using System;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }
}
