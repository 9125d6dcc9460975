// Stand-in for Firebase Analytics and the SimpleSpinner asset: src/ imports these namespaces but
// uses nothing from them, so each only has to exist (one placeholder type each).
namespace Firebase.Analytics
{
    public static class FirebaseAnalyticsPlaceholder
    {
    }
}

namespace Assets.SimpleSpinner
{
    public static class SimpleSpinnerPlaceholder
    {
    }
}
