// Stand-in for the Microsoft App Center SDK (an analytics and crash reporting service, not rebuilt):
// events and errors are written to the trace output instead of being sent.
using System.Diagnostics;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static bool Started { get; private set; }

        public static void Start(string appSecret, params Type[] services)
        {
            Started = true;
            Trace.WriteLine("App Center start: " + string.Join(", ", services.Select(s => s.Name)));
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name) => Trace.WriteLine("App Center event: " + name);
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception) => Trace.WriteLine("App Center error: " + exception);
    }
}
