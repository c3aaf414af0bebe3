using System;

namespace Bellanor.Core
{
    /// <summary>
    /// This attribute is used to version a method. 
    /// </summary>
    [AttributeUsage( AttributeTargets.Method,  AllowMultiple = true)]
    public class VersionedMethod : Attribute
    {

        public Version version;
        /// <summary>
        /// Both sides are masked the same way before comparing. Which parts of a Version each bit
        /// covers depends on Version.Mask.
        /// </summary>
        public UInt32 versionMask = Version.MASK_NO_BUILD;

        public VersionedMethod ( string versionStr )
        {
            version = new Version ( versionStr );
        }

        public VersionedMethod ( UInt32 versionUInt32 )
        {
            version = new Version ( versionUInt32 );
        }

        /// <summary>
        /// Checks to see if a method should be used based on the supplied version. 
        /// Versioned methods only execute if the supplied version matches the method's version once both are masked with versionMask.
        /// </summary>
        public bool CanUseVersion ( Version version )
        {
            // AllowMultiple lets one method carry several tags, so it runs for any version that
            // matches one of them.
            return this.version.Mask ( versionMask ) == version.Mask ( versionMask );
        }
    }
}
