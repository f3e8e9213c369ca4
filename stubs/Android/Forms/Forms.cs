// Stand-in for Xamarin.Forms.Forms (Xamarin.Forms, Android platform): Init installs the platform
// services Xamarin.Forms runs on (main thread, timers, sizes, the screen), registers the
// [assembly: Export*/Dependency] types of the loaded assemblies, and shows the pages' alerts and
// action sheets on the phone.
using System;
using System.Linq;
using System.Threading;
using Android.App;
using Android.OS;
using Phone;
using Xamarin.Forms.Internals;
using Context = global::Android.Content.Context;

namespace Xamarin.Forms
{
    public static class Forms
    {
        static readonly object DialogSubscriber = new object();

        public static Context Context { get; private set; }

#pragma warning disable CS0067 // raised when a renderer makes a native view; the phone makes none
        public static event EventHandler<ViewInitializedEventArgs> ViewInitialized;
#pragma warning restore CS0067

        /// <summary>Called on the phone's UI thread: its thread and SynchronizationContext become the main thread.</summary>
        public static void Init(Activity activity, Bundle bundle)
        {
            Context = activity;
            var services = new AndroidPlatformServices(Thread.CurrentThread, SynchronizationContext.Current ?? new SynchronizationContext(), activity);
            Device.PlatformServices = services;
            Device.Info = new PhoneDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Ticker.SetDefault(services.CreateTicker());
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            SubscribeDialogs();
        }

        static void SubscribeDialogs()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(DialogSubscriber, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(DialogSubscriber, Page.ActionSheetSignalName);

            MessagingCenter.Subscribe<Page, AlertArguments>(DialogSubscriber, Page.AlertSignalName, (page, args) =>
                DeviceState.ShowDialog(args.Title, args.Message, args.Accept, args.Cancel).ContinueWith(answer =>
                    Device.BeginInvokeOnMainThread(() => args.SetResult(args.Accept != null && answer.Result == args.Accept))));

            MessagingCenter.Subscribe<Page, ActionSheetArguments>(DialogSubscriber, Page.ActionSheetSignalName, (page, args) =>
                DeviceState.ShowDialog(args.Title, null, args.Buttons.Concat(new[] { args.Destruction, args.Cancel }).ToArray()).ContinueWith(answer =>
                    Device.BeginInvokeOnMainThread(() => args.SetResult(answer.Result))));
        }
    }
}
