/*
 * Tests KoAssetLoader's three loader lists and its fallback rules. A single TextLoader implements
 * all three loader interfaces and serves only "text:" paths and https URIs. The tests check that
 * each kind of load reaches an accepting loader, and that a FallbackLoadOption is used only when
 * no loader accepts and only when its type fits the requested one.
 */
using System;
using System.Collections.Generic;
using Bellanor.Core;
using Xunit;

namespace Bellanor.Core.Tests
{
    /// <summary>
    /// The game's loader: accepts paths under "text:" and returns what follows, "null" as null.
    /// </summary>
    public class TextLoader : IAssetLoader, IJsonDataLoader, IExternalAssetLoader
    {
        /// <summary>
        /// Drops the five-character "text:" prefix; every caller has already checked it through
        /// CanLoad.
        /// </summary>
        private static object Read(string path)
        {
            string text = path.Substring(5);
            return text == "null" ? null : text;
        }

        public bool CanLoadAsset(string path, Type type, params AssetLoadOption[] options) { return path.StartsWith("text:"); }
        public object LoadAsset(string path, Type type, params AssetLoadOption[] options) { return Read(path); }
        /// <summary>
        /// Calls back synchronously, so the tests can assert right after the async calls return.
        /// </summary>
        public void LoadAssetAsync(string path, Type type, LoadAssetCallback<object> callback, params AssetLoadOption[] options) { callback(Read(path)); }

        public bool CanLoadJson(string path, Type type, params AssetLoadOption[] options) { return path.StartsWith("text:"); }
        public object LoadJsonData(string path, Type type, params AssetLoadOption[] options) { return KoTextTools.jsonSerializer.Deserialize(path.Substring(5), type); }
        public void LoadJsonDataAsync(string path, Type type, LoadAssetCallback<object> callback, params AssetLoadOption[] options) { callback(LoadJsonData(path, type)); }

        public bool CanLoadExternalAsset(Uri uri, Type type, params AssetLoadOption[] options) { return uri.Scheme == "https"; }
        /// <summary>
        /// The host "bad" yields an int, to show what happens when an accepting loader returns a
        /// value of the wrong type.
        /// </summary>
        public void LoadExternalAssetAsync(Uri uri, Type type, LoadAssetCallback<object> callback, params AssetLoadOption[] options) { callback(uri.Host == "bad" ? (object)1 : uri.Host); }
    }

    public class AssetLoaderTests
    {
        /// <summary>
        /// The loader lists are static, so they are emptied for each test. The same type is added
        /// twice to show AddLoaderIfNew keeps one entry per list.
        /// </summary>
        public AssetLoaderTests()
        {
            KoAssetLoader.assetLoaders.Clear();
            KoAssetLoader.jsonDataLoaders.Clear();
            KoAssetLoader.externalAssetLoaders.Clear();
            KoAssetLoader.AddLoaderIfNew(new TextLoader());
            KoAssetLoader.AddLoaderIfNew(new TextLoader());
        }

        [Fact]
        public void AcceptingLoaderServesEachKindOfLoad()
        {
            var got = new List<object>();

            KoAssetLoader.LoadAssetAsync<string>("text:async", got.Add);
            KoAssetLoader.LoadJsonDataAsync<int[]>("text:[1,2]", got.Add);
            KoAssetLoader.LoadExternalAssetAsync<string>(new Uri("https://cdn.example/a.png"), got.Add);

            Assert.Single(KoAssetLoader.assetLoaders);
            Assert.Single(KoAssetLoader.jsonDataLoaders);
            Assert.Single(KoAssetLoader.externalAssetLoaders);
            Assert.Equal("hello", KoAssetLoader.LoadAsset<string>("text:hello"));
            Assert.Equal(7, KoAssetLoader.LoadJsonData<int>("text:7"));
            // The JSON load deserializes "[1,2]" into an int array; the external load returns the
            // URI host.
            Assert.Equal(new object[] { "async", new[] { 1, 2 }, "cdn.example" }, got);
        }

        [Fact]
        public void FallbackOnlyWhenNoLoaderAccepts()
        {
            var fallback = new FallbackLoadOption<string>("fallback");
            var got = new List<string>();

            // No loader accepts "disk:" paths or ftp URIs, so these three calls receive the
            // fallback.
            KoAssetLoader.LoadAssetAsync<string>("disk:a", got.Add, fallback);
            KoAssetLoader.LoadJsonDataAsync<string>("disk:a", got.Add, fallback);
            KoAssetLoader.LoadExternalAssetAsync<string>(new Uri("ftp://host/a"), got.Add, fallback);
            // A loader accepts this URI but returns an int; the test expects null here, not the
            // fallback.
            KoAssetLoader.LoadExternalAssetAsync<string>(new Uri("https://bad/a"), got.Add, fallback);

            Assert.Equal("fallback", KoAssetLoader.LoadAsset<string>("disk:a", fallback));
            Assert.Equal("fallback", KoAssetLoader.LoadJsonData<string>("disk:a", fallback));
            // The loader accepted and returned null, so null wins over the fallback.
            Assert.Null(KoAssetLoader.LoadAsset<string>("text:null", fallback));
            // An object-typed fallback does not serve a string request, so the result is null.
            Assert.Null(KoAssetLoader.LoadAsset<string>("disk:a", new FallbackLoadOption<object>("base")));
            Assert.Equal(new[] { "fallback", "fallback", "fallback", null }, got);
            // Other option kinds are passed over; the object fallback still does not fit string.
            Assert.Null(KoAssetLoader.GetFallback(typeof(string), new AssetLoadOption[] { new SkipCacheLoadOption(), new FallbackLoadOption<object>("base") }));
            // A string fallback does serve a request for object.
            Assert.Equal("fallback", KoAssetLoader.GetFallback(typeof(object), new AssetLoadOption[] { fallback }));
        }
    }
}
