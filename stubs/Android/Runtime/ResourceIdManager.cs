// Stand-in for Android.Runtime.ResourceIdManager: written for this app's calls; not the maker's code.
namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>Does nothing: resource ids are not remapped here.</summary>
        public static void UpdateIdValues() { }
    }
}
