// Stand-in for Android starting the app: the launcher activity (MainActivity) is created and
// taken through onCreate and onStart on the UI thread; `quit` takes it through onStop.
using System;

namespace Phone
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var code = PhoneHost.Run(args, () =>
            {
                var activity = new DORVIBEX.APP.PRIVOTIA.Droid.MainActivity();
                activity.PerformCreate(null);
                activity.PerformStart();
                return activity.PerformStop;
            });
            Environment.Exit(code);
            return code;
        }
    }
}
