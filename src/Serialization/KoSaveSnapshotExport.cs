using System.Collections.Generic;

namespace Bellanor.Core.Serialization
{
    /// <summary>
    /// A snapshot with its saved data, as exported from one device and added on another.
    /// </summary>
    public struct KoSaveSnapshotExport
    {
        public KoSaveSnapshotInfo info;
        public Dictionary<string, string> data;
    }
}
