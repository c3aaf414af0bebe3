/*
 * Round-trips values through a saving and a loading context that wrap the same dictionary, and
 * checks the version dispatch of KoSerializationHelper. The saving context writes string entries
 * into the dictionary and a loading context built afterwards reads them back, so the dictionary is
 * the only state carried between them. VersionedSave supplies attribute-tagged methods that the
 * helper picks by the saved format version; each one logs to calls so the tests can check which
 * ran and in what order.
 */
using System;
using System.Collections.Generic;
using Bellanor.Core;
using Bellanor.Core.Serialization;
using Xunit;

namespace Bellanor.Core.Tests
{
    /// <summary>
    /// Plain type with public fields, used to check that SaveObject and LoadObject carry a whole
    /// object through the dictionary.
    /// </summary>
    public class Progress
    {
        public string name;
        public int level;
    }

    /// <summary>
    /// The game's side of KoSerializationHelper: one save and one load method per format version.
    /// </summary>
    public class VersionedSave
    {
        /// <summary>
        /// Log of which tagged method ran, and for load1 the coins value it read back.
        /// </summary>
        public List<string> calls = new List<string>();

        /// <summary>
        /// The method is private, yet the helper still finds and runs it through its attribute,
        /// since the helper test expects save1 in the log.
        /// </summary>
        [VersionedSaveMethod("1.0.0")]
        private void Save1(KoSavingContext context)
        {
            calls.Add("save1");
            context.SaveInt("coins", 5);
        }

        [VersionedLoadMethod("1.0.0")]
        private void Load1(KoLoadingContext context)
        {
            calls.Add("load1:" + context.LoadInt("coins"));
        }

        /// <summary>
        /// A raw uint tag works as well as a string one: loading data whose format version is that
        /// same number runs this method.
        /// </summary>
        [VersionedLoadMethod(0x02000000u)]
        private void Load2(KoLoadingContext context)
        {
            calls.Add("load2");
        }

        [VersionedLoadMethod("200.0.0.0")]
        private void Load200(KoLoadingContext context)
        {
            calls.Add("load200");
        }
    }

    public class SerializationTests
    {
        [Fact]
        public void SavedValuesLoadBack()
        {
            var data = new Dictionary<string, string>();
            var time = new DateTime(2026, 12, 13, 10, 30, 0);
            var saving = new KoSavingContext(data);
            saving.SaveInt("i", -7);
            saving.SaveFloat("f", 1.5f);
            saving.SaveDouble("d", 2.25);
            saving.SaveString("s", "text");
            saving.SaveDateTime("t", time);
            saving.SaveTimeSpan("span", TimeSpan.FromMinutes(90));
            saving.SaveObject("o", new Progress { name = "hero", level = 4 });
            // Besides keyed values, the contexts carry save metadata (game and library versions,
            // save count, format version, timestamp), which the loading side reads back unchanged.
            saving.gameVersion = "1.2";
            saving.bellanorVersion = "3.0";
            saving.saveNumber = 12;
            saving.saveFormatVersion = 0x01020000u;
            saving.timestamp = time;

            var loading = new KoLoadingContext(data);

            Assert.Equal(-7, loading.LoadInt("i"));
            Assert.Equal(1.5f, loading.LoadFloat("f"));
            Assert.Equal(2.25, loading.LoadDouble("d"));
            Assert.Equal("text", loading.LoadString("s"));
            Assert.Equal(time, loading.LoadDateTime("t"));
            Assert.Equal(TimeSpan.FromMinutes(90), loading.LoadTimeSpan("span"));
            Progress progress = loading.LoadObject<Progress>("o");
            Assert.Equal("hero", progress.name);
            Assert.Equal(4, progress.level);
            Assert.Equal("1.2", loading.gameVersion);
            Assert.Equal("3.0", loading.bellanorVersion);
            Assert.Equal(12, loading.saveNumber);
            Assert.Equal(0x01020000u, loading.saveFormatVersion);
            Assert.Equal(time, loading.timestamp);
        }

        [Fact]
        public void MissingKeysAndBadObjectsGiveFallbacks()
        {
            // The "o" entry holds text that is not valid JSON.
            var loading = new KoLoadingContext(new Dictionary<string, string> { { "o", "not json" } });
            var fallback = new Progress();

            // Missing keys give back the supplied default, and for objects both a missing key and
            // unparsable JSON return the very fallback instance, not a copy.
            Assert.Equal(3, loading.LoadInt("none", 3));
            Assert.Equal("x", loading.LoadString("none", "x"));
            Assert.Equal(TimeSpan.FromDays(1), loading.LoadTimeSpan("none", TimeSpan.FromDays(1)));
            Assert.Same(fallback, loading.LoadObject("none", fallback));
            Assert.Same(fallback, loading.LoadObject("o", fallback));
            Assert.False(loading.DoesKeyExist("none"));
        }

        [Fact]
        public void HelperRunsTheMethodsOfTheSavedVersion()
        {
            var game = new VersionedSave();
            // The fallback format version is written into the saving context, so the saved data is
            // tagged 1.0.0 and Save runs Save1.
            var helper = new KoSerializationHelper(game) { fallbackSaveVersionFormat = new Version("1.0.0") };
            var data = new Dictionary<string, string>();
            var saving = new KoSavingContext(data);
            saving.saveFormatVersion = helper.fallbackSaveVersionFormat.AsUInt;

            helper.Save(saving);
            var loading = new KoLoadingContext(data);
            helper.Load(loading);
            // The test relies on this setter writing into the shared dictionary after the save:
            // each new loading context then reads the changed version and runs the method tagged
            // with it.
            saving.saveFormatVersion = 0x02000000u;
            helper.Load(new KoLoadingContext(data));
            saving.saveFormatVersion = new Version("200.0.0.0").AsUInt;
            helper.Load(new KoLoadingContext(data));

            Assert.Equal(new[] { "save1", "load1:5", "load2", "load200" }, game.calls);
            // Only the first loading context is checked for Successful, after Load1 read back the
            // 5 coins.
            Assert.Equal(KoLoadingContext.LoadResult.Successful, loading.loadResult);
        }

        [Fact]
        public void UnknownVersionsCallTheUnableHandlers()
        {
            var game = new VersionedSave();
            // With fallback 9.0 and the format version stored below, the test expects neither Save
            // nor Load to find a tagged method.
            var helper = new KoSerializationHelper(game) { fallbackSaveVersionFormat = new Version("9.0") };
            KoLoadingContext unableToLoad = null;
            KoSavingContext unableToSave = null;
            // The handlers only record the context they receive, so the asserts can check that the
            // same instances arrive.
            helper.onUnableToLoad = context => unableToLoad = context;
            helper.onUnableToSave = context => unableToSave = context;
            var saving = new KoSavingContext(new Dictionary<string, string>());
            var loading = new KoLoadingContext(new Dictionary<string, string> { { KoLoadingContext.SAVE_FORMAT_VERSION, "50331648" } });

            helper.Save(saving);
            helper.Load(loading);

            Assert.Same(saving, unableToSave);
            Assert.Same(loading, unableToLoad);
            // When no load method fits, the result asks for a backup instead of Successful, and no
            // method of VersionedSave runs.
            Assert.Equal(KoLoadingContext.LoadResult.ErrorOccuredUseBackup, loading.loadResult);
            Assert.Empty(game.calls);
        }
    }
}
