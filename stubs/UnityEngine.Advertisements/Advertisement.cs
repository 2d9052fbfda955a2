// Stand-in for the Unity engine: Unity Ads' namespace, which src only names in `using` lines.
namespace UnityEngine.Advertisements
{
    public static class Advertisement { }
}
