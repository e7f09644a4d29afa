// Stands in for the Android runtime's resource id manager, which the head's generated
// Resource.Designer.cs calls.
namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        // The ids in Resource.Designer.cs are final on this host: there is nothing to update.
        public static void UpdateIdValues()
        {
        }
    }
}
