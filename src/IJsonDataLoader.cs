/*
 * Loads JSON data by path into a requested type, at once or through a callback, plus a capability
 * query.
 */
namespace Bellanor.Core
{
    public interface IJsonDataLoader
    {
        bool CanLoadJson(string path, System.Type type, params AssetLoadOption[] options);
        object LoadJsonData(string path, System.Type type, params AssetLoadOption[] options);
        void LoadJsonDataAsync(string path, System.Type type, LoadAssetCallback<object> callback, params AssetLoadOption[] options);
    }
}
