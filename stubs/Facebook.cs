// Stand-in for the Facebook SDK for Unity: app events are not sent anywhere.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public sealed class FB
    {
        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
        }
    }
}
