/*
 * Registers pluggable loaders and sends each typed load request to the first matching one. There
 * are three kinds: project assets, JSON data and external URIs. A loader is stored in every list
 * whose interface it implements, and each GetXForRequest method asks the loaders of its list, in
 * registration order, whether they can handle the path or URI, the requested type and the options.
 * The Load methods pass the request to that loader. When no loader matches, they return or call
 * back with the fallback found in the options, or default(T) if there is none. FindLoadOption and
 * GetFallback search the options array that is passed through every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bellanor.Core
{
    /// <summary>
    /// Base type for the options array. Subclasses with no fields act as flags: their presence in
    /// the array is the signal, and FindLoadOption can locate them by type.
    /// </summary>
    public abstract class AssetLoadOption
    {
    }

    /// <summary>
    /// Carries no data. Only its presence among the options matters.
    /// </summary>
    public sealed class SkipCacheLoadOption : AssetLoadOption
    {
    }

    /// <summary>
    /// Tells KoAssetLoader to cache the external asset after it has downloaded.
    /// If you don't want to cache the result after it has downloaded, don't include this option.
    /// This option has no effect if the result is already cached. 
    /// </summary>
    public sealed class CacheExternalAssetOption : AssetLoadOption
    {
    }

    /// <summary>
    /// Supplies the value the static KoAssetLoader load methods return or pass back when no loader
    /// accepts the request. The non-generic interface lets GetFallback(Type, ...) find it without
    /// knowing T.
    /// </summary>
    public sealed class FallbackLoadOption<T> : AssetLoadOption, IFallbackLoadOption
    {
        public readonly T fallback;

        public FallbackLoadOption(T fallback)
        {
            this.fallback = fallback;
        }

        /// <summary>
        /// Reports the declared T rather than the runtime type of the stored value.
        /// GetFallback(Type, ...) matches on this type.
        /// </summary>
        Type IFallbackLoadOption.fallbackType
        {
            get
            {
                return typeof(T);
            }
        }

        object IFallbackLoadOption.fallback
        {
            get
            {
                return fallback;
            }
        }
    }

    public static class KoAssetLoader
    {
        /// <summary>
        /// Order matters: the GetXForRequest methods pick the earliest loader in a list that
        /// accepts a request. These lists are public, so entries can also be added directly and
        /// skip the duplicate check.
        /// </summary>
        public static List<IAssetLoader> assetLoaders = new List<IAssetLoader> ();
        public static List<IJsonDataLoader> jsonDataLoaders = new List<IJsonDataLoader> ();
        public static List<IExternalAssetLoader> externalAssetLoaders = new List<IExternalAssetLoader> ();

        /// <summary>
        /// One object can join up to all three lists, one for each loader interface it implements.
        /// An object that implements none of them is ignored.
        /// </summary>
        public static void AddLoaderIfNew( object loader )
        {
            if( loader is IAssetLoader)
            {
                // Duplicates are detected by exact runtime type, not by reference. A second
                // instance of a type already registered is dropped, while an instance of a
                // subclass is still added.
                if(!assetLoaders.Where(existingLoader => existingLoader.GetType() == loader.GetType()).Select(existingLoader => loader).Any())
                {
                    assetLoaders.Add ( loader as IAssetLoader );
                }
            }
            if ( loader is IJsonDataLoader )
            {
                if ( !jsonDataLoaders.Where(existingLoader => existingLoader.GetType() == loader.GetType()).Select(existingLoader => loader).Any() )
                {
                    jsonDataLoaders.Add ( loader as IJsonDataLoader );
                }
            }
            if ( loader is IExternalAssetLoader )
            {
                if ( !externalAssetLoaders.Where(existingLoader => existingLoader.GetType() == loader.GetType()).Select(existingLoader => loader).Any() )
                {
                    externalAssetLoaders.Add ( loader as IExternalAssetLoader );
                }
            }
        }

        public static IAssetLoader GetAssetLoaderForRequest<T>(string path, params AssetLoadOption[] options)
        {
            IAssetLoader loader = null;
            // Linear scan. Null entries are skipped, and the first loader whose CanLoadAsset
            // returns true wins. With an empty list the result is null.
            for (int i = 0; i < assetLoaders.Count; i++)
            {
                IAssetLoader candidateLoader = assetLoaders[i];
                if (candidateLoader != null && candidateLoader.CanLoadAsset(path, typeof(T), options))
                {
                    loader = candidateLoader;
                    break;
                }
            }
            return loader;
        }

        public static IJsonDataLoader GetJsonDataLoaderForRequest<T>(string path, params AssetLoadOption[] options)
        {
            IJsonDataLoader loader = null;
            for (int i = 0; i < jsonDataLoaders.Count; i++)
            {
                IJsonDataLoader candidateLoader = jsonDataLoaders[i];
                if (candidateLoader != null && candidateLoader.CanLoadJson(path, typeof(T), options))
                {
                    loader = candidateLoader;
                    break;
                }
            }
            return loader;
        }

        public static IExternalAssetLoader GetExternalAssetLoaderForRequest<T>(Uri uri, params AssetLoadOption[] options)
        {
            IExternalAssetLoader loader = null;
            for ( int i = 0; i < externalAssetLoaders.Count; i++ )
            {
                IExternalAssetLoader candidateLoader = externalAssetLoaders[i];
                if ( candidateLoader != null && candidateLoader.CanLoadExternalAsset(uri, typeof(T), options) )
                {
                    loader = candidateLoader;
                    break;
                }
            }
            return loader;
        }

        public static T LoadAsset<T>(string path, params AssetLoadOption[] options)
        {
            // The fallback is taken first and is kept only when no loader matches. A matched
            // loader's result replaces it in every case.
            T result = GetFallback<T>(options);
            IAssetLoader loader = GetAssetLoaderForRequest<T>(path, options);
            
            if (loader != null)
            {
                // The loader returns object, so the result is cast to T here.
                result = (T)loader.LoadAsset(path, typeof(T), options);
            }

            return result;
        }

        /// <summary>
        /// The callback runs exactly once on either path. When no loader matches, it runs at once
        /// with the fallback, before this method returns. A null callback is allowed and simply not
        /// called.
        /// </summary>
        public static void LoadAssetAsync<T>(string path, LoadAssetCallback<T> callback, params AssetLoadOption[] options)
        {
            IAssetLoader loader = GetAssetLoaderForRequest<T>(path, options);
            if (loader != null)
            {
                // The wrapper casts the loader's untyped result to T before it reaches the
                // caller's callback.
                loader.LoadAssetAsync(path, typeof(T), delegate(object result)
                {
                    if (callback != null)
                    {
                        callback((T)result);
                    }
                }, options);
            }
            else
            {
                if (callback != null)
                {
                    callback(GetFallback<T>(options));
                }
            }
        }

        /// <summary>
        /// Same flow as LoadAsset, but it searches jsonDataLoaders through CanLoadJson and
        /// LoadJsonData.
        /// </summary>
        public static T LoadJsonData<T>(string path, params AssetLoadOption[] options)
        {
            T result = GetFallback<T>(options);
            IJsonDataLoader loader = GetJsonDataLoaderForRequest<T>(path, options);

            if (loader != null)
            {
                result = (T)loader.LoadJsonData(path, typeof(T), options);
            }

            return result;
        }

        /// <summary>
        /// Same flow as LoadAssetAsync, using the JSON loader list.
        /// </summary>
        public static void LoadJsonDataAsync<T>(string path, LoadAssetCallback<T> callback, params AssetLoadOption[] options)
        {
            IJsonDataLoader loader = GetJsonDataLoaderForRequest<T>(path, options);
            if (loader != null)
            {
                loader.LoadJsonDataAsync(path, typeof(T), delegate(object result)
                {
                    if (callback != null)
                    {
                        callback((T)result);
                    }
                }, options);
            }
            else
            {
                if (callback != null)
                {
                    callback(GetFallback<T>(options));
                }
            }
        }

        public static void LoadExternalAssetAsync<T> ( Uri uri, LoadAssetCallback<T> callback, params AssetLoadOption[] options ) 
        {
            IExternalAssetLoader loader = GetExternalAssetLoaderForRequest<T>(uri, options);
            if ( loader != null )
            {
                loader.LoadExternalAssetAsync(uri, typeof(T), delegate( object result )
                {
                    if ( callback != null )
                    {
                        // A null result, or one that is not a T, yields default(T) rather than the
                        // fallback option. The fallback is used only when no external loader
                        // matches.
                        if( result != null && result is T )
                        {
                            callback( (T)result ); //makes sure the cached asset is of the correct type
                        }
                        else
                        {
                            callback( default ( T ) );
                        }
                    }
                    
                }, options );
            }
            else
            {
                if ( callback != null )
                {
                    callback( GetFallback<T>( options ) );
                }
            }
        }
        
        /// <summary>
        /// Returns the first option that can be cast to TLoadOption, or null. An empty array also
        /// gives null.
        /// </summary>
        public static TLoadOption FindLoadOption<TLoadOption>(AssetLoadOption[] options)
            where TLoadOption : class
        {
            TLoadOption result = null;
            // The loop body is empty, and the cast happens in the increment step. For example,
            // with options {A, Fallback}, the first pass leaves result = A as TLoadOption. The
            // condition fails once result is non-null or the array is used up, so the search stops
            // at the first match.
            for ( int i = 0; i < options.Length && result == null; result = options[i] as TLoadOption, i++ ) ;
            return result;
        }

        public static T GetFallback<T>(AssetLoadOption[] options)
        {
            // Matches only FallbackLoadOption<T> for exactly this T. A FallbackLoadOption of a
            // derived type is not found here, unlike in the Type-based overload below.
            var fallbackOption = FindLoadOption<FallbackLoadOption<T>> ( options );
            if ( fallbackOption == null )
            {
                return default( T );
            }
            else
            {
                return fallbackOption.fallback;
            }
        }

        public static object GetFallback ( Type type, AssetLoadOption[] options )
        {
            IFallbackLoadOption fallbackOption = null;
            for ( int i = 0; i < options.Length; i++ )
            {
                var option = options[i] as IFallbackLoadOption;
                // Accepts a fallback declared for the requested type or any type derived from it,
                // so the value is always usable as the requested type. The first such option wins.
                if ( ( option != null ) && type.IsAssignableFrom( option.fallbackType ) )
                {
                    fallbackOption = option;
                    break;
                }
            }

            // With no matching option the result is null, even for value types, because the value
            // is boxed.
            if ( fallbackOption == null )
            {
                return null;
            }
            else
            {
                return fallbackOption.fallback;
            }
        }
    }
}
