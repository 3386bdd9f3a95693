/*
 * Reads three appSettings keys once, when the struct's static fields are first used; a missing key
 * leaves its field null.
 */
using System.Configuration;

namespace Microsoft.MSRA.MS2.LLK.Data
{
    public struct PackageSetting
    {
        public static string PackagePath
            = ConfigurationManager.AppSettings["PackagePath"];

        public static string PackageDataFile
            = ConfigurationManager.AppSettings["PackageDataFile"];

        public static string DefaultPackageName
            = ConfigurationManager.AppSettings["DefaultPackageName"];
    }
}
