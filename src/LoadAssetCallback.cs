/*
 * Callback that receives the result of an asynchronous load, typed by T.
 */
namespace Bellanor.Core
{
    public delegate void LoadAssetCallback<T>(T result);
}
