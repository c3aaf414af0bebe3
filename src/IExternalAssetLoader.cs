/*
 * Loader for assets addressed by a Uri, offering an ability check and callback-based loading only.
 */
using System;

namespace Bellanor.Core
{
    public interface IExternalAssetLoader
    {
        bool CanLoadExternalAsset(Uri uri, Type type, params AssetLoadOption[] options);
        void LoadExternalAssetAsync(Uri uri, Type type, LoadAssetCallback<object> callback, params AssetLoadOption[] options);
    }
}
