using System.Reflection;

namespace CtxRegistryInfo
{
    /// <summary>
    /// Version details of an installed product.
    /// </summary>
    public class CtxRegistryInfoProduct
    {
        public string Version;
        public string InstallBuild;
    }

    public static class CtxRegistryInfoModule
    {
        /// <summary>
        /// This program's details, taken from the running assembly's version, since no installer
        /// writes registry values for it.
        /// </summary>
        public static CtxRegistryInfoProduct MelmeNex
        {
            get
            {
                System.Version v = Assembly.GetExecutingAssembly().GetName().Version;
                return new CtxRegistryInfoProduct { Version = v.Major + "." + v.Minor, InstallBuild = v.Build.ToString() };
            }
        }
    }
}
