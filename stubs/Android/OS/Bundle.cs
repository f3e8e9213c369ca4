// Stand-in for Android.OS.Bundle (Mono.Android): the state an activity saved before the system
// destroyed it. The phone starts the app fresh, so the app is always handed null.
namespace Android.OS
{
    public class Bundle
    {
    }
}
