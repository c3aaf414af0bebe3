/*
 * Debug tool for listing, saving, loading and deleting save snapshots, and exporting or importing
 * their raw data. Loading takes a snapshot ID, while the other calls take snapshot info objects.
 */
using System.Collections.Generic;

namespace Bellanor.Core.Serialization
{
    public interface IDebugSaveUtility
    {
        IList<KoSaveSnapshotInfo>      GetSaveSnapshots();

        void                           SaveSnapshot(KoSaveSnapshotInfo snapshotInfo);
        void                           LoadSnapshot(string            snapshotID);

        void                           DeleteSnapshot(KoSaveSnapshotInfo snapshot);

        KoSaveSnapshotExport           GetRawSnapshotData(KoSaveSnapshotInfo snapshot);
        void                           AddRawSnapshotData(KoSaveSnapshotExport snapshotExport);
    }
}
