// Stand-in for the Facebook SDK for Unity: app events are kept in memory (nothing is sent).
using System.Collections.Generic;

namespace Facebook.Unity
{
    public sealed class FB
    {
        // Stand-in only: every logged app event, in order.
        public static readonly List<(string Name, float? ValueToSum, Dictionary<string, object> Parameters)> LoggedEvents =
            new List<(string, float?, Dictionary<string, object>)>();

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            LoggedEvents.Add((logEvent, valueToSum, parameters));
        }
    }
}
