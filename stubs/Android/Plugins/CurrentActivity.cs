// Stand-in for Plugin.CurrentActivity: the activity in front. The Activity stand-in sets it when
// the phone creates or starts an activity.
using Android.App;

namespace Plugin.CurrentActivity
{
    public static class CrossCurrentActivity
    {
        public static CurrentActivityImplementation Current { get; } = new CurrentActivityImplementation();
    }

    public class CurrentActivityImplementation
    {
        public Activity Activity { get; set; }
    }
}
