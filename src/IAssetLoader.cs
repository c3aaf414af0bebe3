/*
 * Loads assets by path and type, either at once or through a callback, plus a query of whether it
 * can handle a given path, type and options.
 */
namespace Bellanor.Core
{
    public interface IAssetLoader
    {
        bool CanLoadAsset(string path, System.Type type, params AssetLoadOption[] options);
        object LoadAsset(string path, System.Type type, params AssetLoadOption[] options);
        void LoadAssetAsync(string path, System.Type type, LoadAssetCallback<object> callback, params AssetLoadOption[] options);
    }
}
