// Stand-in for LocaliaCore, the maker's own core plug-in, which is not to be had here. Its version
// check always refuses, so the expiry check in EntryPoint.Load stays in force.
namespace LocaliaCore
{
    public static class API
    {
        public static bool is_Core_VersionSatisfy(string minVersion, string maxVersion) => false;
    }
}
