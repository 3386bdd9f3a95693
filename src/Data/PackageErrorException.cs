/*
 * Three exception types for package setting, lookup and load failures, each reporting a fixed
 * message.
 */
using System;

namespace Microsoft.MSRA.MS2.LLK.Data
{
    public class PackageSettingErrorException : Exception
    {
        /// <summary>
        /// Overriding Message means the text is always this string, whatever the base Exception
        /// holds.
        /// </summary>
        public override string Message
        {
            get { return "The package setting is error"; }
        }
    }

    public class PackageNotFoundException : Exception
    {
        public override string Message
        {
            get { return "The package is not Found"; }
        }
    }

    public class PackageLoadErrorException : Exception
    {
        public override string Message
        {
            get { return "Load the package error"; }
        }
    }
}
