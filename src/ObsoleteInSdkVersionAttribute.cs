using System;

namespace Bellanor.Core
{
    /// <summary>
    /// Marks a member as obsolete from the given SDK version on.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class ObsoleteInSdkVersionAttribute : Attribute
    {
        public readonly Version version;

        public ObsoleteInSdkVersionAttribute(string versionStr)
        {
            version = new Version(versionStr);
        }
    }
}
