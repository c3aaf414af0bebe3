namespace Bellanor.Core.Serialization
{
    /// <summary>
    /// Describes one save snapshot; LoadSnapshot takes its id.
    /// </summary>
    public struct KoSaveSnapshotInfo
    {
        public string id;
    }
}
