/*
 * Attributes that tag a helpee's methods as the save or load routine for one format version, given
 * as a string or uint; KoSerializationHelper collects them by type.
 */
namespace Bellanor.Core.Serialization
{
    public class VersionedSaveMethod : VersionedMethod
    {
        public VersionedSaveMethod(string versionStr)
            : base(versionStr)
        {
        }

        public VersionedSaveMethod(uint versionUInt32)
            : base(versionUInt32)
        {
        }
    }

    public class VersionedLoadMethod : VersionedMethod
    {
        public VersionedLoadMethod(string versionStr)
            : base(versionStr)
        {
        }

        public VersionedLoadMethod(uint versionUInt32)
            : base(versionUInt32)
        {
        }
    }
}
