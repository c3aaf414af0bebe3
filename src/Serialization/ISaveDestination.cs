/*
 * Storage backend that saves, loads and erases string-keyed string data and reports its container
 * type.
 */
using System.Collections.Generic;

namespace Bellanor.Core.Serialization
{
    public interface ISaveDestination
    {
        SaveContainerType saveContainerType
        {
            get;
        }

        void Save(Dictionary<string, string> data);
        Dictionary<string, string> Load();
        void ClearSaveData();
    }

    public enum SaveContainerType
    {
        Raw,
        Groups,
    }
}
